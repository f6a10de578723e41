using System.Collections.Generic;

namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// A section of a component's configuration: its settings, each a string value under a name.
	/// </summary>
	public class ConfigurationSection : Dictionary<string, string>
	{
	}
}
