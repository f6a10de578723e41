using System;
using System.Collections.Generic;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.DataAccess;
using TrackIt.Core.Credential;
using TrackIt.Framework.Component;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// The SecuritySecureDelegator interface for handling different version of Security
	/// </summary>
	public interface ISecuritySecureDelegator : IDisposable
	{
		/// <summary>
		/// Returns the instance information of the delegator.
		/// </summary>
		/// <returns></returns>
		InstanceInformation GetInstanceInformation();

		/// <summary>
        /// Authenticates the Loging Info given.
        /// </summary>
        /// <param name="loginInformation"></param>
        /// <returns></returns>
		SecurityCredentials Authenticate(LoginInfo loginInformation);

		/// <summary>
		/// Authenticates the Service based on the Component Name.
		/// </summary>
		/// <param name="componentName"></param>
		/// <returns></returns>
		SecurityCredentials Authenticate(ComponentName componentName);

		/// <summary>
		/// Authenticates the Test Service based on the Test Name.
		/// </summary>
		/// <param name="testName"></param>
		/// <returns></returns>
		SecurityCredentials Authenticate(TestName testName);

		/// <summary>
		/// Checks whether the given login information is valid or not
		/// </summary>
        /// <param name="loginInformation"></param>
        /// <returns></returns>
		bool IsValidLoginNameAndPassword(LoginInfo loginInformation);

		/// <summary>
		/// Validates the login information.
		/// </summary>
        /// <param name="loginInformation"></param>
		void ValidateLoginInformation(LoginInfo loginInformation);
		
		/// <summary>
		/// Invalidates the credentials so that it can no longer be used.
		/// </summary>
		/// <param name="credentials">The security credentials to invalidate.</param>
		void InvalidateCredentials(SecurityCredentials credentials);

		/// <summary>
		/// Determines if user has ability to access the system.
		/// </summary>
        /// <param name="credentials"></param>
		void AuthorizeSystemAccess(SecurityCredentials credentials);

		/// <summary>
		/// Determines if user has ability to access the system.
		/// </summary>
        /// <param name="credentials"></param>
		bool IsAuthorizedSystemAccess(SecurityCredentials credentials);

		/// <summary>
		/// Determine whether the specified credentials are authorized to the operation
		/// and desired permission levels.  Returns true if authorized false if not.
		/// </summary>
        /// <param name="credentials"></param>
        /// <param name="operation"></param>
        /// <param name="desiredPermission"></param>
        /// <returns></returns>
		bool IsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);

        /// <summary>
        /// Determine whether the specified credentials are authorized to the data
        /// and desired permission levels.  Returns true if authorized false if not.
        /// </summary>
        /// <returns>True if authorized, false if not.</returns>
        bool IsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);

		/// <summary>
		/// Authorize the specified credentials to the operation and the desired permission
		/// levels.  If authorized, the method will simply return gracefully, however, if not
		/// authorized, an UnauthorizedException will be thrown.
		/// </summary>
        /// <param name="credentials"></param>
        /// <param name="operation"></param>
        /// <param name="desiredPermission"></param>
		void Authorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);

        /// <summary>
        /// Authorize the specified credentials to the data and the desired permission levels.
        /// If authorized, the method will simply return gracefully, however, if not authorized
        /// an UnauthorizedException will be thrown.
        /// </summary>
        void Authorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);

		/// <summary>
		/// Determine the permission levels that the given credentials have within the 
		/// context of the specified operation.  Returns the permission level.
		/// </summary>
        /// <param name="credentials"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
		SecurableOperationPermission GetPermissions(SecurityCredentials credentials, SecurableOperation operation);
		
		/// <summary>
		/// Determine the permission levels that the given credentials have within the 
		/// context of the specified data.  Returns the permission level.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		SecurableDataPermission GetPermissions(SecurityCredentials credentials, SecurableData data);

		/// <summary>
		/// Create a dictionary of operations and permissions for the specified credentials.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="operations"></param>
		/// <returns></returns>
		SecurableOperationPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations);

		/// <summary>
		/// Create a dictionary of data and permissions for the specified credentials.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		SecurableDataPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data);

		/// <summary>
		/// Allows securable operations to be registered with the Security.  Until an operation is registered.
        /// it is not considered valid.
		/// </summary>
		/// <param name="operations">The operation to be registered as a valid operation.</param>
		void RegisterSecurableOperations(IEnumerable<SecurableOperation> operations);

		/// <summary>
		/// Return all securable operations contained in the Security system.  
		/// </summary>
		/// <returns>SecurableOpCollection of all opertions in the system.</returns>  
		SecurableOperationCollection GetRegisteredSecurableOperations();

		/// <summary>
		/// Add a security role
		/// </summary>
		/// <param name="role"></param>
		void AddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Returns the built-in role associated with the specified poicy
		/// </summary>
		/// <param name="policy"></param>
		/// <returns></returns>
		SecurityRole GetRoleForPolicy(Policy policy);

		/// <summary>
		/// Delete a security role.
		/// </summary>
		/// <param name="role"></param>
		void DeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Retrieve a specified security role.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="dbSession"></param>
		/// <param name="roleId"></param>
		/// <returns></returns>
		SecurityRole GetRole(DBSession dbSession, SecurityCredentials credentials, int roleId);

		/// <summary>
		/// Update a security role.
		/// </summary>
		/// <param name="role"></param>
		void UpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Determine is the given credentials is an administrator.
		/// </summary>
		/// <param name="credentials"></param>
		/// <returns></returns>
		bool IsAdministrator(SecurityCredentials credentials);

		/// <summary>
		/// Determines if the login information given matches an administrator
		/// </summary>
		/// <param name="loginInformation"></param>
		/// <returns></returns>
		bool IsAdministrator(LoginInfo loginInformation);
	
		/// <summary>
		/// Get the list of roles for the specified ticket holder.
		/// </summary>
		/// <param name="credentials"></param>
		/// <returns></returns>
		SecurityRoleDictionary GetRolesForCredentials(SecurityCredentials credentials);

		/// <summary>
		/// Change the password of a database connection.
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="connectionInfo"></param>
		/// <param name="newPassword"></param>
		void ChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword);

		/// <summary>
		/// Lifecycle hooks for the delegator. Their meaning and the order they are called in are
		/// set by the implementing class, not by this interface.
		/// </summary>
		void OnInit(object initData);
		void OnReinit(object initData);
		void OnRegister();
		/// <summary>
		/// This is a separate member from IDisposable.Dispose, which the interface also inherits,
		/// so implementers provide both.
		/// </summary>
		void OnDispose();
        void OnRelease();
	}
}
