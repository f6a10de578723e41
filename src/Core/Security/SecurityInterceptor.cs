/*
 * Forwards each Security call to an ISecuritySecureDelegator, bracketing it with the observer's
 * matching Pre and Post hooks when an observer is set. The lifecycle sets the order: OnInit stores
 * the credentials and creates a default SecuritySecureDelegator unless one was assigned, OnReinit
 * and OnRegister pass through to it, and OnRelease and Dispose hand off to it while catching and
 * logging failures. Dispose, also reached through OnDispose, clears the delegator, credentials and
 * observer, so forwarding calls need a fresh OnInit afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TrackIt.Core.Credential;
using TrackIt.Core.BOM;
using TrackIt.Core.BOM.Administration;
using TrackIt.Core.DataAccess;
using TrackIt.Core.Localization;
using TrackIt.Core.Security;
using TrackIt.Framework.ErrorHandling;
using TrackIt.Framework.Component;
using TrackIt.Utility.Common.Logging;

namespace TrackIt.Core.Security
{
	/// <summary>
	/// SecurityInterceptor is a security diversion
	/// It is a delegate that allows for the ability to delegate to various versions of Security.
	/// </summary>
	[DebuggerNonUserCode]
	public class SecurityInterceptor : Security
	{
	    /// <summary>
	    /// Credentials passed to OnInit, held until Dispose clears them.
	    /// </summary>
	    private TrackIt.Core.Credential.SecurityCredentials _credentials;
        /// <summary>
        /// Target of every forwarded call; it is null before OnInit and after Dispose, and a
        /// forwarding method used then throws NullReferenceException.
        /// </summary>
        private ISecuritySecureDelegator _secureDelegator;
		/// <summary>
		/// Optional hook for Pre/Post notifications; when null, the ?. calls skip both hooks and
		/// only the delegator runs.
		/// </summary>
		private AbstractSecurityObserver _observer;

        /// <summary>
        /// The delegator being used to route the securities call
        /// </summary>
        public ISecuritySecureDelegator SecureDelegator
        {
            get { return _secureDelegator; }
            // Assigning a delegator before OnInit makes OnInit keep it instead of creating the
            // default SecuritySecureDelegator.
            set { _secureDelegator = value; }
        }

		/// <summary>
		/// Host and Port return fixed values and their setters discard what is assigned, so reading
		/// after setting still gives "N/A" and -1.
		/// </summary>
		public override string Host
		{
			get { return "N/A"; }
			set { }
		}

		public override int Port
		{
			get { return -1; }
			set { }
		}
		
		/// <summary>
		/// Every forwarding method follows one pattern: Pre hook, delegator call, Post hook, then
		/// the captured result. If the delegator throws, the Post hook is skipped and the exception
		/// reaches the caller unchanged.
		/// </summary>
		public override TrackIt.Core.Credential.SecurityCredentials Authenticate(LoginInfo loginInformation)
		{
		    // Login information reaches the observer before authentication, so an observer also
		    // sees attempts that later fail.
		    _observer?.PreAuthenticate(loginInformation);
		    TrackIt.Core.Credential.SecurityCredentials securityCredentials = SecureDelegator.Authenticate(loginInformation);
		    // The Post hook gets the same arguments as the Pre hook, not the returned credentials.
		    _observer?.PostAuthenticate(loginInformation);

			return securityCredentials;
		}

		public override TrackIt.Core.Credential.SecurityCredentials Authenticate(ComponentName componentName)
		    {
		        _observer?.PreAuthenticate(componentName);
		        TrackIt.Core.Credential.SecurityCredentials securityCredentials = SecureDelegator.Authenticate(componentName);
		        _observer?.PostAuthenticate(componentName);

			return securityCredentials;
		}

		public override TrackIt.Core.Credential.SecurityCredentials Authenticate(TestName testName)
		    {
		        _observer?.PreAuthenticate(testName);
		        TrackIt.Core.Credential.SecurityCredentials securityCredentials = SecureDelegator.Authenticate(testName);
		        _observer?.PostAuthenticate(testName);

			return securityCredentials;
		}

		public override bool IsValidLoginNameAndPassword(LoginInfo loginInformation)
		    {
		        _observer?.PreIsValidLoginNameAndPassword(loginInformation);
		        bool val = SecureDelegator.IsValidLoginNameAndPassword(loginInformation);
		        _observer?.PostIsValidLoginNameAndPassword(loginInformation);

			return val;
		}

		public override void ValidateLoginInformation(LoginInfo loginInformation)
		{
		    _observer?.PreValidateLoginInformation(loginInformation);
		    // PostValidateLoginInformation runs only if the delegator call returns normally.
		    SecureDelegator.ValidateLoginInformation(loginInformation);
		    _observer?.PostValidateLoginInformation(loginInformation);
			}

		public override void InvalidateCredentials(TrackIt.Core.Credential.SecurityCredentials credentials)
		{
		    _observer?.PreInvalidateCredentials(credentials);
		    SecureDelegator.InvalidateCredentials(credentials);
		    _observer?.PostInvalidateCredentials(credentials);
			}

		public override void AuthorizeSystemAccess(TrackIt.Core.Credential.SecurityCredentials credentials)
		{
		    _observer?.PreAuthorizeSystemAccess(credentials);
		    SecureDelegator.AuthorizeSystemAccess(credentials);
		    _observer?.PostAuthorizeSystemAccess(credentials);
			}

		public override bool IsAuthorizedSystemAccess(TrackIt.Core.Credential.SecurityCredentials credentials)
		    {
		        _observer?.PreIsAuthorizedSystemAccess(credentials);
		        bool val = SecureDelegator.IsAuthorizedSystemAccess(credentials);
		        _observer?.PostIsAuthorizedSystemAccess(credentials);

			return val;
		}

		public override bool IsAuthorized(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableOperation operation,
			SecurableOperationPermission desiredPermission)
		    {
		        _observer?.PreIsAuthorized(credentials, operation, desiredPermission);
		        bool val = SecureDelegator.IsAuthorized(credentials, operation, desiredPermission);
		        _observer?.PostIsAuthorized(credentials, operation, desiredPermission);

			return val;
		}

		public override bool IsAuthorized(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
		    {
		        // Data checks take SecurableDataPermission flags, so a request such as View |
		        // Modify (value 3) is forwarded as one combined value; how combined flags are
		        // judged is left to the delegator.
		        _observer?.PreIsAuthorized(credentials, data, desiredPermission);
		        bool val = SecureDelegator.IsAuthorized(credentials, data, desiredPermission);
		        _observer?.PostIsAuthorized(credentials, data, desiredPermission);

			return val;
		}

		public override void Authorize(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableOperation operation,
			SecurableOperationPermission desiredPermission)
		{
		    _observer?.PreAuthorize(credentials, operation, desiredPermission);
		    // Per the interface, an unauthorized request throws UnauthorizedException from the
		    // delegator, so PostAuthorize fires only for granted requests.
		    SecureDelegator.Authorize(credentials, operation, desiredPermission);
		    _observer?.PostAuthorize(credentials, operation, desiredPermission);
			}

		public override void Authorize(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableData data, SecurableDataPermission desiredPermission)
		{
		    _observer?.PreAuthorize(credentials, data, desiredPermission);
		    SecureDelegator.Authorize(credentials, data, desiredPermission);
		    _observer?.PostAuthorize(credentials, data, desiredPermission);
			}

		public override SecurableOperationPermission GetPermissions(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableOperation operation)
		    {
		        _observer?.PreGetPermissions(credentials, operation);
		        SecurableOperationPermission opPermission = SecureDelegator.GetPermissions(credentials, operation);
		        _observer?.PostGetPermissions(credentials, operation);

			return opPermission;
		}

		public override SecurableDataPermission GetPermissions(TrackIt.Core.Credential.SecurityCredentials credentials, SecurableData data)
		    {
		        _observer?.PreGetPermissions(credentials, data);
		        SecurableDataPermission dataPermission = SecureDelegator.GetPermissions(credentials, data);
		        _observer?.PostGetPermissions(credentials, data);

			return dataPermission;
		}

		public override SecurableOperationPermissionDictionary GetPermissions(TrackIt.Core.Credential.SecurityCredentials credentials,
			IEnumerable<SecurableOperation> operations)
		{
		    _observer?.PreGetPermissions(credentials, operations);
		    SecurableOperationPermissionDictionary opPermissions = SecureDelegator.GetPermissions(credentials, operations);
		    _observer?.PostGetPermissions(credentials, operations);

			return opPermissions;
		}

		public override SecurableDataPermissionDictionary GetPermissions(TrackIt.Core.Credential.SecurityCredentials credentials,
			IEnumerable<SecurableData> data)
		{
		    _observer?.PreGetPermissions(credentials, data);
		    SecurableDataPermissionDictionary dataPermissions = SecureDelegator.GetPermissions(credentials, data);
		    _observer?.PostGetPermissions(credentials, data);

			return dataPermissions;
		}

		public override void RegisterSecurableOperations(IEnumerable<SecurableOperation> operations)
		{
		    _observer?.PreRegisterSecurableOperations(operations);
		    // Registration goes through the delegator only; the interceptor keeps no list of
		    // operations.
		    SecureDelegator.RegisterSecurableOperations(operations);
		    _observer?.PostRegisterSecurableOperations(operations);
			}

		public override SecurableOperationCollection GetRegisteredSecurableOperations()
		    {
		        _observer?.PreGetRegisteredSecurableOperations();
		        SecurableOperationCollection secOp = SecureDelegator.GetRegisteredSecurableOperations();
		        _observer?.PostGetRegisteredSecurableOperations();

			return secOp;
		}

		/// <summary>
		/// Add a security role
		/// </summary>
		/// <param name="credentials"></param>
		/// <param name="role"></param>
		public override void AddRole(DBSession dbSession, TrackIt.Core.Credential.SecurityCredentials credentials, SecurityRole role)
		{
		    // dbSession is passed unchanged to the hooks and the delegator; the interceptor
		    // neither opens nor disposes it.
		    _observer?.PreAddRole(dbSession, credentials, role);
		    SecureDelegator.AddRole(dbSession, credentials, role);
		    _observer?.PostAddRole(dbSession, credentials, role);
			}


		/// <summary>
		/// Returns the built-in role associated with the specified poicy
		/// </summary>
		/// <param name="policy"></param>
		/// <returns></returns>
		public override SecurityRole GetRoleForPolicy(Policy policy)
		    {
		        _observer?.PreGetRoleForPolicy(policy);
		        SecurityRole role = SecureDelegator.GetRoleForPolicy(policy);
		        _observer?.PostGetRoleForPolicy(policy);

			return role;
		}

		public override void DeleteRole(DBSession dbSession, TrackIt.Core.Credential.SecurityCredentials credentials, SecurityRole role)
		{
		    _observer?.PreDeleteRole(dbSession, credentials, role);
		    SecureDelegator.DeleteRole(dbSession, credentials, role);
		    _observer?.PostDeleteRole(dbSession, credentials, role);
			}

		public override SecurityRole GetRole(DBSession dbSession, TrackIt.Core.Credential.SecurityCredentials credentials, int roleId)
		    {
		        _observer?.PreGetRole(dbSession, credentials, roleId);
		        SecurityRole secRole = SecureDelegator.GetRole(dbSession, credentials, roleId);
		        _observer?.PostGetRole(dbSession, credentials, roleId);

			return secRole;
		}

		public override void UpdateRole(DBSession dbSession, TrackIt.Core.Credential.SecurityCredentials credentials, SecurityRole role)
		{
		    _observer?.PreUpdateRole(dbSession,credentials, role);
		    SecureDelegator.UpdateRole(dbSession,credentials, role);
		    _observer?.PostUpdateRole(dbSession,credentials, role);
			}

		public override bool IsAdministrator(TrackIt.Core.Credential.SecurityCredentials credentials)
		    {
		        _observer?.PreIsAdministrator(credentials);
		        bool val = SecureDelegator.IsAdministrator(credentials);
		        _observer?.PostIsAdministrator(credentials);

			return val;
		}

		public override bool IsAdministrator(LoginInfo loginInformation)
		    {
		        _observer?.PreIsAdministrator(loginInformation);
		        bool val = SecureDelegator.IsAdministrator(loginInformation);
		        _observer?.PostIsAdministrator(loginInformation);
			return val;
		}

		public override SecurityRoleDictionary GetRolesForCredentials(TrackIt.Core.Credential.SecurityCredentials credentials)
		    {
		        _observer?.PreGetRolesForCredentials(credentials);
		        SecurityRoleDictionary roleDictionary = SecureDelegator.GetRolesForCredentials(credentials);
		        _observer?.PostGetRolesForCredentials(credentials);

			return roleDictionary;
		}

        /// <summary>
        /// Change the password for a data connection
        /// </summary>
		/// <param name="credentials"></param>
		/// <param name="connectionInfo"></param>
		/// <param name="newPassword"></param>
		public override void ChangeDatabasePassword(TrackIt.Core.Credential.SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword)
		{
		    // newPassword is passed to both observer hooks as well as to the delegator.
		    _observer?.PreChangeDatabasePassword(credentials, connectionInfo, newPassword);
		    SecureDelegator.ChangeDatabasePassword(credentials, connectionInfo, newPassword);
		    _observer?.PostChangeDatabasePassword(credentials, connectionInfo, newPassword);
			}

		public override void OnInit(object initData)
		{
		    // initData must be SecurityCredentials or null; any other type throws
		    // InvalidCastException before a delegator exists.
		    _credentials = (TrackIt.Core.Credential.SecurityCredentials)initData;
		    // Keeps a delegator assigned through SecureDelegator and only creates the default when
		    // none was set.
		    SecureDelegator = SecureDelegator ?? new SecuritySecureDelegator();
		    // The same initData object is forwarded to the delegator.
		    SecureDelegator.OnInit(initData);
			}

		public override void OnReinit(object initData)
		{
			// Reinit before OnInit, or after Dispose, does nothing because no delegator exists
			// then.
			if (SecureDelegator != null)
			{
			    SecureDelegator.OnReinit(initData);
				}
			}

		public override void OnDispose()
		{
		    // Going through Dispose makes sure the delegator gets OnDispose and all fields are
		    // cleared.
		    Dispose();
			}

		public override void OnRegister()
		{
		    // need check in case the Secure delegator is getting populated
            if (SecureDelegator != null)
			{
			    // Registration before OnInit is skipped silently.
			    SecureDelegator.OnRegister();
				}
			}

		/// <summary>
		/// Static flags shared by every SecurityInterceptor: a warning is logged only for the first
		/// failure in a run of failures, and a success re-arms it. Example: release fails, fails,
		/// succeeds, fails logs two warnings, for the first and fourth calls.
		/// </summary>
		private static bool _logOnReleaseError = true;
		private static bool _logOnDisposeError = true;

		public override void OnRelease()
		{
			try
			{
	            // Any exception from this call, including one raised when no delegator is set, is
	            // caught below and never rethrown.
	            SecureDelegator.OnRelease();
				_logOnReleaseError = true;
				}
			catch (Exception ex)
			{
				//Log the error
				if (_logOnReleaseError)
				{
					// Only ex.Message is logged, not the stack trace or inner exceptions.
					Log.Warn(Security.ServiceLoggingCategory, "Problems releasing Secure Delegator. Details: " + ex.Message);
					_logOnReleaseError = false;
					}
				}
			}

		public override void Dispose()
		{
			// Calls the delegator's OnDispose, not its Dispose.
			try
			{
			    // need check in case the Secure delegator is getting disposed
                if (SecureDelegator != null)
				    {
				        SecureDelegator.OnDispose();
					// Only a successful dispose re-arms the warning; a Dispose with no delegator
					// leaves the flag unchanged.
					_logOnDisposeError = true;
					}
				}
			catch (Exception ex)
			{
				if (_logOnDisposeError)
				{
					Log.Warn(Security.ServiceLoggingCategory, "Problems disposing Secure Delegator. Details: " + ex.Message);
					_logOnDisposeError = false;
					}
				}
			finally
			{
				// The finally block clears all three fields even when the delegator threw, so a
				// second Dispose finds no delegator and does nothing more.
				SecureDelegator = null;
				_credentials = null;
			    _observer = null;
				}
			}

		public override InstanceInformation GetInstanceInformation()
		    {
		        // No observer hooks run for this call.
		        return SecureDelegator.GetInstanceInformation();
			}

		/// <summary>
		/// Each method reads _observer separately for its Pre and Post hooks, so replacing the
		/// observer between them gives a Post without a matching Pre.
		/// </summary>
		public override AbstractSecurityObserver Observer
		{
			get { return _observer; }
			set { _observer = value; }
		}
	}
}
