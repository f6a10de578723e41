/*
 * Checks LoginInfoFactory's methods and the validation in LoginInfo's constructor. The first test
 * builds one login of each kind and reads back its login type, authentication type, session flag,
 * impersonation flags and principal name. The theory passes bad combinations straight to the
 * constructor. Each one must throw an AuthenticationException whose message is the
 * InvalidLoginInformation text followed by the row's reason.
 */
using TrackIt.Utility.Common;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// LoginInfoFactory's logins, LoginInfo's validation and PrincipalName.
	/// </summary>
	public class LoginTests
	{
		[Fact]
		public void FactoryBuildsEachKindOfLogin()
		{
			LoginInfoFactory factory = LoginInfoFactory.GetInstance();

			LoginInfo technician = factory.CreateTechnicianLoginInfo("App", "jsmith", "pw");
			Assert.Equal(LoginType.Technician, technician.LoginType);
			Assert.Equal(AuthenticationType.TrackIt, technician.AuthenticationType);
			// A factory technician login does not close an existing session, while the end-user
			// login below does.
			Assert.False(technician.CloseExistingSession);
			Assert.Equal("jsmith", technician.PrincipalName);

			LoginInfo endUser = factory.CreateEndUserLoginInfo("App", "jdoe", "pw", AuthenticationType.Trusted);
			Assert.True(endUser.CloseExistingSession);
			Assert.Equal(AuthenticationType.Trusted, endUser.AuthenticationType);

			LoginInfo component = factory.CreateComponentLoginInfo("App", "EventLog", "secret", AuthenticationType.TrackIt);
			// A component's principal name is its name and the host name joined by a dash, so it
			// differs from machine to machine.
			Assert.Equal("EventLog-" + SystemUtility.GetHostName(), component.PrincipalName);

			LoginInfo impersonation = factory.CreateComponentTechnicianImpersonationLoginInfo("App", "EventLog", "secret", "jsmith", "pw");
			Assert.True(impersonation.IsImpersonationLogin);
			Assert.False(impersonation.GrantFullRights);
			// For an impersonation login the impersonated technician comes first, then the
			// component: jsmith-EventLog.
			Assert.Equal("jsmith-EventLog", impersonation.PrincipalName);
			// Only the WithFullRights variant sets GrantFullRights.
			Assert.True(factory.CreateComponentTechnicianImpersonationLoginInfoWithFullRights("App", "EventLog", "secret", "jsmith", "pw").GrantFullRights);
			Assert.Equal(LoginType.EndUserImpersonation,
				factory.CreateComponentEndUserImpersonationLoginInfo("App", "EventLog", "secret", "jdoe", "pw", AuthenticationType.Trusted).LoginType);
		}

		/// <summary>
		/// Each row breaks one rule. The rules broken are: an empty login name; an unknown login or
		/// authentication type; a System or technician-impersonation login with Trusted
		/// authentication; and an impersonation without the impersonated login name, where both
		/// null and empty count as missing.
		/// </summary>
		[Theory]
		[InlineData("", null, LoginType.Technician, AuthenticationType.TrackIt, "Login name is null or empty")]
		[InlineData("jsmith", null, LoginType.Unknown, AuthenticationType.TrackIt, "Invalid Login Type")]
		[InlineData("jsmith", null, LoginType.Technician, AuthenticationType.Unknown, "Invalid Authentication Type")]
		[InlineData("EventLog", null, LoginType.System, AuthenticationType.Trusted, "System components require Track-It! authentication")]
		[InlineData("EventLog", "jsmith", LoginType.TechnicianImpersonation, AuthenticationType.Trusted, "Technician login requires Track-It! authentication")]
		[InlineData("EventLog", null, LoginType.TechnicianImpersonation, AuthenticationType.TrackIt, "Impersonation login requires both technician and system component login information")]
		[InlineData("EventLog", "", LoginType.EndUserImpersonation, AuthenticationType.Trusted, "Impersonation login requires both end-user and system component login information")]
		public void InvalidLoginInformationIsRefused(string loginName, string impersonationLoginName, LoginType loginType, AuthenticationType authenticationType, string reason)
		{
			// Both passwords are "pw" and the session flag is false in every row, so only the
			// row's arguments decide the reason.
			var exception = Assert.Throws<AuthenticationException>(() =>
				new LoginInfo("App", loginName, "pw", impersonationLoginName, "pw", loginType, authenticationType, false));

			Assert.Same(SecurityErrorCode.InvalidLoginInformation, exception.ErrorCode);
			Assert.Equal("Invalid login information: " + reason, exception.Message);
		}
	}
}
