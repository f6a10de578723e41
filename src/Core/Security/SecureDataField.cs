namespace TrackIt.Core.Security
{
    /// <summary>
    /// Fields by which data can be secured.
    /// </summary>
    public enum SecureDataField
    {
        /// <summary>
        /// Unknown is explicitly 0, so an unset field reads as Unknown.
        /// </summary>
        Unknown = 0,
        Department,
        Location,
        Staff
    }
}
