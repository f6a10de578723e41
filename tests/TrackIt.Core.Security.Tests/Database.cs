using Npgsql;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using TrackIt.Core.DataAccess;

// The tests share the database, the configuration file and the process's credentials: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// The database that setup-database.sh makes, with the logins that the tests use.
	/// </summary>
	internal static class Database
	{
		/// <summary>
		/// PutLogin writes these passwords on every run, so the constants and the database always
		/// agree.
		/// </summary>
		public const string Component = "test.component";
		public const string ComponentPassword = "component-pw";
		public const string TechnicianPassword = "technician-pw";
		public const string EndUserPassword = "enduser-pw";

		/// <summary>
		/// The technician test.technician, whose domain login is CORP\Technician.
		/// </summary>
		public static readonly Technician Technician;

		/// <summary>
		/// Runs once per process, before the first use of Database. The upserts make repeated runs
		/// start from the same logins.
		/// </summary>
		static Database()
		{
			PutLogin(Component, ComponentPassword, "System", null);
			Technician = PutLogin("test.technician", TechnicianPassword, "Technician", @"CORP\Technician");
			PutLogin("test.enduser", EndUserPassword, "EndUser", @"CORP\EndUser");

			// Roles that an interrupted run left behind.
			using (DBSession dbSession = Open())
			using (var command = new NpgsqlCommand("DELETE FROM security_role WHERE policy_name IS NULL AND name IN ('Test role', 'Renamed role', 'Refused role')", dbSession.Connection))
			{
				// Only rows with no policy_name and the tests' own role names are removed.
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Opens a session with the configured database.
		/// </summary>
		public static DBSession Open()
		{
			OtherSecurityConfiguration settings = Security.ConfigurationManager.OtherConfiguration;
			// Server, Database, UserName and Password must all be present in the component's other
			// configuration.
			return new DBSession(new ConnectionInformation(settings["Server"], settings["Database"], settings["UserName"], settings["Password"]));
		}

		/// <summary>
		/// Makes the call on an instance from SecurityFactory.
		/// </summary>
		public static T Call<T>(System.Func<Security, T> call)
		{
			// Each call gets its own instance, which is disposed even when the call throws.
			using (Security security = SecurityFactory.GetInstance())
			{
				return call(security);
			}
		}

		/// <summary>
		/// Authenticates the login through SecurityFactory.
		/// </summary>
		public static SecurityCredentials Authenticate(LoginInfo loginInformation)
		{
			return Call(security => security.Authenticate(loginInformation));
		}

		/// <summary>
		/// Full rights: the credentials of the System login test.component.
		/// </summary>
		public static SecurityCredentials AuthenticateComponent()
		{
			return Authenticate(LoginInfoFactory.GetInstance().CreateComponentLoginInfo("Tests", Component, ComponentPassword, AuthenticationType.TrackIt));
		}

		/// <summary>
		/// The credentials of test.technician.
		/// </summary>
		public static SecurityCredentials AuthenticateTechnician()
		{
			return Authenticate(LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo("Tests", Technician.LoginName, TechnicianPassword));
		}

		/// <summary>
		/// Adds a role for test.technician through AdministratorSecurity.
		/// </summary>
		public static SecurityRole AddTechnicianRole(SecurableOperationPermissionDictionary operations, SecurableDataPermissionDictionary data)
		{
			// The name must stay in the cleanup list of the static constructor. Two roles with
			// this name can exist at once.
			var role = new SecurityRole("Test role", "A role of the tests", false, new[] { Technician }, operations, data);

			using (DBSession dbSession = Open())
			{
				// Adding a role needs credentials. The System login has full rights, so it may add
				// one.
				AdministratorSecurity.AddRole(dbSession, AuthenticateComponent(), role);
			}

			return role;
		}

		/// <summary>
		/// Deletes the role through AdministratorSecurity.
		/// </summary>
		public static void DeleteRole(SecurityRole role)
		{
			using (DBSession dbSession = Open())
			{
				AdministratorSecurity.DeleteRole(dbSession, AuthenticateComponent(), role);
			}
		}

		private static Technician PutLogin(string loginName, string password, string loginType, string domainLoginName)
		{
			using (DBSession dbSession = Open())
			using (var command = new NpgsqlCommand(
				"INSERT INTO security_login (login_name, password, login_type, domain_login_name) VALUES ($1, $2, $3, $4) " +
				"ON CONFLICT (login_name) DO UPDATE SET password = $2, login_type = $3, domain_login_name = $4 RETURNING id", dbSession.Connection))
			{
				foreach (object value in new object[] { loginName, password, loginType, domainLoginName })
				{
					// Parameters are positional and match $1 to $4 in this order. A null domain
					// login is stored as NULL.
					command.Parameters.Add(new NpgsqlParameter { Value = value ?? System.DBNull.Value });
				}

				// The cast requires the id column to return a 32-bit integer.
				return new Technician((int)command.ExecuteScalar(), loginName);
			}
		}
	}
}
