namespace TrackIt.Core.Localization
{
	/// <summary>
	/// Gives the localized strings of the metadata ids.
	/// </summary>
	public interface ILocalizer
	{
		/// <summary>
		/// Gets the localized string of the metadata id.
		/// </summary>
		/// <param name="metadataId">The metadata id of the string.</param>
		string this[int metadataId] { get; }
	}
}
