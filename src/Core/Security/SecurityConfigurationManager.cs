using System.Diagnostics;
using TrackIt.Core.Configuration;

namespace TrackIt.Core.Security
{
	[DebuggerNonUserCode]
	public class OtherSecurityConfiguration : OtherComponentConfiguration
	{
        /// <summary>
        /// This component name must stay identical to the one used in DeploymentSpec and
        /// SaveConfiguration.
        /// </summary>
        internal OtherSecurityConfiguration() : base("TrackIt.Core.Security")
		{
		}	
	}
	
	/// <summary>
	/// Security Configuration class which provides access to the OtherComponentConfiguration
	/// and the ComponentDeploymentSpec of the Security Component, as well as a method to save
	/// the component configuration.
	/// </summary>
	[DebuggerNonUserCode]
	public class SecurityConfigurationManager
	{
		/// <summary>
		/// The constructor is internal, so only this assembly can create a manager.
		/// </summary>
		internal SecurityConfigurationManager()
		{
		}

		private ComponentDeploymentSpec _componentDeploymentSpec = null;
		private OtherSecurityConfiguration _otherSecurityConfiguration = null;

		/// <summary>
		/// Returns the Component Deployment Spec associated to Security.
		/// </summary>
		public virtual ComponentDeploymentSpec DeploymentSpec
		{
			get
			{
				// Created on first access and then reused for the life of this manager.
				if (_componentDeploymentSpec == null)
				{
					_componentDeploymentSpec = new ComponentDeploymentSpec("TrackIt.Core.Security");
				}
				return _componentDeploymentSpec;
				}
		}

		/// <summary>
		/// Returns the OtherComponentConfiguration which contain properties that are associated 
		/// directly to Security. 
		/// </summary>
		public virtual OtherSecurityConfiguration OtherConfiguration
		{
			get
			{
				// Created on first access and then reused, so every caller of this manager sees
				// the same configuration object.
				if (_otherSecurityConfiguration == null)
				{
					_otherSecurityConfiguration = new OtherSecurityConfiguration();
				}
				return _otherSecurityConfiguration;
				}
		}

		
		/// <summary>
		/// Saves the configuration of the Security component.
		/// </summary>
		public void SaveConfiguration(ConfigurationSection componentRootSection)
		{
			// Saves under the same component name that DeploymentSpec and
			// OtherSecurityConfiguration use.
			RampComponentConfiguration.SaveComponentConfiguration("TrackIt.Core.Security", componentRootSection);
		}
	}
}
