using System.Globalization;
using System.Resources;

namespace TrackIt.Core.Localization
{
	/// <summary>
	/// Gives the localizers of the localized strings, read from the embedded string table.
	/// </summary>
	public static class Localization
	{
		#region Private Data
		private static readonly ILocalizer _defaultLocalizer = new ResourceLocalizer();
		#endregion

		/// <summary>
		/// Returns the localizer of the current UI culture.
		/// </summary>
		public static ILocalizer GetDefaultLocalizer()
		{
			return _defaultLocalizer;
		}

		/// <summary>
		/// Reads the strings of the embedded string table, keyed by metadata id.
		/// </summary>
		private sealed class ResourceLocalizer : ILocalizer
		{
			private readonly ResourceManager _resourceManager = new ResourceManager(typeof(Localization));

			public string this[int metadataId]
			{
				get { return _resourceManager.GetString(metadataId.ToString(CultureInfo.InvariantCulture)); }
			}
		}
	}
}
