using System.Collections.Generic;
using System.Security;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;

namespace TrackIt.Core.Security
{
    /// <summary>
    /// This is the application walled garden security component that all the business layer will use.
    /// </summary>
	/// <remarks>
	/// This component is effectively a facade for the Security in the Common Platform and delegates
	/// the call to an instance of Security retrieved from the SecurityFactory.  This is why every 
	/// time the facade is called, an instance of Security is retrieved from the factory and then this 
	/// call is simply delegated to that instance.
	/// </remarks>
    public static partial class UserSecurity
    {
        #region The Facade of Security

        public static bool IsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission)
        {
            // Each call takes an instance from the factory. The using block disposes it on exit,
            // even when the call throws.
            using (Security security = SecurityFactory.GetInstance())
            {
                // The result is computed inside the using block, so it is obtained before the
                // instance is disposed.
                return security.IsAuthorized(credentials, operation, desiredPermission);
            }
        }

        public static bool IsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                return security.IsAuthorized(credentials, data, desiredPermission);
            }
        }

        public static void Authorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                security.Authorize(credentials, operation, desiredPermission);
            }
        }

        /////////////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Asserts whether a securable operation is allowed by the given credentials.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="operation"></param>
		/////////////////////////////////////////////////////////////////////////////////
		public static void AssertSecurableOperation(SecurityCredentials credentials, SecurableOperation operation)
		{
			// Execute is the only permission besides None, so this checks that the operation may
			// be run at all. Failure is handled exactly as in Authorize.
			Authorize(credentials, operation, SecurableOperationPermission.Execute);
			}

        public static void Authorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                security.Authorize(credentials, data, desiredPermission);
            }
        }

        public static SecurableOperationPermission GetPermissions(SecurityCredentials credentials, SecurableOperation operation)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                return security.GetPermissions(credentials, operation);
            }
        }

        public static SecurableDataPermission GetPermissions(SecurityCredentials credentials, SecurableData data)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                return security.GetPermissions(credentials, data);
            }
        }

        /// <summary>
        /// Get the permissions for a specified set of operations
        /// </summary>
        /// <returns>A SecurableOperationPermissionDictionary of the securable operations and permissions for the given credentials.</returns>
        public static SecurableOperationPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                // The returned dictionary is still used after the instance that produced it has
                // been disposed.
                return security.GetPermissions(credentials, operations);
            }
        }

        /// <summary>
        /// Get the permissions for a specified set of data
        /// </summary>
        /// <returns>A SecurableDataPermissionDictionary of the securable data and permissions for the given credentials.</returns>
        public static SecurableDataPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data)
        {
            using (Security security = SecurityFactory.GetInstance())
            {
                return security.GetPermissions(credentials, data);
            }
        }

        /// <summary>
        /// Allows securable operations to be registered with the Security.  Until an operation is registered.
        /// it is not considered valid.
        /// </summary>
        /// <param name="operations">The operation to be registered as a valid operation.</param>
        public static void RegisterSecurableOperations(IEnumerable<SecurableOperation> operations)
        {
            // Operations that are not registered are documented as invalid, so register them
            // before authorizing against them.
            using (Security security = SecurityFactory.GetInstance())
            {
                security.RegisterSecurableOperations(operations);
            }
        }

        #endregion
    }
}
