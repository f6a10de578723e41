/*
 * Runs the security component's factory and its authentication through xunit facts. Most facts
 * call through the Database helper and check either the credentials returned or the
 * SecurityErrorCode that an AuthenticationException or AuthorizationException carries. Error codes
 * are compared with Assert.Same, so each expected code must be the same static instance that the
 * exception holds. Refusal bundles three views of one rejected login and returns its code. The
 * trusted-login fact changes a saved configuration setting and restores it in a finally block.
 */
using TrackIt.Core.Configuration;
using TrackIt.Core.Credential;
using TrackIt.Framework.Component;
using TrackIt.Utility.Common;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// SecurityFactory's instances, and authentication through them.
	/// </summary>
	public class AuthenticationTests
	{
		/// <summary>
		/// Shared by the facts to build the login information for each login type.
		/// </summary>
		private static readonly LoginInfoFactory Logins = LoginInfoFactory.GetInstance();

		/// <summary>
		/// The default permission is None, so any Execute that credentials show for this operation
		/// must come from the credentials themselves.
		/// </summary>
		private static readonly SecurableOperation Operation = new SecurableOperation("AuthenticationTests", "Run", "Run", SecurableOperationPermission.None);

		/// <summary>
		/// xunit builds a new instance for each fact, so this registration runs before every fact.
		/// </summary>
		public AuthenticationTests()
		{
			UserSecurity.RegisterSecurableOperations(new[] { Operation });
		}

		/// <summary>
		/// Checks one rejected login three ways: the boolean check gives false,
		/// ValidateLoginInformation throws, and Authenticate throws. It returns the error code from
		/// the last exception for the caller to compare.
		/// </summary>
		private static SecurityErrorCode Refusal(LoginInfo loginInformation)
		{
			Assert.False(Database.Call(security => security.IsValidLoginNameAndPassword(loginInformation)));
			// ValidateLoginInformation returns nothing, so the lambda returns 0 only to give Call
			// a result.
			Assert.Throws<AuthenticationException>(() => Database.Call(security => { security.ValidateLoginInformation(loginInformation); return 0; }));
			// The cast fails the fact with an InvalidCastException if the code is not a
			// SecurityErrorCode.
			return (SecurityErrorCode)Assert.Throws<AuthenticationException>(() => Database.Authenticate(loginInformation)).ErrorCode;
		}

		[Fact]
		public void FactoryGivesTheConfiguredInterceptorWithItsDelegatorAndObserver()
		{
			using (Security security = SecurityFactory.GetInstance())
			{
				// Assert.IsType demands the exact type, not a derived one.
				var interceptor = Assert.IsType<SecurityInterceptor>(security);
				Assert.IsType<SecuritySecureDelegator>(interceptor.SecureDelegator);
				Assert.IsType<RecordingObserver>(interceptor.Observer);
			}

			// Read after the instance is disposed. The host must match the name that Dns gives for
			// this computer.
			InstanceInformation information = SecurityFactory.GetInstanceInformation();
			Assert.Equal("TrackIt.Core.Security", information.ComponentName);
			Assert.Equal(ComponentInstanceType.Interceptor, information.InstanceType);
			Assert.Equal(SystemUtility.GetHostName(), information.Host);
		}

		[Fact]
		public void TechnicianIsAuthenticatedWithTheRightPasswordOnly()
		{
			SecurityCredentials credentials = Database.AuthenticateTechnician();
			Assert.Equal("test.technician", credentials.PrincipalName);
			Assert.True(Database.Call(security => security.IsAuthorizedSystemAccess(credentials)));
			// The correct password passes the boolean check.
			Assert.True(Database.Call(security => security.IsValidLoginNameAndPassword(Logins.CreateTechnicianLoginInfo("Tests", "test.technician", Database.TechnicianPassword))));

			// A wrong password and an unknown login name both give
			// CouldNotAuthenticateCredentials.
			Assert.Same(SecurityErrorCode.CouldNotAuthenticateCredentials, Refusal(Logins.CreateTechnicianLoginInfo("Tests", "test.technician", "wrong")));
			Assert.Same(SecurityErrorCode.CouldNotAuthenticateCredentials, Refusal(Logins.CreateTechnicianLoginInfo("Tests", "test.nobody", "wrong")));

			// A correct end-user login passed as a technician login is refused for its type. The
			// whole message is compared, so its wording is fixed by this fact.
			var wrongType = Assert.Throws<AuthenticationException>(() =>
				Database.Authenticate(Logins.CreateTechnicianLoginInfo("Tests", "test.enduser", Database.EndUserPassword)));
			Assert.Same(SecurityErrorCode.InvalidLoginTypeSpecification, wrongType.ErrorCode);
			Assert.Equal("Attempt to validate technician login with login type: Technician. Expected login type: EndUser", wrongType.Message);
		}

		[Fact]
		public void TrustedLoginsNeedTheirDomainLoginAndTechniciansTheSetting()
		{
			// A trusted login has no password; the end user is accepted only with the domain login
			// set up for it.
			LoginInfo endUser = Logins.CreateEndUserLoginInfo("Tests", "test.enduser", null, AuthenticationType.Trusted);
			endUser.DomainLoginName = @"corp\enduser";
			Database.Authenticate(endUser);
			endUser.DomainLoginName = @"CORP\Other";
			Assert.Same(SecurityErrorCode.LoginNotSetupForTrustedAuthentication, Refusal(endUser));

			// While the technicians' setting is off, a technician's trusted login is refused
			// before its domain login matters.
			LoginInfo technician = Logins.CreateTechnicianLoginInfo("Tests", "test.technician", null, @"CORP\Technician", AuthenticationType.Trusted);
			Assert.Same(SecurityErrorCode.TrustedAuthenticationForTechniciansDisabled, Refusal(technician));

			// Saved back in the finally block, so the changed setting does not reach other facts.
			ConfigurationSection original = Security.Configuration;
			ConfigurationSection trusted = Security.Configuration;
			trusted["TrustedAuthenticationForTechnicians"] = "true";

			try
			{
				Security.SaveConfiguration(trusted);
				// With the setting on, the technician's own domain login is accepted and any other
				// domain login is refused.
				Assert.Equal("test.technician", Database.Authenticate(technician).PrincipalName);
				Assert.Same(SecurityErrorCode.TechnicianNotSetupForTrustedAuthentication,
					Refusal(Logins.CreateTechnicianLoginInfo("Tests", "test.technician", null, @"CORP\Other", AuthenticationType.Trusted)));
			}
			finally
			{
				// Runs even when an assertion above fails.
				Security.SaveConfiguration(original);
			}
		}

		[Fact]
		public void SystemLoginsHaveFullRightsAndImpersonationActsAsThePerson()
		{
			SecurityCredentials component = Database.AuthenticateComponent();
			// A component login gets Execute although the operation's default is None.
			Assert.Equal(SecurableOperationPermission.Execute, UserSecurity.GetPermissions(component, Operation));
			Assert.Same(SecurityErrorCode.InvalidSystemComponentLogin,
				Refusal(Logins.CreateComponentLoginInfo("Tests", Database.Component, "wrong", AuthenticationType.TrackIt)));

			// The principal name joins the technician and component names with a hyphen, and the
			// permissions are the technician's (None), not the component's.
			SecurityCredentials impersonation = Database.Authenticate(
				Logins.CreateComponentTechnicianImpersonationLoginInfo("Tests", Database.Component, Database.ComponentPassword, "test.technician", Database.TechnicianPassword));
			Assert.Equal("test.technician-test.component", impersonation.PrincipalName);
			Assert.Equal(SecurableOperationPermission.None, UserSecurity.GetPermissions(impersonation, Operation));

			SecurityCredentials fullRights = Database.Authenticate(Logins.CreateComponentTechnicianImpersonationLoginInfoWithFullRights(
				"Tests", Database.Component, Database.ComponentPassword, "test.technician", Database.TechnicianPassword));
			// The full-rights variant of the same impersonation gets Execute.
			Assert.Equal(SecurableOperationPermission.Execute, UserSecurity.GetPermissions(fullRights, Operation));

			// The component's password is correct here, so the end user's wrong password alone
			// causes the refusal.
			Assert.Same(SecurityErrorCode.CouldNotAuthenticateCredentials, Refusal(Logins.CreateComponentEndUserImpersonationLoginInfo(
				"Tests", Database.Component, Database.ComponentPassword, "test.enduser", "wrong", AuthenticationType.TrackIt)));
			// A technician's login used in place of the component is refused as a component login.
			Assert.Same(SecurityErrorCode.InvalidSystemComponentLogin, Refusal(Logins.CreateComponentEndUserImpersonationLoginInfo(
				"Tests", "test.technician", Database.TechnicianPassword, "test.enduser", Database.EndUserPassword, AuthenticationType.TrackIt)));
		}

		[Fact]
		public void ComponentNameAndTestNameAreAuthenticated()
		{
			// Authentication by component name alone, with no password, still gives Execute.
			SecurityCredentials component = Database.Call(security => security.Authenticate(new ComponentName(Database.Component)));
			Assert.Equal(SecurableOperationPermission.Execute, UserSecurity.GetPermissions(component, Operation));
			var unknown = Assert.Throws<AuthenticationException>(() => Database.Call(security => security.Authenticate(new ComponentName("test.nothing"))));
			// The message appends the unknown name to the code's text.
			Assert.Equal("Invalid system component login test.nothing", unknown.Message);

			// Other is registered with Execute as its default, and this test name lists no
			// permission for it.
			var testName = new TestName("Authentication");
			var other = new SecurableOperation("AuthenticationTests", "Other", "Other", SecurableOperationPermission.Execute);
			UserSecurity.RegisterSecurableOperations(new[] { other });
			// Added before authenticating, so the credentials carry this permission.
			testName.OperationPermissions.Add(Operation, SecurableOperationPermission.Execute);
			SecurityCredentials test = Database.Call(security => security.Authenticate(testName));

			// The principal name is Test- followed by the test name.
			Assert.Equal("Test-Authentication", test.PrincipalName);
			Assert.True(UserSecurity.IsAuthorized(test, Operation, SecurableOperationPermission.Execute));
			// Execute comes from the operation's default.
			Assert.Equal(SecurableOperationPermission.Execute, UserSecurity.GetPermissions(test, other));
		}

		[Fact]
		public void EndedCredentialsAreRefused()
		{
			SecurityCredentials component = Database.AuthenticateComponent();
			// Once invalidated, the credentials fail the boolean check, are refused with
			// InvalidCredentials, and drop to None on the operation.
			Database.Call(security => { security.InvalidateCredentials(component); return 0; });

			Assert.False(Database.Call(security => security.IsAuthorizedSystemAccess(component)));
			var refused = Assert.Throws<AuthorizationException>(() => Database.Call(security => { security.AuthorizeSystemAccess(component); return 0; }));
			Assert.Same(SecurityErrorCode.InvalidCredentials, refused.ErrorCode);
			Assert.Equal(SecurableOperationPermission.None, UserSecurity.GetPermissions(component, Operation));

			LoginInfo endUser = Logins.CreateEndUserLoginInfo("Tests", "test.enduser", Database.EndUserPassword, AuthenticationType.TrackIt);
			// Authenticating the same end user again leaves the first credentials unauthorized
			// while the second pass. A technician's new credentials are unaffected.
			SecurityCredentials first = Database.Authenticate(endUser);
			SecurityCredentials second = Database.Authenticate(endUser);
			Assert.False(Database.Call(security => security.IsAuthorizedSystemAccess(first)));
			Database.Call(security => { security.AuthorizeSystemAccess(second); return 0; });
			Assert.True(Database.Call(security => security.IsAuthorizedSystemAccess(Database.AuthenticateTechnician())));
		}
	}
}
