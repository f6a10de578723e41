using System;
using Npgsql;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.Credential;
using TrackIt.Core.DataAccess;
using TrackIt.Core.Security;

namespace TrackIt.Example
{
	/// <summary>
	/// Plays Track-It!'s part: puts a System login and a technician into the database, then through the
	/// security component registers two operations, authenticates both logins, gives the technician a role
	/// that grants one of the operations, and prints what UserSecurity answers for each.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			OtherSecurityConfiguration settings = Security.ConfigurationManager.OtherConfiguration;

			using (var dbSession = new DBSession(new ConnectionInformation(settings["Server"], settings["Database"], settings["UserName"], settings["Password"])))
			{
				// What Track-It!'s own administration does: the logins.
				PutLogin(dbSession, "ExampleComponent", "component-secret", "System");
				int technicianId = PutLogin(dbSession, "jsmith", "technician-secret", "Technician");

				var runReports = new SecurableOperation("Reports", "RunReports", "Run reports", SecurableOperationPermission.None);
				var purgeHistory = new SecurableOperation("History", "PurgeHistory", "Purge history", SecurableOperationPermission.None);
				UserSecurity.RegisterSecurableOperations(new[] { runReports, purgeHistory });

				SecurityCredentials componentCredentials;
				SecurityCredentials technicianCredentials;

				using (Security security = SecurityFactory.GetInstance())
				{
					componentCredentials = security.Authenticate(
						LoginInfoFactory.GetInstance().CreateComponentLoginInfo("Example", "ExampleComponent", "component-secret", AuthenticationType.TrackIt));
					technicianCredentials = security.Authenticate(
						LoginInfoFactory.GetInstance().CreateTechnicianLoginInfo("Example", "jsmith", "technician-secret"));
				}

				var role = new SecurityRole("Report runners", "Runs reports", false, new[] { new Technician(technicianId, "jsmith") },
					new SecurableOperationPermissionDictionary { { runReports, SecurableOperationPermission.Execute } }, null);
				AdministratorSecurity.AddRole(dbSession, componentCredentials, role);

				try
				{
					Console.WriteLine("jsmith may run reports: " + UserSecurity.IsAuthorized(technicianCredentials, runReports, SecurableOperationPermission.Execute));
					Console.WriteLine("jsmith may purge history: " + UserSecurity.IsAuthorized(technicianCredentials, purgeHistory, SecurableOperationPermission.Execute));
				}
				finally
				{
					AdministratorSecurity.DeleteRole(dbSession, componentCredentials, role);
				}
			}
		}

		/// <summary>
		/// Puts the login into the database, or sets its password and type where it is there, and returns its id.
		/// </summary>
		private static int PutLogin(DBSession dbSession, string loginName, string password, string loginType)
		{
			using (var command = new NpgsqlCommand(
				"INSERT INTO security_login (login_name, password, login_type) VALUES ($1, $2, $3) " +
				"ON CONFLICT (login_name) DO UPDATE SET password = $2, login_type = $3 RETURNING id", dbSession.Connection))
			{
				command.Parameters.Add(new NpgsqlParameter { Value = loginName });
				command.Parameters.Add(new NpgsqlParameter { Value = password });
				command.Parameters.Add(new NpgsqlParameter { Value = loginType });
				return (int)command.ExecuteScalar();
			}
		}
	}
}
