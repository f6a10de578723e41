/*
 * Exercises role administration and database password changes against the shared database that
 * Database prepares. Roles are added through Database.AddTechnicianRole, read back with
 * Security.GetRole, and changed or removed with AdministratorSecurity. Each test that adds a role
 * deletes it again, either in its body or in a finally block. The System login test.component is
 * an administrator; test.technician becomes one only while a role grants it the Administrator
 * operation. The password test changes the live database password and puts it back in a finally
 * block.
 */
using Npgsql;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using TrackIt.Core.DataAccess;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// Roles, policies, administrators and the database password.
	/// </summary>
	public class RoleTests
	{
		[Fact]
		public void AddedRoleIsReadBackWholeUpdatedAndDeleted()
		{
			// The operation's own default permission is None; the role grants Execute on it.
			var close = new SecurableOperation("RoleTests", "Close", "Close tickets", SecurableOperationPermission.None);
			var sales = new SecurableData(SecureDataField.Department, "Sales");
			// The data permission combines two flags, View and Add, which must both come back on
			// read.
			SecurityRole role = Database.AddTechnicianRole(
				new SecurableOperationPermissionDictionary { { close, SecurableOperationPermission.Execute } },
				new SecurableDataPermissionDictionary { { sales, SecurableDataPermission.View | SecurableDataPermission.Add } });
			SecurityCredentials administrator = Database.AuthenticateComponent();
			// AddRole gives the role object a database id. A role that was never saved keeps -1,
			// as the next test checks.
			Assert.True(role.Id > 0);

			using (DBSession dbSession = Database.Open())
			{
				// GetRole needs an open session and administrator credentials; technician
				// credentials are refused in the next test.
				SecurityRole read = Database.Call(security => security.GetRole(dbSession, administrator, role.Id));
				Assert.Equal("Test role", read.Name);
				Assert.Equal("A role of the tests", read.Description);
				Assert.False(read.IsPublic);
				Assert.Equal(Database.Technician.Id, Assert.Single(read.Technicians).Id);
				Assert.Equal(SecurableOperationPermission.Execute, read.GetPermissions(close));
				Assert.Equal(SecurableDataPermission.View | SecurableDataPermission.Add, read.GetPermissions(sales));
				// GetRolesForCredentials is keyed by role name, so the technician's new role shows
				// up under "Test role".
				Assert.Contains("Test role", Database.Call(security => security.GetRolesForCredentials(Database.AuthenticateTechnician())).Keys);

				role.Name = "Renamed role";
				role.IsPublic = true;
				role.Technicians.Clear();
				// The update clears the technicians, makes the role public and sets the operation
				// to None, but leaves the data permission unchanged.
				role.OperationsPermissions[close] = SecurableOperationPermission.None;
				AdministratorSecurity.UpdateRole(dbSession, administrator, role);

				read = Database.Call(security => security.GetRole(dbSession, administrator, role.Id));
				Assert.Equal("Renamed role", read.Name);
				Assert.True(read.IsPublic);
				Assert.Empty(read.Technicians);
				Assert.Equal(SecurableOperationPermission.None, read.GetPermissions(close));
				// The untouched data permission survives the update as the only entry.
				Assert.Single(read.DataPermissions);

				AdministratorSecurity.DeleteRole(dbSession, administrator, role);
				// After deletion, GetRole returns null rather than throwing.
				Assert.Null(Database.Call(security => security.GetRole(dbSession, administrator, role.Id)));
			}
		}

		[Fact]
		public void RoleChangesNeedAnAdministratorAndARole()
		{
			// Null technicians and permissions are accepted when building the role.
			var role = new SecurityRole("Refused role", "", false, null, null);

			using (DBSession dbSession = Database.Open())
			{
				SecurityCredentials technician = Database.AuthenticateTechnician();
				// A technician without the Administrator operation is refused with NotAuthorized.
				// Update, delete and read are refused with an AuthorizationException too.
				Assert.Same(SecurityErrorCode.NotAuthorized, Assert.Throws<AuthorizationException>(() => AdministratorSecurity.AddRole(dbSession, technician, role)).ErrorCode);
				Assert.Throws<AuthorizationException>(() => AdministratorSecurity.UpdateRole(dbSession, technician, role));
				Assert.Throws<AuthorizationException>(() => AdministratorSecurity.DeleteRole(dbSession, technician, role));
				Assert.Throws<AuthorizationException>(() => Database.Call(security => security.GetRole(dbSession, technician, 1)));

				// With administrator credentials, a null role is refused with its own code,
				// NullSecurityRole.
				var missing = Assert.Throws<SecurityException>(() => AdministratorSecurity.AddRole(dbSession, Database.AuthenticateComponent(), null));
				Assert.Same(SecurityErrorCode.NullSecurityRole, missing.ErrorCode);
			}

			// The refused calls left the role unsaved, so its id is still -1.
			Assert.Equal(-1, role.Id);
		}

		[Fact]
		public void PolicyHasItsBuiltInRole()
		{
			// The Administrator policy's built-in role grants Execute on the Administrator
			// operation, and reading it needs no session or credentials.
			SecurityRole administrator = AdministratorSecurity.GetRoleForPolicy(new Policy("Administrator"));
			Assert.Equal("Administrator", administrator.Name);
			Assert.Equal(SecurableOperationPermission.Execute, administrator.GetPermissions(SecuritySecurableOperations.Administrator));

			var missing = Assert.Throws<SecurityException>(() => AdministratorSecurity.GetRoleForPolicy(new Policy("Nothing")));
			Assert.Same(SecurityErrorCode.PolicyDoesNotExist, missing.ErrorCode);
			// The message is the code's default text with the policy name appended.
			Assert.Equal("Policy does not exist: Nothing", missing.Message);

			// The built-in role stays, and with it the technicians' lack of the Administration operation.
			using (DBSession dbSession = Database.Open())
			{
				// Even the System login may not delete the built-in role.
				Assert.Throws<AuthorizationException>(() => AdministratorSecurity.DeleteRole(dbSession, Database.AuthenticateComponent(), administrator));
			}

			Assert.False(Database.Call(security => security.IsAdministrator(Database.AuthenticateTechnician())));
		}

		[Fact]
		public void AdministratorsAreThoseWithTheAdministrationOperation()
		{
			LoginInfo technicianLogin = LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo("Tests", "test.technician", Database.TechnicianPassword);
			SecurityCredentials technician = Database.AuthenticateTechnician();

			// IsAdministrator takes either credentials or a LoginInfo. The component login is an
			// administrator from the start.
			Assert.True(Database.Call(security => security.IsAdministrator(Database.AuthenticateComponent())));
			Assert.False(Database.Call(security => security.IsAdministrator(technician)));
			Assert.False(Database.Call(security => security.IsAdministrator(technicianLogin)));

			// A role holding only the Administrator operation, with null data permissions, turns
			// test.technician into an administrator.
			SecurityRole role = Database.AddTechnicianRole(
				new SecurableOperationPermissionDictionary { { SecuritySecurableOperations.Administrator, SecurableOperationPermission.Execute } }, null);

			try
			{
				Assert.True(Database.Call(security => security.IsAdministrator(technician)));
				Assert.True(Database.Call(security => security.IsAdministrator(technicianLogin)));
				// With a wrong password, the LoginInfo overload answers false rather than
				// throwing.
				Assert.False(Database.Call(security => security.IsAdministrator(
					LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo("Tests", "test.technician", "wrong"))));
			}
			finally
			{
				// Deleting the role in finally keeps the technician a non-administrator for later
				// tests, such as PolicyHasItsBuiltInRole.
				Database.DeleteRole(role);
			}
		}

		[Fact]
		public void DatabasePasswordChangeIsSeenOnTheServer()
		{
			// The configured password is kept so it can be restored at the end.
			OtherSecurityConfiguration settings = Security.ConfigurationManager.OtherConfiguration;
			string password = settings["Password"];
			var connection = new ConnectionInformation(settings["Server"], settings["Database"], settings["UserName"], password);
			SecurityCredentials administrator = Database.AuthenticateComponent();

			try
			{
				// Technician credentials may not change the password.
				Assert.Throws<AuthorizationException>(() => Database.Call(security => { security.ChangeDatabasePassword(Database.AuthenticateTechnician(), connection, "x"); return 0; }));
				// The quote in the new password checks that such characters reach the server's
				// password intact.
				Database.Call(security => { security.ChangeDatabasePassword(administrator, connection, "changed'pw"); return 0; });

				// The change writes the new password into the ConnectionInformation it was given.
				Assert.Equal("changed'pw", connection.Password);
				// A session opens with the new password. With the old one, PostgreSQL refuses the
				// login.
				using (new DBSession(connection))
				{
				}
				Assert.Throws<PostgresException>(() => new DBSession(new ConnectionInformation(connection.Server, connection.Database, connection.UserName, password)));
			}
			finally
			{
				// This restore runs even after a failed assertion, so the shared settings'
				// password still works for other tests.
				Database.Call(security => { security.ChangeDatabasePassword(administrator, connection, password); return 0; });
			}

			// A connection with a wrong current password makes the change fail with
			// PasswordChangeError, and the message names the user.
			var failed = Assert.Throws<SecurityException>(() => Database.Call(security =>
			{
				security.ChangeDatabasePassword(administrator, new ConnectionInformation(connection.Server, connection.Database, connection.UserName, "wrong"), "x");
				return 0;
			}));
			Assert.Same(SecurityErrorCode.PasswordChangeError, failed.ErrorCode);
			Assert.Equal("Failed to change database user password for user: " + connection.UserName + ".", failed.Message);
			// The failed change used another ConnectionInformation, so this one still holds the
			// restored password.
			Assert.Equal(password, connection.Password);
		}
	}
}
