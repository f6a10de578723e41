namespace TrackIt.Core.Security
{
    /// <summary>
    /// The kind of authentication used.
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// Values are implicit, so TrackIt is 0 and is the default value.
        /// </summary>
        TrackIt, 
		Trusted, 
        Unknown
    }
}
