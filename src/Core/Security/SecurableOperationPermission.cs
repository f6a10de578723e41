namespace TrackIt.Core.Security
{
    /// <summary>
	/// Permissions that can be granted on a securable operation.
	/// </summary>
    public enum SecurableOperationPermission
    {
        None = 0,
        /// <summary>
        /// Execute is implicitly 1. This enum has no Flags attribute, unlike
        /// SecurableDataPermission.
        /// </summary>
        Execute
    };
}
