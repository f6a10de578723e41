namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// Reads the settings of a component's configuration by name.
	/// </summary>
	public class OtherComponentConfiguration
	{
		#region Private Data
		private readonly string _componentName;
		#endregion

		/// <summary>
		/// Creates the reader of the component's settings.
		/// </summary>
		/// <param name="componentName">The name of the component.</param>
		protected OtherComponentConfiguration(string componentName)
		{
			_componentName = componentName;
		}

		/// <summary>
		/// Gets the value of the named setting as the configuration holds it now, null where it holds none.
		/// </summary>
		/// <param name="settingName">The name of the setting.</param>
		public string this[string settingName]
		{
			get
			{
				string value;
				RampComponentConfiguration.GetComponentConfiguration(_componentName).TryGetValue(settingName, out value);
				return value;
			}
		}
	}
}
