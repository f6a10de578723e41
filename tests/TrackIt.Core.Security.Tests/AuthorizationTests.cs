/*
 * Checks what UserSecurity answers for technicians given roles that the Database helper adds and a
 * finally block deletes. The operations differ in default permission and in whether they are
 * registered. Data permissions are flags that are joined across roles. The last fact checks that
 * registering an operation twice, even in another letter case, keeps one entry.
 */
using TrackIt.Core.Credential;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// What UserSecurity answers from roles, defaults, registration and full rights.
	/// </summary>
	public class AuthorizationTests
	{
		/// <summary>
		/// Granted and NotGranted default to None, so only a role can give them Execute.
		/// </summary>
		private static readonly SecurableOperation Granted = new SecurableOperation("AuthorizationTests", "Granted", "Granted", SecurableOperationPermission.None);
		private static readonly SecurableOperation NotGranted = new SecurableOperation("AuthorizationTests", "NotGranted", "Not granted", SecurableOperationPermission.None);
		/// <summary>
		/// Defaults to Execute, so every credential gets it without a role.
		/// </summary>
		private static readonly SecurableOperation ByDefault = new SecurableOperation("AuthorizationTests", "ByDefault", "By default", SecurableOperationPermission.Execute);
		/// <summary>
		/// Left out of the constructor's registration, so its default and any role grant are
		/// ignored.
		/// </summary>
		private static readonly SecurableOperation NeverRegistered = new SecurableOperation("AuthorizationTests", "NeverRegistered", "Never registered", SecurableOperationPermission.Execute);

		/// <summary>
		/// Sales defaults to no data permission; Staff defaults to View.
		/// </summary>
		private static readonly SecurableData Sales = new SecurableData(SecureDataField.Department, "Sales", SecurableDataPermission.None);
		private static readonly SecurableData Staff = new SecurableData(SecureDataField.Staff, "jsmith", SecurableDataPermission.View);

		public AuthorizationTests()
		{
			UserSecurity.RegisterSecurableOperations(new[] { Granted, NotGranted, ByDefault });
		}

		[Fact]
		public void RolesDecideWhatTheTechnicianMayDo()
		{
			// Grants Execute on Granted and on the unregistered operation, and no data
			// permissions.
			SecurityRole role = Database.AddTechnicianRole(
				new SecurableOperationPermissionDictionary { { Granted, SecurableOperationPermission.Execute }, { NeverRegistered, SecurableOperationPermission.Execute } }, null);

			try
			{
				SecurityCredentials technician = Database.AuthenticateTechnician();

				Assert.True(UserSecurity.IsAuthorized(technician, Granted, SecurableOperationPermission.Execute));
				Assert.False(UserSecurity.IsAuthorized(technician, NotGranted, SecurableOperationPermission.Execute));
				UserSecurity.AssertSecurableOperation(technician, Granted);
				var refused = Assert.Throws<AuthorizationException>(() => UserSecurity.AssertSecurableOperation(technician, NotGranted));
				Assert.Same(SecurityErrorCode.NotAuthorized, refused.ErrorCode);

				// Granted is Execute from the role, NotGranted is None, ByDefault is Execute from
				// its default, and NeverRegistered is None despite the role because it is
				// unregistered.
				SecurableOperationPermissionDictionary permissions = UserSecurity.GetPermissions(technician, new[] { Granted, NotGranted, ByDefault, NeverRegistered });
				Assert.Equal(SecurableOperationPermission.Execute, permissions[Granted]);
				Assert.Equal(SecurableOperationPermission.None, permissions[NotGranted]);
				Assert.Equal(SecurableOperationPermission.Execute, permissions[ByDefault]);
				Assert.Equal(SecurableOperationPermission.None, permissions[NeverRegistered]);
			}
			finally
			{
				// Deleted even on failure; the check after the block shows that a technician
				// authenticated later lacks Granted.
				Database.DeleteRole(role);
			}

			Assert.False(UserSecurity.IsAuthorized(Database.AuthenticateTechnician(), Granted, SecurableOperationPermission.Execute));
		}

		[Fact]
		public void DataPermissionsOfTheRolesAreCombined()
		{
			// Each role grants one flag on Sales, so the technician's permission is their union.
			SecurityRole viewer = Database.AddTechnicianRole(null, new SecurableDataPermissionDictionary { { Sales, SecurableDataPermission.View } });
			SecurityRole modifier = Database.AddTechnicianRole(null, new SecurableDataPermissionDictionary { { Sales, SecurableDataPermission.Modify } });

			try
			{
				SecurityCredentials technician = Database.AuthenticateTechnician();

				Assert.Equal(SecurableDataPermission.View | SecurableDataPermission.Modify, UserSecurity.GetPermissions(technician, Sales));
				Assert.True(UserSecurity.IsAuthorized(technician, Sales, SecurableDataPermission.View | SecurableDataPermission.Modify));
				// All requested flags are required, and Delete is missing, so this gives false.
				Assert.False(UserSecurity.IsAuthorized(technician, Sales, SecurableDataPermission.View | SecurableDataPermission.Delete));
				UserSecurity.Authorize(technician, Sales, SecurableDataPermission.Modify);
				Assert.Throws<AuthorizationException>(() => UserSecurity.Authorize(technician, Sales, SecurableDataPermission.Add));

				// Neither role names Staff, so its View default holds.
				SecurableDataPermissionDictionary permissions = UserSecurity.GetPermissions(technician, new[] { Sales, Staff });
				Assert.Equal(SecurableDataPermission.View, permissions[Staff]);

				// A component gets every data flag, with no role involved.
				Assert.Equal(SecurableData.FullControlPermissions, UserSecurity.GetPermissions(Database.AuthenticateComponent(), Sales));
			}
			finally
			{
				Database.DeleteRole(viewer);
				Database.DeleteRole(modifier);
			}
		}

		[Fact]
		public void OperationsAreRegisteredOnce()
		{
			// Same department and name as Granted in another letter case, so no new entry is
			// added.
			UserSecurity.RegisterSecurableOperations(new[] { new SecurableOperation("AUTHORIZATIONTESTS", "granted", "Granted again") });

			SecurableOperationCollection registered = AdministratorSecurity.GetRegisteredSecurableOperations();
			// The administrator's built-in operation is listed with the registered ones.
			Assert.Contains(SecuritySecurableOperations.Administrator, registered);
			Assert.Single(registered, operation => operation.Equals(Granted));
			Assert.DoesNotContain(NeverRegistered, registered);
		}
	}
}
