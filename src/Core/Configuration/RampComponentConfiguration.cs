using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// Reads and saves the configuration of a component, kept in the file &lt;component name&gt;.config
	/// in the application's base directory:
	/// <code>
	/// &lt;component name="..."&gt;
	///   &lt;deployment implementationClass="..." observerClass="..." /&gt;
	///   &lt;configuration&gt;&lt;setting name="..." value="..." /&gt;&lt;/configuration&gt;
	///   &lt;remoteConfiguration /&gt;
	///   &lt;defaultConfiguration /&gt;
	/// &lt;/component&gt;
	/// </code>
	/// </summary>
	public static class RampComponentConfiguration
	{
		#region Private Data
		private const string ConfigurationElementName = "configuration";
		private const string RemoteConfigurationElementName = "remoteConfiguration";
		private const string DefaultConfigurationElementName = "defaultConfiguration";
		#endregion

		#region Methods (Public)
		/// <summary>
		/// Gets the configuration of the component.
		/// </summary>
		public static ConfigurationSection GetComponentConfiguration(string componentName)
		{
			return ReadSection(componentName, ConfigurationElementName);
		}

		/// <summary>
		/// Gets the remote configuration of the component.
		/// </summary>
		public static ConfigurationSection GetComponentRemoteConfiguration(string componentName)
		{
			return ReadSection(componentName, RemoteConfigurationElementName);
		}

		/// <summary>
		/// Gets the default configuration of the component.
		/// </summary>
		public static ConfigurationSection GetComponentConfigurationDefault(string componentName)
		{
			return ReadSection(componentName, DefaultConfigurationElementName);
		}

		/// <summary>
		/// Saves the configuration of the component.
		/// </summary>
		public static void SaveComponentConfiguration(string componentName, ConfigurationSection componentConfiguration)
		{
			SaveSection(componentName, ConfigurationElementName, componentConfiguration);
		}

		/// <summary>
		/// Saves the remote configuration of the component.
		/// </summary>
		public static void SaveComponentRemoteConfiguration(string componentName, ConfigurationSection componentConfiguration)
		{
			SaveSection(componentName, RemoteConfigurationElementName, componentConfiguration);
		}
		#endregion

		#region Methods (Internal)
		/// <summary>
		/// Loads the root element of the component's configuration file.
		/// </summary>
		internal static XElement Load(string componentName)
		{
			return XElement.Load(GetPath(componentName));
		}
		#endregion

		#region Methods (Private)
		private static string GetPath(string componentName)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, componentName + ".config");
		}

		private static ConfigurationSection ReadSection(string componentName, string elementName)
		{
			var section = new ConfigurationSection();
			var element = Load(componentName).Element(elementName);

			if (element != null)
			{
				foreach (var setting in element.Elements("setting"))
				{
					section[(string)setting.Attribute("name")] = (string)setting.Attribute("value");
				}
			}

			return section;
		}

		private static void SaveSection(string componentName, string elementName, ConfigurationSection section)
		{
			var root = Load(componentName);
			var element = root.Element(elementName);

			if (element == null)
			{
				element = new XElement(elementName);
				root.Add(element);
			}

			element.ReplaceNodes(section.Select(setting =>
				new XElement("setting", new XAttribute("name", setting.Key), new XAttribute("value", setting.Value))));
			root.Save(GetPath(componentName));
		}
		#endregion
	}
}
