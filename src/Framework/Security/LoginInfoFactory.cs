/*
 * Builds LoginInfo objects for the common login kinds by fixing the login type, authentication
 * type and session flags, so callers pass only names and passwords. One shared instance is created
 * in the static constructor and returned by GetInstance. All validation happens in the LoginInfo
 * constructors, so any method here can throw AuthenticationException, for example on an empty
 * login name.
 */
using TrackIt.Core.BOM;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Helper class to encapsulate the creation of common login info types.
  /// </summary>
  public sealed class LoginInfoFactory {

    private static LoginInfoFactory _instance;

    static LoginInfoFactory() {
      _instance = new LoginInfoFactory();
    }

    public static LoginInfoFactory GetInstance() {
      return _instance;
    }

    /// <summary>
    /// Technician logins keep any existing session (closeExistingSession is false), and this
    /// overload fixes Track-It! authentication.
    /// </summary>
    public LoginInfo CreateTechnicianLoginInfo(string applicationName, string technicianLogin, string technicianPassword) {
      return new LoginInfo(applicationName, technicianLogin, technicianPassword, LoginType.Technician, AuthenticationType.TrackIt, false);
    }

    public LoginInfo CreateTechnicianLoginInfo(string applicationName, string technicianLogin, string technicianPassword, AuthenticationType authenticationType) {
      return new LoginInfo(applicationName, technicianLogin, technicianPassword, LoginType.Technician, authenticationType, false);
    }

    public LoginInfo CreateTechnicianLoginInfo(string applicationName, string technicianLogin, string technicianPassword, string technicianDomainLogin, AuthenticationType authenticationType) {
      return new LoginInfo(applicationName, technicianLogin, technicianPassword, technicianDomainLogin, LoginType.Technician, authenticationType, false);
    }


    /// <summary>
    /// End-user logins close an existing session, unlike technician and component logins.
    /// </summary>
    public LoginInfo CreateEndUserLoginInfo(string applicationName, string endUserLogin, string endUserPassword, AuthenticationType authenticationType) {
      return new LoginInfo(applicationName, endUserLogin, endUserPassword, LoginType.EndUser, authenticationType, true);
    }

    /// <summary>
    /// LoginType.System demands AuthenticationType.TrackIt, so passing any other authentication
    /// type here makes the LoginInfo constructor throw.
    /// </summary>
    public LoginInfo CreateComponentLoginInfo(string applicationName, string componentLogin, string componentPassword, AuthenticationType authenticationType) {
      return new LoginInfo(applicationName, componentLogin, componentPassword, LoginType.System, authenticationType, false);
    }

    /// <summary>
    /// The component login becomes LoginName and the technician login becomes
    /// ImpersonationLoginName. Validation requires both names and Track-It! authentication.
    /// </summary>
    public LoginInfo CreateComponentTechnicianImpersonationLoginInfo(string applicationName, string componentLogin, string componentPassword, string technicianLogin, string technicianPassword) {
      return new LoginInfo(applicationName, componentLogin, componentPassword, technicianLogin, technicianPassword, LoginType.TechnicianImpersonation, AuthenticationType.TrackIt, true);
    }

    /// <summary>
    /// Same as the method above but passes grantFullRights as true, while every other method here
    /// leaves it false.
    /// </summary>
    public LoginInfo CreateComponentTechnicianImpersonationLoginInfoWithFullRights(string applicationName, string componentLogin, string componentPassword, string technicianLogin, string technicianPassword) {
      return new LoginInfo(applicationName, componentLogin, componentPassword, technicianLogin, technicianPassword, LoginType.TechnicianImpersonation, AuthenticationType.TrackIt, true, true);
    }

    /// <summary>
    /// Unlike technician impersonation, the end-user authentication type is passed through, and
    /// validation rejects only Unknown for it.
    /// </summary>
    public LoginInfo CreateComponentEndUserImpersonationLoginInfo(string applicationName, string componentLogin, string componentPassword, string endUserLogin, string endUserPassword, AuthenticationType endUserAuthenticationType) {
      return new LoginInfo(applicationName, componentLogin, componentPassword, endUserLogin, endUserPassword, LoginType.EndUserImpersonation, endUserAuthenticationType, true);
    }


  }
}
