using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using TrackIt.Core.DataAccess;
using TrackIt.Framework.Component;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// The security logic, on the PostgreSQL tables of Security.sql: logins, roles, their technicians and
	/// their permissions. Issued credentials and registered operations are kept in memory for the process,
	/// shared by every instance.
	/// </summary>
	public class SecuritySecureDelegator : ISecuritySecureDelegator
	{
		#region Private Data
		private const string SecurityComponentName = "TrackIt.Core.Security";

		/// <summary>
		/// What each issued ticket stands for.
		/// </summary>
		private static readonly Dictionary<string, Principal> _principals = new Dictionary<string, Principal>();

		/// <summary>
		/// Static and shared by every instance. An operation missing here gets None for every
		/// principal, full rights included.
		/// </summary>
		private static readonly List<SecurableOperation> _registeredOperations = new List<SecurableOperation>();

		/// <summary>
		/// The delegator's own session, opened from the settings where a call is given none.
		/// </summary>
		private DBSession _dbSession;

		/// <summary>
		/// What issued credentials stand for: a login, or a test's permissions.
		/// </summary>
		private sealed class Principal
		{
			public string Name { get; set; }
			public int LoginId { get; set; }
			/// <summary>
			/// Full rights skip the roles entirely: Execute on every registered operation and full
			/// control on all data.
			/// </summary>
			public bool FullRights { get; set; }
			/// <summary>
			/// Set only by Authenticate(TestName). The test's dictionaries then replace the
			/// database roles, and LoginId stays 0.
			/// </summary>
			public TestName TestName { get; set; }
		}

		/// <summary>
		/// A row of security_login.
		/// </summary>
		private sealed class Login
		{
			public int Id { get; set; }
			public string Password { get; set; }
			public string DomainLoginName { get; set; }
			public LoginType Type { get; set; }
		}
		#endregion

		#region Lifecycle
		/// <summary>
		/// Returns the component's name, its instance type and this host.
		/// </summary>
		public InstanceInformation GetInstanceInformation()
		{
			return new InstanceInformation(SecurityComponentName, ComponentInstanceType.Interceptor, SystemUtility.GetHostName());
		}

		/// <summary>
		/// Registers the component's own operations.
		/// </summary>
		public void OnInit(object initData)
		{
			// Registration skips duplicates, so a second instance's OnInit adds nothing new to the
			// shared list.
			RegisterSecurableOperations(SecuritySecurableOperations.Instance.Operations);
		}

		/// <summary>
		/// Nothing to re-initialize.
		/// </summary>
		public void OnReinit(object initData)
		{
		}

		/// <summary>
		/// Nothing to register.
		/// </summary>
		public void OnRegister()
		{
		}

		/// <summary>
		/// Nothing to release.
		/// </summary>
		public void OnRelease()
		{
		}

		/// <summary>
		/// Closes the delegator's own database session.
		/// </summary>
		public void OnDispose()
		{
			Dispose();
		}

		/// <summary>
		/// Closes the delegator's own database session.
		/// </summary>
		public void Dispose()
		{
			if (_dbSession != null)
			{
				_dbSession.Dispose();
				_dbSession = null;
			}
		}
		#endregion

		#region Authentication
		/// <summary>
		/// Checks the login and issues credentials for it; a login that closes its existing session
		/// ends the principal's earlier credentials.
		/// </summary>
		public SecurityCredentials Authenticate(LoginInfo loginInformation)
		{
			// Throws before any ticket is removed, so a failed login never ends existing sessions.
			Principal principal = CheckLogin(loginInformation);

			if (loginInformation.CloseExistingSession)
			{
				lock (_principals)
				{
					// Removes every ticket whose principal has the same Name, whatever login type
					// issued it. The keys are copied with ToList first, because the dictionary
					// cannot change while it is being enumerated.
					foreach (string ticket in _principals.Where(issued => issued.Value.Name == principal.Name).Select(issued => issued.Key).ToList())
					{
						_principals.Remove(ticket);
					}
				}
			}

			return Issue(principal);
		}

		/// <summary>
		/// Issues credentials with full rights to the System login of the component, which runs in this process.
		/// </summary>
		public SecurityCredentials Authenticate(ComponentName componentName)
		{
			// The password is not checked, but a name with no System login still throws
			// InvalidSystemComponentLogin.
			return Issue(new Principal { Name = componentName.Name, LoginId = FindSystemLogin(componentName.Name, false, null), FullRights = true });
		}

		/// <summary>
		/// Issues credentials whose permissions are the test's own two dictionaries.
		/// </summary>
		public SecurityCredentials Authenticate(TestName testName)
		{
			// LoginId stays 0 and FullRights stays false.
			return Issue(new Principal { Name = testName.Name, TestName = testName });
		}

		/// <summary>
		/// Returns true where the login would be authenticated.
		/// </summary>
		public bool IsValidLoginNameAndPassword(LoginInfo loginInformation)
		{
			try
			{
				CheckLogin(loginInformation);
				return true;
			}
			catch (AuthenticationException)
			{
				return false;
			}
		}

		/// <summary>
		/// Throws the AuthenticationException that Authenticate would, and issues nothing.
		/// </summary>
		public void ValidateLoginInformation(LoginInfo loginInformation)
		{
			CheckLogin(loginInformation);
		}

		/// <summary>
		/// Ends the credentials.
		/// </summary>
		public void InvalidateCredentials(SecurityCredentials credentials)
		{
			if (credentials != null)
			{
				lock (_principals)
				{
					_principals.Remove(credentials.Ticket);
				}
			}
		}

		/// <summary>
		/// Throws AuthorizationException(InvalidCredentials) unless the credentials were issued here and not ended.
		/// </summary>
		public void AuthorizeSystemAccess(SecurityCredentials credentials)
		{
			if (!IsAuthorizedSystemAccess(credentials))
			{
				// The name is null where the credentials are null.
				throw new AuthorizationException(SecurityErrorCode.InvalidCredentials, credentials == null ? null : credentials.PrincipalName);
			}
		}

		/// <summary>
		/// Returns true for credentials issued here and not ended.
		/// </summary>
		public bool IsAuthorizedSystemAccess(SecurityCredentials credentials)
		{
			return FindPrincipal(credentials) != null;
		}
		#endregion

		#region Authorization
		/// <summary>
		/// Returns true where the credentials have the desired permission on the operation.
		/// </summary>
		public bool IsAuthorized(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission)
		{
			// Compares enum values, so any permission at or above the desired one passes.
			return GetPermissions(credentials, operation) >= desiredPermission;
		}

		/// <summary>
		/// Returns true where the credentials have every desired permission on the data.
		/// </summary>
		public bool IsAuthorized(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
		{
			// Every desired bit must be granted. For example, granted bits 011 AND desired 110
			// give 010, which differs from 110, so the result is false.
			return (GetPermissions(credentials, data) & desiredPermission) == desiredPermission;
		}

		/// <summary>
		/// Throws AuthorizationException(NotAuthorized) where the credentials lack the desired permission on the operation.
		/// </summary>
		public void Authorize(SecurityCredentials credentials, SecurableOperation operation, SecurableOperationPermission desiredPermission)
		{
			if (!IsAuthorized(credentials, operation, desiredPermission))
			{
				throw new AuthorizationException(SecurityErrorCode.NotAuthorized);
			}
		}

		/// <summary>
		/// Throws AuthorizationException(NotAuthorized) where the credentials lack a desired permission on the data.
		/// </summary>
		public void Authorize(SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
		{
			if (!IsAuthorized(credentials, data, desiredPermission))
			{
				throw new AuthorizationException(SecurityErrorCode.NotAuthorized);
			}
		}

		/// <summary>
		/// Returns the permission of the credentials on the operation.
		/// </summary>
		public SecurableOperationPermission GetPermissions(SecurityCredentials credentials, SecurableOperation operation)
		{
			return GetPermissions(credentials, new[] { operation })[operation];
		}

		/// <summary>
		/// Returns the permissions of the credentials on the data.
		/// </summary>
		public SecurableDataPermission GetPermissions(SecurityCredentials credentials, SecurableData data)
		{
			return GetPermissions(credentials, new[] { data })[data];
		}

		/// <summary>
		/// Returns the permission of the credentials on each operation: None for ended or unknown credentials
		/// and for an operation never registered, Execute for full rights, else the highest that a role of the
		/// principal grants, and the operation's default where no role at all names it.
		/// </summary>
		public SecurableOperationPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableOperation> operations)
		{
			return GetPermissions(FindPrincipal(credentials), operations);
		}

		/// <summary>
		/// Returns the permissions of the credentials on each piece of data: None for ended or unknown
		/// credentials, full control for full rights, else those that the roles of the principal grant, OR-ed,
		/// and the data's default where no role at all names it.
		/// </summary>
		public SecurableDataPermissionDictionary GetPermissions(SecurityCredentials credentials, IEnumerable<SecurableData> data)
		{
			Principal principal = FindPrincipal(credentials);
			// Full rights need no roles, so nothing is read from the database for them. A null
			// principal gets an empty list from GetRoles.
			List<SecurityRole> roles = principal != null && principal.FullRights ? new List<SecurityRole>() : GetRoles(principal);
			var permissions = new SecurableDataPermissionDictionary();

			foreach (SecurableData datum in data)
			{
				var granted = roles.Where(role => role.HasPermission(datum)).Select(role => role.GetPermissions(datum)).ToList();

				if (principal == null)
				{
					permissions.Add(datum, SecurableDataPermission.None);
				}
				else if (principal.FullRights)
				{
					permissions.Add(datum, SecurableData.FullControlPermissions);
				}
				else if (granted.Count > 0)
				{
					// OR-ed: each role can add bits, but none removes them.
					permissions.Add(datum, granted.Aggregate((all, permission) => all | permission));
				}
				else
				{
					// No role of this principal names the datum. If any other role names it, the
					// principal gets None; only data that no role names keeps its default.
					permissions.Add(datum, IsNamedByAnyRole("security_role_data", "field", datum, datum.Field.ToString()) ? SecurableDataPermission.None : datum.DefaultPermission);
				}
			}

			return permissions;
		}

		/// <summary>
		/// Registers each operation once.
		/// </summary>
		public void RegisterSecurableOperations(IEnumerable<SecurableOperation> operations)
		{
			lock (_registeredOperations)
			{
				foreach (SecurableOperation operation in operations)
				{
					// Contains uses the operation's equality, so a duplicate is skipped and the
					// first instance is kept.
					if (!_registeredOperations.Contains(operation))
					{
						_registeredOperations.Add(operation);
					}
				}
			}
		}

		/// <summary>
		/// Returns the registered operations.
		/// </summary>
		public SecurableOperationCollection GetRegisteredSecurableOperations()
		{
			lock (_registeredOperations)
			{
				// Copied under the lock, so callers can enumerate the copy while others register.
				return new SecurableOperationCollection(_registeredOperations.ToList());
			}
		}
		#endregion

		#region Roles
		/// <summary>
		/// Writes the role, its technicians and its permissions, and sets its Id.
		/// </summary>
		public void AddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			AssertRoleChange(credentials, role);

			// The role row and its contents commit together. role.Id is assigned before the
			// contents are written and keeps that value if they fail.
			using (NpgsqlTransaction transaction = dbSession.Connection.BeginTransaction())
			{
				role.Id = Read(dbSession, "INSERT INTO security_role (name, description, is_public) VALUES ($1, $2, $3) RETURNING id",
					reader => reader.GetInt32(0), role.Name, role.Description, role.IsPublic)[0];
				WriteRoleContents(dbSession, role);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Returns the role built in for the policy.
		/// </summary>
		public SecurityRole GetRoleForPolicy(Policy policy)
		{
			// Where several roles share the policy name, the first row returned is used.
			List<int> roleIds = Read(OwnSession, "SELECT id FROM security_role WHERE policy_name = $1", reader => reader.GetInt32(0), policy.Name);

			if (roleIds.Count == 0)
			{
				throw new SecurityException(SecurityErrorCode.PolicyDoesNotExist, policy.Name);
			}

			return ReadRole(OwnSession, roleIds[0]);
		}

		/// <summary>
		/// Deletes the role with its technicians and permissions. A role built in for a policy stays: without it,
		/// no role might name the policy's operations, and their default permissions would apply to everyone.
		/// </summary>
		public void DeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			AssertRoleChange(credentials, role);

			if (Read(dbSession, "SELECT 1 FROM security_role WHERE id = $1 AND policy_name IS NOT NULL", reader => true, role.Id).Count > 0)
			{
				throw new AuthorizationException(SecurityErrorCode.NotAuthorized);
			}

			Execute(dbSession, "DELETE FROM security_role WHERE id = $1", role.Id);
		}

		/// <summary>
		/// Reads the role with its technicians and permissions; null where there is none.
		/// </summary>
		public SecurityRole GetRole(DBSession dbSession, SecurityCredentials credentials, int roleId)
		{
			AssertAdministrator(credentials);
			return ReadRole(dbSession, roleId);
		}

		/// <summary>
		/// Writes the role, its technicians and its permissions anew.
		/// </summary>
		public void UpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role)
		{
			AssertRoleChange(credentials, role);

			using (NpgsqlTransaction transaction = dbSession.Connection.BeginTransaction())
			{
				// The role row, the clearing and the rewrite commit together, so a failure leaves
				// the old contents in place.
				Execute(dbSession, "UPDATE security_role SET name = $2, description = $3, is_public = $4 WHERE id = $1",
					role.Id, role.Name, role.Description, role.IsPublic);

				// Clears every content row before rewriting, so entries removed from the role are
				// dropped.
				foreach (string table in new[] { "security_role_technician", "security_role_operation", "security_role_data" })
				{
					Execute(dbSession, "DELETE FROM " + table + " WHERE role_id = $1", role.Id);
				}

				WriteRoleContents(dbSession, role);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Returns true where the credentials have Execute on the Administrator operation.
		/// </summary>
		public bool IsAdministrator(SecurityCredentials credentials)
		{
			return IsAuthorized(credentials, SecuritySecurableOperations.Administrator, SecurableOperationPermission.Execute);
		}

		/// <summary>
		/// Returns true where the login is valid and would have Execute on the Administrator operation;
		/// issues no credentials.
		/// </summary>
		public bool IsAdministrator(LoginInfo loginInformation)
		{
			Principal principal;

			try
			{
				principal = CheckLogin(loginInformation);
			}
			catch (AuthenticationException)
			{
				return false;
			}

			SecurableOperation administrator = SecuritySecurableOperations.Administrator;
			// Uses the principal from CheckLogin directly, so no ticket is issued or left behind.
			return GetPermissions(principal, new[] { administrator })[administrator] == SecurableOperationPermission.Execute;
		}

		/// <summary>
		/// Returns the roles of the credentials, keyed by role name.
		/// </summary>
		public SecurityRoleDictionary GetRolesForCredentials(SecurityCredentials credentials)
		{
			var roles = new SecurityRoleDictionary();

			foreach (SecurityRole role in GetRoles(FindPrincipal(credentials)))
			{
				roles.Add(role.Name, role);
			}

			return roles;
		}

		/// <summary>
		/// Changes the password of the connection's database user on the server; the connection
		/// information then holds the new one.
		/// </summary>
		public void ChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword)
		{
			AssertAdministrator(credentials);

			try
			{
				using (var dbSession = new DBSession(connectionInfo))
				{
					Execute(dbSession, "ALTER ROLE CURRENT_USER PASSWORD '" + newPassword.Replace("'", "''") + "'");
					// Clears the pool so that pooled connections opened with the old password are
					// not reused.
					NpgsqlConnection.ClearPool(dbSession.Connection);
				}

				// Set only after the change succeeds. Any failure, including opening the
				// connection, is rethrown as PasswordChangeError.
				connectionInfo.Password = newPassword;
			}
			catch (Exception ex)
			{
				throw new SecurityException(ex, SecurityErrorCode.PasswordChangeError, connectionInfo.UserName);
			}
		}
		#endregion

		#region Methods (Private)
		/// <summary>
		/// Opens the delegator's own session from the settings where it has none.
		/// </summary>
		private DBSession OwnSession
		{
			get
			{
				if (_dbSession == null)
				{
					OtherSecurityConfiguration settings = Security.ConfigurationManager.OtherConfiguration;
					// Opened on first use and kept until Dispose. The settings must hold Server,
					// Database, UserName and Password.
					_dbSession = new DBSession(new ConnectionInformation(settings["Server"], settings["Database"], settings["UserName"], settings["Password"]));
				}

				return _dbSession;
			}
		}

		private static SecurityCredentials Issue(Principal principal)
		{
			// A new GUID, without dashes, for each issue, so one principal can hold several
			// tickets at once.
			string ticket = Guid.NewGuid().ToString("N");

			lock (_principals)
			{
				_principals.Add(ticket, principal);
			}

			return new SecurityCredentials(ticket, principal.Name);
		}

		private static Principal FindPrincipal(SecurityCredentials credentials)
		{
			Principal principal = null;

			if (credentials != null)
			{
				lock (_principals)
				{
					// An unknown or ended ticket leaves principal null.
					_principals.TryGetValue(credentials.Ticket, out principal);
				}
			}

			return principal;
		}

		private SecurableOperationPermissionDictionary GetPermissions(Principal principal, IEnumerable<SecurableOperation> operations)
		{
			List<SecurityRole> roles = principal != null && principal.FullRights ? new List<SecurityRole>() : GetRoles(principal);
			var permissions = new SecurableOperationPermissionDictionary();

			foreach (SecurableOperation operation in operations)
			{
				var granted = roles.Where(role => role.HasPermission(operation)).Select(role => role.GetPermissions(operation)).ToList();

				// Checked before full rights, so an unregistered operation gives None even to a
				// System login.
				if (principal == null || !IsRegistered(operation))
				{
					permissions.Add(operation, SecurableOperationPermission.None);
				}
				else if (principal.FullRights)
				{
					permissions.Add(operation, SecurableOperationPermission.Execute);
				}
				else if (granted.Count > 0)
				{
					// The highest grant by enum value wins; no role can lower another role's
					// grant.
					permissions.Add(operation, granted.Max());
				}
				else
				{
					// Operations are matched by domain and data by field; application, group and
					// name all compare case-insensitively.
					permissions.Add(operation, IsNamedByAnyRole("security_role_operation", "domain", operation, operation.Domain) ? SecurableOperationPermission.None : operation.DefaultPermission);
				}
			}

			return permissions;
		}

		/// <summary>
		/// Returns true where a role, of whichever principal, names the securable: from then on only the roles
		/// decide, and its default permission no longer applies.
		/// </summary>
		private bool IsNamedByAnyRole(string table, string groupColumn, Securable securable, string group)
		{
			// table and groupColumn are spliced into the SQL text, so callers pass fixed names;
			// the values go as parameters.
			return Read(OwnSession, "SELECT 1 FROM " + table + " WHERE lower(application) = lower($1) AND lower(" + groupColumn + ") = lower($2) AND lower(name) = lower($3) LIMIT 1",
				reader => true, securable.Application, group, securable.Name).Count > 0;
		}

		private static bool IsRegistered(SecurableOperation operation)
		{
			lock (_registeredOperations)
			{
				return _registeredOperations.Contains(operation);
			}
		}

		/// <summary>
		/// Checks the login as LoginInfoFactory builds it, and returns what its credentials would stand for.
		/// </summary>
		private Principal CheckLogin(LoginInfo loginInformation)
		{
			// The principal's Name, which CloseExistingSession matches on, is PrincipalName rather
			// than LoginName.
			var principal = new Principal { Name = loginInformation.PrincipalName };

			switch (loginInformation.LoginType)
			{
				case LoginType.System:
					principal.LoginId = FindSystemLogin(loginInformation.LoginName, true, loginInformation.LoginPassword);
					principal.FullRights = true;
					break;

				case LoginType.TechnicianImpersonation:
				case LoginType.EndUserImpersonation:
					// Impersonation checks the System login and password first, then drops that
					// id. The session takes the impersonated login's id and roles, with full
					// rights only where GrantFullRights is set.
					FindSystemLogin(loginInformation.LoginName, true, loginInformation.LoginPassword);
					principal.LoginId = FindPersonLogin(loginInformation.ImpersonationLoginName, loginInformation.ImpersonationLoginPassword,
						loginInformation.DomainLoginName, loginInformation.LoginType == LoginType.TechnicianImpersonation ? LoginType.Technician : LoginType.EndUser,
						loginInformation.AuthenticationType);
					principal.FullRights = loginInformation.GrantFullRights;
					break;

				default:
					// Every other login type, Technician and EndUser included, is checked as a
					// person login of that same type.
					principal.LoginId = FindPersonLogin(loginInformation.LoginName, loginInformation.LoginPassword,
						loginInformation.DomainLoginName, loginInformation.LoginType, loginInformation.AuthenticationType);
					break;
			}

			return principal;
		}

		private int FindSystemLogin(string loginName, bool checkPassword, string password)
		{
			Login login = FindLogin(loginName);

			// One error covers an unknown name, a wrong type and a wrong password alike.
			if (login == null || login.Type != LoginType.System || (checkPassword && login.Password != password))
			{
				throw new AuthenticationException(SecurityErrorCode.InvalidSystemComponentLogin, loginName);
			}

			return login.Id;
		}

		/// <summary>
		/// Checks a technician's or end user's login: its password with Track-It! authentication, its
		/// domain login with trusted authentication, then its type.
		/// </summary>
		private int FindPersonLogin(string loginName, string password, string domainLoginName, LoginType loginType, AuthenticationType authenticationType)
		{
			Login login = FindLogin(loginName);

			if (authenticationType == AuthenticationType.Trusted)
			{
				bool trustedForTechnicians;

				// The setting must parse as true; a missing or unparsable value counts as
				// disabled. End users are not subject to it.
				if (loginType == LoginType.Technician &&
					!(bool.TryParse(Security.ConfigurationManager.OtherConfiguration["TrustedAuthenticationForTechnicians"], out trustedForTechnicians) && trustedForTechnicians))
				{
					throw new AuthenticationException(SecurityErrorCode.TrustedAuthenticationForTechniciansDisabled);
				}

				// Domain names compare ordinally, ignoring case. A login without a domain name can
				// never use trusted authentication.
				if (login == null || ValueUtility.IsEmptyOrNullString(login.DomainLoginName) ||
					!string.Equals(login.DomainLoginName, domainLoginName, StringComparison.OrdinalIgnoreCase))
				{
					throw new AuthenticationException(loginType == LoginType.Technician
						? SecurityErrorCode.TechnicianNotSetupForTrustedAuthentication
						: SecurityErrorCode.LoginNotSetupForTrustedAuthentication);
				}
			}
			else if (login == null || login.Password != password)
			{
				throw new AuthenticationException(SecurityErrorCode.CouldNotAuthenticateCredentials);
			}

			// The type is checked after the password or domain check, so a type mismatch is
			// reported only to a caller who passed that check.
			if (login.Type != loginType)
			{
				throw new AuthenticationException(SecurityErrorCode.InvalidLoginTypeSpecification, loginType, login.Type);
			}

			return login.Id;
		}

		private Login FindLogin(string loginName)
		{
			// Where several rows share the name, the first is used. login_type must hold a
			// LoginType name, or Enum.Parse throws.
			return Read(OwnSession, "SELECT id, password, domain_login_name, login_type FROM security_login WHERE login_name = $1",
				reader => new Login
				{
					Id = reader.GetInt32(0),
					Password = reader.GetString(1),
					DomainLoginName = reader.IsDBNull(2) ? null : reader.GetString(2),
					Type = (LoginType)Enum.Parse(typeof(LoginType), reader.GetString(3))
				},
				loginName).FirstOrDefault();
		}

		/// <summary>
		/// Returns the roles of the principal: its test's permissions as one role, or its login's roles.
		/// </summary>
		private List<SecurityRole> GetRoles(Principal principal)
		{
			var roles = new List<SecurityRole>();

			if (principal != null && principal.TestName != null)
			{
				// The test's dictionaries become one role named after the test; the database is
				// not read.
				roles.Add(new SecurityRole(principal.Name, string.Empty, false, principal.TestName.OperationPermissions, principal.TestName.DataPermissions));
			}
			else if (principal != null)
			{
				// Sorted by role_id for a stable order. Each role is then read in full, which
				// costs three more queries per role.
				foreach (int roleId in Read(OwnSession, "SELECT role_id FROM security_role_technician WHERE login_id = $1 ORDER BY role_id",
					reader => reader.GetInt32(0), principal.LoginId))
				{
					roles.Add(ReadRole(OwnSession, roleId));
				}
			}

			return roles;
		}

		private void AssertAdministrator(SecurityCredentials credentials)
		{
			if (!IsAdministrator(credentials))
			{
				throw new AuthorizationException(SecurityErrorCode.NotAuthorized);
			}
		}

		private void AssertRoleChange(SecurityCredentials credentials, SecurityRole role)
		{
			AssertAdministrator(credentials);

			// Administrator rights are checked first, so a non-administrator gets NotAuthorized
			// even for a null role.
			if (role == null)
			{
				throw new SecurityException(SecurityErrorCode.NullSecurityRole);
			}
		}

		private static SecurityRole ReadRole(DBSession dbSession, int roleId)
		{
			// field must hold a SecureDataField name, matching what WriteRoleContents stores with
			// ToString.
			SecurityRole role = Read(dbSession, "SELECT name, description, is_public FROM security_role WHERE id = $1",
				reader => new SecurityRole(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1), reader.GetBoolean(2), null, null, roleId),
				roleId).FirstOrDefault();

			if (role != null)
			{
				foreach (Technician technician in Read(dbSession, "SELECT l.id, l.login_name FROM security_role_technician t JOIN security_login l ON l.id = t.login_id WHERE t.role_id = $1 ORDER BY l.id",
					reader => new Technician(reader.GetInt32(0), reader.GetString(1)), roleId))
				{
					role.Technicians.Add(technician);
				}

				foreach (var permission in Read(dbSession, "SELECT application, domain, name, permission FROM security_role_operation WHERE role_id = $1",
					reader => new KeyValuePair<SecurableOperation, SecurableOperationPermission>(
						new SecurableOperation(reader.GetString(0), reader.GetString(1), reader.GetString(2), null), (SecurableOperationPermission)reader.GetInt32(3)),
					roleId))
				{
					role.OperationsPermissions.Add(permission.Key, permission.Value);
				}

				foreach (var permission in Read(dbSession, "SELECT application, field, name, permission FROM security_role_data WHERE role_id = $1",
					reader => new KeyValuePair<SecurableData, SecurableDataPermission>(
						new SecurableData(reader.GetString(0), (SecureDataField)Enum.Parse(typeof(SecureDataField), reader.GetString(1)), reader.GetString(2)),
						(SecurableDataPermission)reader.GetInt32(3)),
					roleId))
				{
					role.DataPermissions.Add(permission.Key, permission.Value);
				}
			}

			return role;
		}

		private static void WriteRoleContents(DBSession dbSession, SecurityRole role)
		{
			foreach (Technician technician in role.Technicians)
			{
				Execute(dbSession, "INSERT INTO security_role_technician (role_id, login_id) VALUES ($1, $2)", role.Id, technician.Id);
			}

			foreach (var permission in role.OperationsPermissions)
			{
				// Permissions are stored as integers, which ReadRole casts back to the enums.
				Execute(dbSession, "INSERT INTO security_role_operation (role_id, application, domain, name, permission) VALUES ($1, $2, $3, $4, $5)",
					role.Id, permission.Key.Application, permission.Key.Domain, permission.Key.Name, (int)permission.Value);
			}

			foreach (var permission in role.DataPermissions)
			{
				Execute(dbSession, "INSERT INTO security_role_data (role_id, application, field, name, permission) VALUES ($1, $2, $3, $4, $5)",
					role.Id, permission.Key.Application, permission.Key.Field.ToString(), permission.Key.Name, (int)permission.Value);
			}
		}

		private static NpgsqlCommand CreateCommand(DBSession dbSession, string sql, object[] values)
		{
			var command = new NpgsqlCommand(sql, dbSession.Connection);

			foreach (object value in values)
			{
				// Parameters are positional and match $1, $2 and so on by order; null is sent as
				// DBNull.
				command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
			}

			return command;
		}

		private static void Execute(DBSession dbSession, string sql, params object[] values)
		{
			using (NpgsqlCommand command = CreateCommand(dbSession, sql, values))
			{
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Reads every row into a list before returning, so the reader is closed before the caller
		/// runs another command. Npgsql allows only one open reader per connection.
		/// </summary>
		private static List<T> Read<T>(DBSession dbSession, string sql, Func<NpgsqlDataReader, T> map, params object[] values)
		{
			var rows = new List<T>();

			using (NpgsqlCommand command = CreateCommand(dbSession, sql, values))
			using (NpgsqlDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					rows.Add(map(reader));
				}
			}

			return rows;
		}
		#endregion
	}
}
