using System.Xml.Linq;

namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// How a component is deployed: the deployment element of its configuration file names the
	/// implementation class and the observer class.
	/// </summary>
	public class ComponentDeploymentSpec
	{
		#region Private Data
		private readonly string _implementationClass;
		private readonly string _observerClass;
		#endregion

		/// <summary>
		/// Reads the deployment spec of the component.
		/// </summary>
		/// <param name="componentName">The name of the component.</param>
		public ComponentDeploymentSpec(string componentName)
		{
			var deployment = RampComponentConfiguration.Load(componentName).Element("deployment");

			if (deployment != null)
			{
				_implementationClass = (string)deployment.Attribute("implementationClass");
				_observerClass = (string)deployment.Attribute("observerClass");
			}
		}

		/// <summary>
		/// Gets the assembly-qualified name of the implementation class.
		/// </summary>
		public string ImplementationClass
		{
			get { return _implementationClass; }
		}

		/// <summary>
		/// Gets the assembly-qualified name of the observer class, empty where there is none.
		/// </summary>
		public string ObserverClass
		{
			get { return _observerClass; }
		}
	}
}
