/*
 * Records each security call that the component reports to its observer, so tests can check the
 * order and arguments of those calls. Every override of AbstractSecurityObserver passes its method
 * name and arguments to Hear, which appends them to the static Heard list. Entries stay until a
 * test clears the list, as ObserverTests does. Overloads record under one shared name, so, for
 * example, the operation and data PreIsAuthorized hooks can be told apart only by their arguments.
 */
using System.Collections.Generic;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using TrackIt.Core.DataAccess;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// The observer that the tests' TrackIt.Core.Security.config names: it records each call that it hears.
	/// </summary>
	public class RecordingObserver : AbstractSecurityObserver
	{
		/// <summary>
		/// What the observer heard: each call's name and arguments, in order.
		/// </summary>
		public static readonly List<KeyValuePair<string, object[]>> Heard = new List<KeyValuePair<string, object[]>>();

		/// <summary>
		/// The params array is stored as given, so the record holds the argument objects
		/// themselves, in declaration order. A hook with no arguments records an empty array.
		/// </summary>
		private static void Hear(string call, params object[] arguments)
		{
			// The name becomes the pair's Key and the arguments its Value, which is how
			// ObserverTests reads them back.
			Heard.Add(new KeyValuePair<string, object[]>(call, arguments));
		}

		/// <summary>
		/// Authenticate has three overloads: LoginInfo, ComponentName and TestName. All of them
		/// record as PreAuthenticate or PostAuthenticate with their one argument.
		/// </summary>
		public override void PreAuthenticate(LoginInfo loginInformation) { Hear("PreAuthenticate", loginInformation); }
		public override void PostAuthenticate(LoginInfo loginInformation) { Hear("PostAuthenticate", loginInformation); }
		public override void PreAuthenticate(ComponentName componentName) { Hear("PreAuthenticate", componentName); }
		public override void PostAuthenticate(ComponentName componentName) { Hear("PostAuthenticate", componentName); }
		public override void PreAuthenticate(TestName testName) { Hear("PreAuthenticate", testName); }
		public override void PostAuthenticate(TestName testName) { Hear("PostAuthenticate", testName); }
		/// <summary>
		/// The login checks record the LoginInfo they receive.
		/// </summary>
		public override void PreIsValidLoginNameAndPassword(LoginInfo loginInformation) { Hear("PreIsValidLoginNameAndPassword", loginInformation); }
		public override void PostIsValidLoginNameAndPassword(LoginInfo loginInformation) { Hear("PostIsValidLoginNameAndPassword", loginInformation); }
		public override void PreValidateLoginInformation(LoginInfo loginInformation) { Hear("PreValidateLoginInformation", loginInformation); }
		public override void PostValidateLoginInformation(LoginInfo loginInformation) { Hear("PostValidateLoginInformation", loginInformation); }
		/// <summary>
		/// Hooks on credentials record only the SecurityCredentials object.
		/// </summary>
		public override void PreInvalidateCredentials(SecurityCredentials credentials) { Hear("PreInvalidateCredentials", credentials); }
		public override void PostInvalidateCredentials(SecurityCredentials credentials) { Hear("PostInvalidateCredentials", credentials); }
		public override void PreAuthorizeSystemAccess(SecurityCredentials credentials) { Hear("PreAuthorizeSystemAccess", credentials); }
		public override void PostAuthorizeSystemAccess(SecurityCredentials credentials) { Hear("PostAuthorizeSystemAccess", credentials); }
		public override void PreIsAuthorizedSystemAccess(SecurityCredentials credentials) { Hear("PreIsAuthorizedSystemAccess", credentials); }
		public override void PostIsAuthorizedSystemAccess(SecurityCredentials credentials) { Hear("PostIsAuthorizedSystemAccess", credentials); }
		/// <summary>
		/// This is the operation overload. It records credentials, operation and permission, for
		/// example the technician, SecuritySecurableOperations.Administrator and Execute from
		/// ObserverTests.
		/// </summary>
		public override void PreIsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission) { Hear("PreIsAuthorized", credentials, operation, desiredPermission); }
		public override void PostIsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission) { Hear("PostIsAuthorized", credentials, operation, desiredPermission); }
		/// <summary>
		/// This has the same name as the operation overload, but its second argument is a
		/// SecurableData.
		/// </summary>
		public override void PreIsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission) { Hear("PreIsAuthorized", credentials, data, desiredPermission); }
		public override void PostIsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission) { Hear("PostIsAuthorized", credentials, data, desiredPermission); }
		public override void PreAuthorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission) { Hear("PreAuthorize", credentials, operation, desiredPermission); }
		public override void PostAuthorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission) { Hear("PostAuthorize", credentials, operation, desiredPermission); }
		public override void PreAuthorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission) { Hear("PreAuthorize", credentials, data, desiredPermission); }
		public override void PostAuthorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission) { Hear("PostAuthorize", credentials, data, desiredPermission); }
		/// <summary>
		/// The four GetPermissions overloads share one name. Their second argument is a single
		/// operation, a single data item, or a sequence of either.
		/// </summary>
		public override void PreGetPermissions(SecurityCredentials credentials, SecurableOperation operation) { Hear("PreGetPermissions", credentials, operation); }
		public override void PostGetPermissions(SecurityCredentials credentials, SecurableOperation operation) { Hear("PostGetPermissions", credentials, operation); }
		public override void PreGetPermissions(SecurityCredentials credentials, SecurableData data) { Hear("PreGetPermissions", credentials, data); }
		public override void PostGetPermissions(SecurityCredentials credentials, SecurableData data) { Hear("PostGetPermissions", credentials, data); }
		/// <summary>
		/// The sequence is stored as the enumerable object itself, not its items, so it is not
		/// enumerated here.
		/// </summary>
		public override void PreGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations) { Hear("PreGetPermissions", credentials, operations); }
		public override void PostGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations) { Hear("PostGetPermissions", credentials, operations); }
		public override void PreGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data) { Hear("PreGetPermissions", credentials, data); }
		public override void PostGetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data) { Hear("PostGetPermissions", credentials, data); }
		public override void PreRegisterSecurableOperations(IEnumerable<SecurableOperation> operations) { Hear("PreRegisterSecurableOperations", operations); }
		public override void PostRegisterSecurableOperations(IEnumerable<SecurableOperation> operations) { Hear("PostRegisterSecurableOperations", operations); }
		/// <summary>
		/// This hook has no arguments, so it records an empty array.
		/// </summary>
		public override void PreGetRegisteredSecurableOperations() { Hear("PreGetRegisteredSecurableOperations"); }
		public override void PostGetRegisteredSecurableOperations() { Hear("PostGetRegisteredSecurableOperations"); }
		/// <summary>
		/// Role hooks that take a DBSession record it first, then credentials, then the role.
		/// </summary>
		public override void PreAddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PreAddRole", dbSession, credentials, role); }
		public override void PostAddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PostAddRole", dbSession, credentials, role); }
		/// <summary>
		/// GetRoleForPolicy receives only the policy: no session and no credentials.
		/// </summary>
		public override void PreGetRoleForPolicy(Policy policy) { Hear("PreGetRoleForPolicy", policy); }
		public override void PostGetRoleForPolicy(Policy policy) { Hear("PostGetRoleForPolicy", policy); }
		public override void PreDeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PreDeleteRole", dbSession, credentials, role); }
		public override void PostDeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PostDeleteRole", dbSession, credentials, role); }
		/// <summary>
		/// The int role id is boxed into the arguments array.
		/// </summary>
		public override void PreGetRole(DBSession dbSession, SecurityCredentials credentials, int roleId) { Hear("PreGetRole", dbSession, credentials, roleId); }
		public override void PostGetRole(DBSession dbSession, SecurityCredentials credentials, int roleId) { Hear("PostGetRole", dbSession, credentials, roleId); }
		public override void PreUpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PreUpdateRole", dbSession, credentials, role); }
		public override void PostUpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role) { Hear("PostUpdateRole", dbSession, credentials, role); }
		/// <summary>
		/// IsAdministrator has a credentials overload and a LoginInfo overload, both recorded under
		/// the same name.
		/// </summary>
		public override void PreIsAdministrator(SecurityCredentials credentials) { Hear("PreIsAdministrator", credentials); }
		public override void PostIsAdministrator(SecurityCredentials credentials) { Hear("PostIsAdministrator", credentials); }
		public override void PreIsAdministrator(LoginInfo loginInformation) { Hear("PreIsAdministrator", loginInformation); }
		public override void PostIsAdministrator(LoginInfo loginInformation) { Hear("PostIsAdministrator", loginInformation); }
		public override void PreGetRolesForCredentials(SecurityCredentials credentials) { Hear("PreGetRolesForCredentials", credentials); }
		public override void PostGetRolesForCredentials(SecurityCredentials credentials) { Hear("PostGetRolesForCredentials", credentials); }
		/// <summary>
		/// Records credentials, the connection information and the new password string, in that
		/// order.
		/// </summary>
		public override void PreChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword) { Hear("PreChangeDatabasePassword", credentials, connectionInfo, newPassword); }
		public override void PostChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword) { Hear("PostChangeDatabasePassword", credentials, connectionInfo, newPassword); }
	}
}
