using System;

namespace TrackIt.Framework.Component
{
	/// <summary>
	/// Information about an instance of a component.
	/// </summary>
	[Serializable]
	public class InstanceInformation
	{
		#region Private Data
		private readonly string _componentName;
		private readonly ComponentInstanceType _instanceType;
		private readonly string _host;
		#endregion

		/// <summary>
		/// Creates the information of an instance.
		/// </summary>
		/// <param name="componentName">The name of the component.</param>
		/// <param name="instanceType">The kind of instance.</param>
		/// <param name="host">The host that the instance runs on.</param>
		public InstanceInformation(string componentName, ComponentInstanceType instanceType, string host)
		{
			_componentName = componentName;
			_instanceType = instanceType;
			_host = host;
		}

		/// <summary>
		/// Gets the name of the component.
		/// </summary>
		public string ComponentName
		{
			get { return _componentName; }
		}

		/// <summary>
		/// Gets the kind of instance.
		/// </summary>
		public ComponentInstanceType InstanceType
		{
			get { return _instanceType; }
		}

		/// <summary>
		/// Gets the host that the instance runs on.
		/// </summary>
		public string Host
		{
			get { return _host; }
		}
	}
}
