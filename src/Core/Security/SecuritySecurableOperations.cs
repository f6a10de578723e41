using System.Diagnostics;

namespace TrackIt.Core.Security
{
    /// <summary>
    /// The SecurableOperations for the Security Component
    /// </summary>
    [DebuggerNonUserCode]
    public class SecuritySecurableOperations : ComponentSecurableOperations
    {
        private const string GlobalSecurityDomain = "Global";
        /// <summary>
        /// This metadata id is passed through as-is for the Administrator operation's name.
        /// </summary>
        private const int AdministratorSecurableOperationNameMetadataId = 1944;

        /// <summary>
		/// The administration operation of the Security Component
		/// </summary>
        public static readonly SecurableOperation Administrator =
			CreateOperation(GlobalSecurityDomain, "Administration", AdministratorSecurableOperationNameMetadataId,
				SecurableOperationPermission.Execute);

        /// <summary>
        /// The constructor is protected, so subclasses can build their own instance; other code
        /// uses Instance.
        /// </summary>
        protected SecuritySecurableOperations()
        {
            // The Administrator field must stay declared before the singleton field. Static fields
            // initialize in textual order, so otherwise Administrator would still be null when
            // this line runs.
            AddOperation(Administrator);
        }

        #region Singleton Instance
        /// <summary>
        /// SecuritySecurableOperations singleton instance
        /// </summary>
        private static SecuritySecurableOperations _instance = new SecuritySecurableOperations();
        public static SecuritySecurableOperations Instance
        {
            get { return _instance; }
        }
        #endregion
    }
}
