using System;
using System.Linq;
using TrackIt.Core.BOM;
using TrackIt.Utility.Common;

namespace TrackIt.Core.Security {
  /// <summary>
  /// Only the protected constructor skips ValidateLoginInformation. Every public constructor
  /// rejects bad input before any field is set.
  /// </summary>
  [Serializable]
  public class LoginInfo {
    #region Fields (Private)

    private LoginType _loginType = LoginType.Unknown;
    private AuthenticationType _authenticationType = AuthenticationType.Unknown;

    /// <summary>
    /// Kept whenever a null or empty application name is supplied, because the setter ignores such
    /// values.
    /// </summary>
    private string _applicationName = "N/A";

    private string _loginName;
    private string _loginPassword;
    private string _impersonationLoginName;
    private string _impersonationLoginPassword;
    /// <summary>
    /// Starts empty rather than null. No constructor sets it.
    /// </summary>
    private string _credentialsToken = string.Empty;

    private bool _closeExistingSession;
    private bool _grantFullRights;
    
    #endregion

    #region Properties (Public)
    public string LoginName {
      get { return _loginName; }
      set { _loginName = value; }
    }

    public string DomainLoginName {
      get;
      set;
    }

    public string LoginPassword {
      get { return _loginPassword; }
      set { _loginPassword = value; }
    }

    public string ImpersonationLoginName {
      get { return _impersonationLoginName; } 
      set { _impersonationLoginName = value; }
    }

    public string ImpersonationLoginPassword {
      get { return _impersonationLoginPassword; }
      set { _impersonationLoginPassword = value; } }

    /// <summary>
    /// Returns true if the login is considered an impersonation login. Impersonation logins are types
    /// like LoginType.TechnicianImpersonation and LoginType.EndUserImpersonation.
    /// </summary>
    public bool IsImpersonationLogin {
      get {
        var result =
          _loginType == LoginType.TechnicianImpersonation ||
          _loginType == LoginType.EndUserImpersonation;

        return result;
      }
    }

    public LoginType LoginType {
      get { return _loginType; }
      set { _loginType = value; }
    }

    public AuthenticationType AuthenticationType {
      get { return _authenticationType; }
      set { _authenticationType = value; }
    }


    public bool CloseExistingSession {
      get { return _closeExistingSession; }
      set { _closeExistingSession = value; }
    }

    public bool GrantFullRights {
      get { return _grantFullRights; }
      // Only code in this assembly can change it. Of the public constructors, only the
      // nine-argument one passes anything but false.
      internal set { _grantFullRights = value; }
    }

    public string ApplicationName {
      get { return _applicationName; }
      set {
        // Null or empty input is ignored silently and the previous value stays.
        if (ValueUtility.IsNotEmptyOrNullString(value)) {
          _applicationName = value;
        }
      }
    }

    public string PrincipalName {
      get {
        // By default just return the login name. This is perfectly fine for non-impersonated
        // logins where we know the principal name (login name) and login name are the same thing.
        var principalName = LoginName;

        // In the case of a TechnicianImpersonation, we've got three related people--the real human
        // technician, the component, and the end user. The principal name should be calculated from the
        // component combined with the end user, using the incorrectly named "ImpersonationLogin" as the
        // component name. It really should be called the ComponentLogin, but it's not because that name is already
        // used for another security related item (CreateComponentTechnicianImpersonationLoginInfo).
        //
        // Example principal name with component impersonation: EventLog-EndUserName
        if (_loginType == LoginType.TechnicianImpersonation || _loginType == LoginType.EndUserImpersonation) {
          principalName = String.Format("{0}-{1}", ImpersonationLoginName, LoginName);
        }

        // In the case of a System LoginType, we have a component name and no person.  We combine the component name with the computer name
        // to form the principal name .
        //
        // Example principal name with component impersonation: TrendData-MachineName
        else if (_loginType == LoginType.System) {
          // The host name is read on every access and is not cached.
          principalName = String.Format("{0}-{1}", LoginName, SystemUtility.GetHostName());
        }

        return principalName;
      }
    }

    /// <summary>
    /// Provides a credential token that may be set at the time of login creation for later use during
    /// login creation calls.
    /// </summary>
    public string CredentialsToken {
      get { return _credentialsToken; }
      set { _credentialsToken = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves LoginType and AuthenticationType at Unknown and LoginName null. Derived classes must
    /// set them, since nothing validates this path.
    /// </summary>
    protected LoginInfo() {
    }

    public LoginInfo(string applicationName, string loginName, string loginPassword, LoginType loginType, AuthenticationType authenticationType, bool closeExistingSession) {
      ValidateLoginInformation(applicationName, loginName, loginPassword, impersonationLoginName: null, impersonationLoginPassword: null, domainLoginName: null, loginType: loginType, authenticationType: authenticationType, closeExistingSession: closeExistingSession, grantFullRights: false);

    }

    public LoginInfo(string applicationName, string loginName, string loginPassword, string domainLoginName, LoginType loginType, AuthenticationType authenticationType, bool closeExistingSession) {
      ValidateLoginInformation(applicationName, loginName, loginPassword, impersonationLoginName: null, impersonationLoginPassword: null, domainLoginName: domainLoginName, loginType: loginType, authenticationType: authenticationType, closeExistingSession: closeExistingSession, grantFullRights: false);
    }

    public LoginInfo(string applicationName, string loginName, string loginPassword, string impersonationLoginName, string impersonationLoginPassword, LoginType loginType, AuthenticationType authenticationType, bool closeExistingSession) {
      ValidateLoginInformation(applicationName, loginName, loginPassword, impersonationLoginName: impersonationLoginName, impersonationLoginPassword: impersonationLoginPassword, domainLoginName: null, loginType: loginType, authenticationType: authenticationType, closeExistingSession: closeExistingSession, grantFullRights: false);
    }

    public LoginInfo(string applicationName, string loginName, string loginPassword, string impersonationLoginName, string impersonationLoginPassword, LoginType loginType, AuthenticationType authenticationType, bool closeExistingSession, bool grantFullRights) {
      ValidateLoginInformation(applicationName, loginName, loginPassword, impersonationLoginName: impersonationLoginName, impersonationLoginPassword: impersonationLoginPassword, domainLoginName: null, loginType: loginType, authenticationType: authenticationType, closeExistingSession: closeExistingSession, grantFullRights: grantFullRights);
    }

    #endregion Constructors

    /// <summary>
    /// Checks run in order and the first failure throws AuthenticationException with
    /// InvalidLoginInformation. Passwords and domainLoginName are never checked, so they may be
    /// null or empty.
    /// </summary>
    private void ValidateLoginInformation(string applicationName, string loginName, string loginPassword, string impersonationLoginName, string impersonationLoginPassword, string domainLoginName, LoginType loginType, AuthenticationType authenticationType, bool closeExistingSession, bool grantFullRights) {
      if (ValueUtility.IsEmptyOrNullString(loginName)) {
        throw new AuthenticationException(
          SecurityErrorCode.InvalidLoginInformation,
          "Login name is null or empty"
        );
      }

      if (loginType == LoginType.Unknown) {
        throw new AuthenticationException(
          SecurityErrorCode.InvalidLoginInformation,
          "Invalid Login Type");
      }

      if (authenticationType == AuthenticationType.Unknown) {
        throw new AuthenticationException(
          SecurityErrorCode.InvalidLoginInformation,
          "Invalid Authentication Type");
      }

      //System components are always force authenticated with TRACK-IT!
      if (loginType == LoginType.System && authenticationType != AuthenticationType.TrackIt) {
        throw new AuthenticationException(
          SecurityErrorCode.InvalidLoginInformation,
          "System components require Track-It! authentication");
      }

      // Only TechnicianImpersonation is tied to TrackIt authentication. EndUserImpersonation below
      // accepts any known authentication type.
      if (loginType == LoginType.TechnicianImpersonation) {

        //if impersonating a user, that user must be a technician with Track-It! authentication
        if (authenticationType != AuthenticationType.TrackIt) {
          throw new AuthenticationException(
            SecurityErrorCode.InvalidLoginInformation,
            "Technician login requires Track-It! authentication");
        }

        //if impersonating a user, need the username of the user and the component performing the impersonation
        if (ValueUtility.IsEmptyOrNullString(loginName) || ValueUtility.IsEmptyOrNullString(impersonationLoginName)) {
          throw new AuthenticationException(
            SecurityErrorCode.InvalidLoginInformation,
            "Impersonation login requires both technician and system component login information");
        }

      }

      if (loginType == LoginType.EndUserImpersonation) {

        //if impersonating a user, need the username of the user and the component performing the impersonation
        if (ValueUtility.IsEmptyOrNullString(loginName) || ValueUtility.IsEmptyOrNullString(impersonationLoginName)) {
          throw new AuthenticationException(
            SecurityErrorCode.InvalidLoginInformation,
            "Impersonation login requires both end-user and system component login information");
        }

      }

      // Goes through the setter, so a null or empty applicationName leaves "N/A" in place.
      ApplicationName = applicationName;
      LoginName = loginName;
      LoginPassword = loginPassword;
      ImpersonationLoginName = impersonationLoginName;
      ImpersonationLoginPassword = impersonationLoginPassword;
      // DomainLoginName is set only through the seven-argument constructor. The other overloads
      // pass null.
      DomainLoginName = domainLoginName;
      LoginType = loginType;
      AuthenticationType = authenticationType;
      CloseExistingSession = closeExistingSession;
      GrantFullRights = grantFullRights;
    }
  }
}
