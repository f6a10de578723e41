namespace TrackIt.Core.Security
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	using TrackIt.Core.BOM.Administration;
	using TrackIt.Core.Configuration;
	using TrackIt.Core.Credential;
	using TrackIt.Core.DataAccess;
	using TrackIt.Utility.CodeGeneration;
	using TrackIt.Utility.Common.Logging;

	/// <summary>
	/// The component name here is "Security", not COMPONENT_NAME. COMPONENT_NAME is the key for
	/// configuration reads and saves.
	/// </summary>
	[ComponentName("Security")]
	[ComponentType("Component")]
	///<summary>
	/// Abstract class, encapsulates access to the security profiles and roles of the ramp solution. 
	///
	/// The implementation will wrap a specfic security workflow.
	/// </summary> 
	public abstract class Security : TrackIt.Framework.Component.IComponent, TrackIt.Framework.Component.IFrameworkComponent, IDisposable
	{
		/// <summary>
		/// Key for every configuration read and save in this class. Changing it points all of them
		/// at a different configuration section.
		/// </summary>
		private const string COMPONENT_NAME = "TrackIt.Core.Security";

		/// <summary>
		/// Created on the first read of ServiceLoggingCategory and then reused. SecurityFactory
		/// also logs under it.
		/// </summary>
		private static LoggingCategory _serviceLoggingCategory;

		/// <summary>
		/// Test/Configuration configurationSection
		/// </summary>
		private static TrackIt.Core.Configuration.ConfigurationSection _componentConfigurationDefault;

		/// <summary>
		/// Built on the first read of ConfigurationManager. SecurityFactory reads DeploymentSpec
		/// from it to choose the implementation and observer types.
		/// </summary>
		private static SecurityConfigurationManager _configurationManager;

		/// <summary>
		/// Logging category for the service.
		/// </summary>
		public static LoggingCategory ServiceLoggingCategory
		{
			[DebuggerNonUserCode()]
			get
			{
				if (_serviceLoggingCategory == null)
				{
					_serviceLoggingCategory = new LoggingCategory("Security");
				}
				return _serviceLoggingCategory;
			}
		}

		/// <summary>
		/// Returns the current configuration manager.
		/// </summary>
		public static SecurityConfigurationManager ConfigurationManager
		{
			[DebuggerNonUserCode()]
			get
			{
				if (_configurationManager == null)
				{
					_configurationManager = new SecurityConfigurationManager();
				}
				return _configurationManager;
			}
		}

		/// <summary>
		/// Gets the Component Configuration
		/// </summary>
		/// <returns>Component Configuration</returns> 
		public static TrackIt.Core.Configuration.ConfigurationSection Configuration
		{
			[DebuggerNonUserCode()]
			get
			{
				// Not cached. Each read returns whatever RampComponentConfiguration gives at that
				// moment, unlike ConfigurationDefault.
				return RampComponentConfiguration.GetComponentConfiguration(COMPONENT_NAME);
			}
		}

		/// <summary>
		/// Returns remote configuration information.
		/// </summary>
		public static TrackIt.Core.Configuration.ConfigurationSection RemoteConfiguration
		{
			[DebuggerNonUserCode()]
			get
			{
				// Also not cached; every read goes back to RampComponentConfiguration.
				return RampComponentConfiguration.GetComponentRemoteConfiguration(COMPONENT_NAME);
			}
		}

		/// <summary>
		/// Test/Configuration configurationSection
		/// </summary>
		public static TrackIt.Core.Configuration.ConfigurationSection ConfigurationDefault
		{
			[DebuggerNonUserCode()]
			get
			{
				// Cached after the first non-null result. A null result is not stored, so the
				// lookup repeats on the next read.
				if (_componentConfigurationDefault == null)
				{
					_componentConfigurationDefault = RampComponentConfiguration.GetComponentConfigurationDefault(COMPONENT_NAME);
				}
				return _componentConfigurationDefault;
			}
		}

		/// <summary>
		/// Saves the local configuration under COMPONENT_NAME. A section already cached in
		/// ConfigurationDefault is left as it was.
		/// </summary>
		public static void SaveConfiguration(TrackIt.Core.Configuration.ConfigurationSection componentConfiguration)
		{
			RampComponentConfiguration.SaveComponentConfiguration(
				COMPONENT_NAME,
				componentConfiguration);
		}

		/// <summary>
		/// Remote counterpart of SaveConfiguration, read back through RemoteConfiguration.
		/// </summary>
		public static void SaveRemoteConfiguration(TrackIt.Core.Configuration.ConfigurationSection componentConfiguration)
		{
			RampComponentConfiguration.SaveComponentRemoteConfiguration(
				COMPONENT_NAME,
				componentConfiguration);
		}

		/// <summary>
		/// Must be overridden by implementation to authenticate credentials, 
		/// creating new credentials if need be.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurityCredentials Authenticate(LoginInfo loginInformation);

		/// <summary>
		/// Must be overridden by implementation to authenticate credentials, 
		/// creating new credentials if need be.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurityCredentials Authenticate(ComponentName componentName);

		/// <summary>
		/// Must be overridden by implementation to authenticate credentials, 
		/// creating new credentials if need be.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurityCredentials Authenticate(TestName testName);

		/// <summary>
		/// Must be overridden by implementation to check credentials, 
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsValidLoginNameAndPassword(LoginInfo loginInformation);

		/// <summary>
		/// Must be overridden by implementation to check credentials, 
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void ValidateLoginInformation(LoginInfo loginInformation);

		/// <summary>
		/// Must be overridden by implementation to invalidate credentials, 
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void InvalidateCredentials(SecurityCredentials credentials);

		/// <summary>
		/// Must be overridden by implementation to authorize system access 
		/// for the specified credentials.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void AuthorizeSystemAccess(SecurityCredentials credentials);

		/// <summary>
		/// Must be overridden by implementation to return true if the specified 
		/// credentials are authorized for system access.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsAuthorizedSystemAccess(SecurityCredentials credentials);

		/// <summary>
		/// Must be overridden by implementation to check for authorization according to desired permissions.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsAuthorized(
			SecurityCredentials credentials,
			SecurableOperation operation,
			SecurableOperationPermission desiredPermission);


		/// <summary>
		/// Must be overridden by implementation to check for authorization according to desired permissions.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsAuthorized(
			SecurityCredentials credentials,
			SecurableData data,
			SecurableDataPermission desiredPermission);

		/// <summary>
		/// Must be overridden by implementation to authorize credentials according to desired permissions.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void Authorize(
			SecurityCredentials credentials,
			SecurableOperation operation,
			SecurableOperationPermission desiredPermission);

		/// <summary>
		/// Must be overridden by implementation to authorize credentials according to desired permissions.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void Authorize(
			SecurityCredentials credentials,
			SecurableData data,
			SecurableDataPermission desiredPermission);

		/// <summary>
		/// Must be overridden by implementation to return permissions for the specified operation.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurableOperationPermission GetPermissions(
			SecurityCredentials credentials,
			SecurableOperation operation);

		/// <summary>
		/// Must be overridden by implementation to return permissions for the specified data.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurableDataPermission GetPermissions(
			SecurityCredentials credentials,
			SecurableData data);

		/// <summary>
		/// Must be overridden by implementation to return permissions for the specified operations.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurableOperationPermissionDictionary GetPermissions(
			SecurityCredentials credentials,
			IEnumerable<SecurableOperation> operations);

		/// <summary>
		/// Must be overridden by implementation to return permissions for the specified data.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurableDataPermissionDictionary GetPermissions(
			SecurityCredentials credentials,
			IEnumerable<SecurableData> data);

		/// <summary>
		/// Must be overridden by implementation to register the specified operations.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void RegisterSecurableOperations(
			IEnumerable<SecurableOperation> operations);

		/// <summary>
		/// Must be overridden by implementation to return registered operations.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurableOperationCollection GetRegisteredSecurableOperations();

		/// <summary>
		/// Must be overridden by implementation to add the specified role.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void AddRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Must be overridden by implementation to get the role for the specified Policy.  
		/// </summary>
		[ComponentMethodType("visible")]
		public abstract SecurityRole GetRoleForPolicy(Policy policy);

		/// <summary>
		/// Must be overridden by implementation to delete the specified role.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void DeleteRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Must be overridden by implementation to get the specified role.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurityRole GetRole(DBSession dbSession, SecurityCredentials credentials, int roleId);

		/// <summary>
		/// Must be overridden by implementation to update the specified role.  
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void UpdateRole(DBSession dbSession, SecurityCredentials credentials, SecurityRole role);

		/// <summary>
		/// Must be overridden by implementation to return true if the specified 
		/// security credentials are for an administrator.
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsAdministrator(SecurityCredentials credentials);

		/// <summary>
		/// Must be overridden by implementation to return true if the specified login 
		/// is for an administrator.
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract bool IsAdministrator(LoginInfo loginInformation);

		/// <summary>
		/// Must be overridden by implementation to get roles for the specified 
		/// security credentials.
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract SecurityRoleDictionary GetRolesForCredentials(SecurityCredentials credentials);

		/// <summary>
		/// Must be overridden by implementation to change the database password 
		/// for the specified connection.
		/// </summary> 
		[ComponentMethodType("visible")]
		public abstract void ChangeDatabasePassword(SecurityCredentials credentials, ConnectionInformation connectionInfo, string newPassword);

		/// <summary>
		/// Gets or sets Observer.
		/// </summary>
		public abstract AbstractSecurityObserver Observer { get; set; }

		/// <summary>
		/// Gets or sets Host.
		/// </summary>
		public abstract string Host { get; set; }

		/// <summary>
		/// Gets or sets Port.
		/// </summary>
		public abstract int Port { get; set; }

		/// <summary>
		/// Called when the component is disposed.
		/// </summary>
		/// <exception cref="ComponentReleaseException">ComponentReleaseException</exception>
		public abstract void OnDispose();

		/// <summary>
		/// Called to initialize the component. 
		/// </summary>
		/// <param name="initData">parameters needed to initailize the component.</param>
		/// <exception cref="ComponentInitializationException">ComponentInitializationException</exception>
		public abstract void OnInit(object initData);

		/// <summary>
		/// Called to re-initialize the component.
		/// </summary>
		/// <param name="initData">parameters needed to re-initailize the component.</param>
		/// <exception cref="ComponentReInitializationException">ComponentReInitializationException</exception>
		public abstract void OnReinit(object initData);

		/// <summary>
		/// Called to register the component. 
		/// </summary>
		/// <exception cref="ComponentRegistrationException">ComponentRegistrationException</exception>
		public abstract void OnRegister();

		/// <summary>
		/// Called to release the component.
		/// </summary>
		/// <exception cref="ComponentReleaseException">ComponentReleaseException</exception>
		public abstract void OnRelease();

		/// <summary>
		/// Must be overridden by implementation that returns information about the 
		/// current instance.
		/// </summary>
		public abstract TrackIt.Framework.Component.InstanceInformation GetInstanceInformation();

		/// <summary>
		/// Disposes of resources allocated by component.
		/// </summary>
		public abstract void Dispose();
	}
}
