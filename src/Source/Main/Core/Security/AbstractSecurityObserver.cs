/*
 * Declares a set of paired Pre and Post hooks, one pair per public operation of the abstract
 * Security component, with matching overloads and parameter lists. SecurityFactory reads an
 * optional observer class name from configuration and loads its type once. It creates a single
 * instance of that type on first need and keeps it in a static field. It then assigns that same
 * instance to the Observer property of every Security wrapper it creates, so all wrappers share
 * one observer and its state.
 */
namespace TrackIt.Core.Security
{
	using System.Collections.Generic;
	using System.Diagnostics;

	using TrackIt.Core.BOM.Administration;
	using TrackIt.Core.Credential;
	using TrackIt.Core.DataAccess;

	/// <summary>
	/// Observer for security events and calls.
	/// </summary>
	[DebuggerNonUserCode()]
	public abstract class AbstractSecurityObserver
	{
		/// <summary>
		/// Every hook returns void and takes only the operation's inputs, so a Post hook gets the
		/// same arguments as its Pre hook and never sees the result, such as the returned
		/// SecurityCredentials.
		/// </summary>
		public abstract void PreAuthenticate(LoginInfo loginInformation);
		public abstract void PostAuthenticate(LoginInfo loginInformation);
		/// <summary>
		/// These overloads mirror Security.Authenticate(ComponentName), which is kept apart from
		/// the LoginInfo path.
		/// </summary>
		public abstract void PreAuthenticate(ComponentName componentName);
		public abstract void PostAuthenticate(ComponentName componentName);
		public abstract void PreAuthenticate(TestName testName);
		public abstract void PostAuthenticate(TestName testName);
		/// <summary>
		/// PostIsValidLoginNameAndPassword gets no bool, so an observer cannot tell from it whether
		/// the check passed.
		/// </summary>
		public abstract void PreIsValidLoginNameAndPassword(LoginInfo loginInformation);
		public abstract void PostIsValidLoginNameAndPassword(LoginInfo loginInformation);
		public abstract void PreValidateLoginInformation(LoginInfo loginInformation);
		public abstract void PostValidateLoginInformation(LoginInfo loginInformation);
		/// <summary>
		/// These pairs and the two system-access pairs below receive only the SecurityCredentials
		/// being acted on.
		/// </summary>
		public abstract void PreInvalidateCredentials(SecurityCredentials credentials);
		public abstract void PostInvalidateCredentials(SecurityCredentials credentials);
		public abstract void PreAuthorizeSystemAccess(SecurityCredentials credentials);
		public abstract void PostAuthorizeSystemAccess(SecurityCredentials credentials);
		public abstract void PreIsAuthorizedSystemAccess(SecurityCredentials credentials);
		public abstract void PostIsAuthorizedSystemAccess(SecurityCredentials credentials);
		/// <summary>
		/// The IsAuthorized and Authorize pairs each come in two overloads, one for a
		/// SecurableOperation and one for SecurableData. Each overload gets its matching permission
		/// type as the desired permission, not the permission actually granted.
		/// </summary>
		public abstract void PreIsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);
		public abstract void PostIsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);
		public abstract void PreIsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);
		public abstract void PostIsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);
		public abstract void PreAuthorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);
		public abstract void PostAuthorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission);
		public abstract void PreAuthorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);
		public abstract void PostAuthorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission);
		/// <summary>
		/// The four GetPermissions pairs match Security's four overloads: single operation, single
		/// data, and enumerables of each. An enumerable passed here may be the same one the
		/// operation goes on to enumerate.
		/// </summary>
		public abstract void PreGetPermissions(SecurityCredentials credentials, SecurableOperation operation);
		public abstract void PostGetPermissions(SecurityCredentials credentials, SecurableOperation operation);
		public abstract void PreGetPermissions(SecurityCredentials credentials, SecurableData data);
		public abstract void PostGetPermissions(SecurityCredentials credentials, SecurableData data);
		public abstract void PreGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations);
		public abstract void PostGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations);
		public abstract void PreGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data);
		public abstract void PostGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data);
		public abstract void PreRegisterSecurableOperations(IEnumerable<SecurableOperation> operations);
		public abstract void PostRegisterSecurableOperations(IEnumerable<SecurableOperation> operations);
		/// <summary>
		/// Both hooks take no parameters, so they can only note that the call happened.
		/// </summary>
		public abstract void PreGetRegisteredSecurableOperations();
		public abstract void PostGetRegisteredSecurableOperations();
		/// <summary>
		/// Role add, delete, get and update hooks also receive the DBSession that the Security call
		/// was given.
		/// </summary>
		public abstract void PreAddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		public abstract void PostAddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		/// <summary>
		/// Only the Policy is passed; the resolved SecurityRole is not.
		/// </summary>
		public abstract void PreGetRoleForPolicy(Policy policy);
		public abstract void PostGetRoleForPolicy(Policy policy);
		public abstract void PreDeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		public abstract void PostDeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		/// <summary>
		/// GetRole hooks get the role id, not a SecurityRole.
		/// </summary>
		public abstract void PreGetRole(DBSession dbSession, SecurityCredentials credentials, int roleId);
		public abstract void PostGetRole(DBSession dbSession, SecurityCredentials credentials, int roleId);
		public abstract void PreUpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		public abstract void PostUpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);
		/// <summary>
		/// IsAdministrator has one pair for credentials and one for LoginInfo, matching Security's
		/// two overloads.
		/// </summary>
		public abstract void PreIsAdministrator(SecurityCredentials credentials);
		public abstract void PostIsAdministrator(SecurityCredentials credentials);
		public abstract void PreIsAdministrator(LoginInfo loginInformation);
		public abstract void PostIsAdministrator(LoginInfo loginInformation);
		public abstract void PreGetRolesForCredentials(SecurityCredentials credentials);
		public abstract void PostGetRolesForCredentials(SecurityCredentials credentials);
		/// <summary>
		/// Both hooks receive the newPassword string exactly as it is passed to
		/// Security.ChangeDatabasePassword.
		/// </summary>
		public abstract void PreChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword);
		public abstract void PostChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword);
	}
}
