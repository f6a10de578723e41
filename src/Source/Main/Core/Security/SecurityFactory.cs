namespace TrackIt.Core.Security
{
	using System;
	using System.Diagnostics;

	using TrackIt.Core.Configuration;
	using TrackIt.Framework.Component;
	using TrackIt.Framework.ErrorHandling;
	using TrackIt.Utility.Common;
	using TrackIt.Utility.Common.Logging;

	/// <summary>
	/// Static factory to create instances of security.
	/// </summary>
	[DebuggerNonUserCode()]
	public static class SecurityFactory
	{
		#region Private Data
		/// <summary>
		/// Guards the one-time loading of the implementation and observer types from configuration.
		/// </summary>
		private static object FactoryInitializationLock = new object();

		/// <summary>
		/// Flag to indicate whether the static instance of the factory has been 
		/// initialized with data from configuration.
		/// </summary>
		private static bool _isInitialized = false;

		/// <summary>
		/// The name of the wrapper type to create instances of.
		/// </summary>
		private static string _wrapperImplementationClass;

		/// <summary>
		/// The type of wrapper implementation to create instances of.
		/// </summary>
		private static System.Type _wrapperImplementationClassType;

		/// <summary>
		/// Shared by every Security instance this factory creates. It is built on first use and
		/// never replaced.
		/// </summary>
		private static AbstractSecurityObserver _observer;

		/// <summary>
		/// Class name of observer.
		/// </summary>
		private static string _observerClass;

		/// <summary>
		/// Class type of observer.
		/// </summary>
		private static System.Type _observerClassType;

		private static AbstractSecurityObserver Observer
		{
			get
			{
				return _observer;
			}
			set
			{
				_observer = value;
			}
		}
		#endregion

		/// <summary>
		/// An empty implementation class stops initialization. An empty observer class means
		/// instances get no observer.
		/// </summary>
		private static void InitializeDeploymentInformation()
		{
			_wrapperImplementationClass = Security.ConfigurationManager.DeploymentSpec.ImplementationClass;
			_observerClass = Security.ConfigurationManager.DeploymentSpec.ObserverClass;
		}

		/// <summary>
		/// Gets instance information for the configured instance of the component.
		/// </summary>
		/// <returns>Instance information.</returns>
		public static TrackIt.Framework.Component.InstanceInformation GetInstanceInformation()
		{
			return GetInstance().GetInstanceInformation();
		}

		/// <overloads>Returns an instance of the security component type specified in configuration.</overloads>
		/// <summary>
		/// Returns an instance of the security component type specified in configuration. 
		/// The instance should be initialized before use.
		/// </summary>
		/// <returns>An instance of a derived class of security.</returns>
		/// <exception cref="ConfigurationException"></exception>
		public static Security GetInstance()
		{
			return GetInstance(ComponentInstanceType.Latest, null, 0);
		}

		/// <summary>
		/// Method overload, returns an instance of the security component type specified in configuration. 
		/// The instance is initialized with the specified host and port.
		/// </summary>
		/// <param name="host">Component hostname.</param>
		/// <param name="port">Component port.</param>
		/// <returns>An instance of a derived class of security.</returns>
		/// <exception cref="ConfigurationException"></exception>
		public static Security GetInstance(string host, int port)
		{
			return GetInstance(ComponentInstanceType.Latest, host, port);
		}

		/// <summary>
		/// Returns an instance of the security component.
		/// </summary>
		/// <param name="requestedInstanceType">The desired <see cref="ComponentInstanceType"/>.</param>
		/// <param name="host">Component host name.</param>
		/// <param name="port">Component port.</param>
		/// <returns>An instance of a derived class of security.</returns>
		/// <exception cref="ConfigurationException"></exception>
		private static Security GetInstance(ComponentInstanceType requestedInstanceType, string host, int port)
		{
			try
			{
				// The flag is checked again inside the lock so only one caller loads the types. If
				// loading throws, the flag stays false and the next call tries again.
				if (_isInitialized == false)
				{
					lock (FactoryInitializationLock)
					{
						if (_isInitialized == false)
						{
							InitializeDeploymentInformation();

							if (ValueUtility.IsEmptyOrNullString(_wrapperImplementationClass))
							{
								throw new ConfigurationException(ConfigurationErrorCode.ConfigurationBoostrapError,
									"Implementation class not specified in configuration.");
							}

							// The loaded type's name suffix is the name of ComponentInstanceType's
							// default value.
							string instanceTypeName = default(ComponentInstanceType).ToString();

							TrackIt.Utility.Common.Stopwatch stopwatch = Log.TraceIn(Security.ServiceLoggingCategory);

							// Only the namespace and assembly of the configured class are used.
							// "My.Impl.Wrapper, My.Impl" becomes "My.Impl.Security" + suffix + ",
							// My.Impl", keeping the space before the assembly. Text after a second
							// comma is dropped. With no comma, or no dot in the class part, this
							// throws and the exception is wrapped below.
							string[] classNameParts = _wrapperImplementationClass.Split(new char[] { ',' });
							string wrapperImplementationClassInstanceType = string.Concat(
								classNameParts[0].Substring(0, classNameParts[0].LastIndexOf(".")),
								".Security",
								instanceTypeName,
								",",
								classNameParts[1]);

							// Type.GetType returns null rather than throwing when the type is not
							// found, hence the check.
							_wrapperImplementationClassType = Type.GetType(wrapperImplementationClassInstanceType);

							if (_wrapperImplementationClassType == null)
							{
								throw new ConfigurationException(
									ConfigurationErrorCode.ConfigurationBoostrapError,
									"Cannot load type: " + wrapperImplementationClassInstanceType);
							}

							if (ValueUtility.IsNotEmptyOrNullString(_observerClass))
							{
								_observerClassType = Type.GetType(_observerClass);

								if (_observerClassType == null)
								{
									throw new ConfigurationException(
										ConfigurationErrorCode.ConfigurationBoostrapError,
										"Cannot load type: " + _observerClass);
								}
							}

							Log.TraceOut(Security.ServiceLoggingCategory, stopwatch);

							// Set last, so a failure above leaves the factory uninitialized.
							_isInitialized = true;
						}
					}
				}

				Security wrapper = null;

				if (_wrapperImplementationClassType != null)
				{
					// A new instance on every call; the caller owns it and must dispose it.
					wrapper = (Security)Activator.CreateInstance(_wrapperImplementationClassType);

					// Host and port are applied only when given. GetInstance() passes null and 0,
					// which keeps the implementation's own values.
					if (ValueUtility.IsNotEmptyOrNullString(host))
					{
						wrapper.Host = host;
					}

					if (port > 0)
					{
						wrapper.Port = port;
					}

					// OnInit runs after Host and Port are set and before the observer is attached.
					wrapper.OnInit(null);

					if (_observerClassType != null)
					{
						if (Observer == null)
						{
							Observer = (AbstractSecurityObserver)Activator.CreateInstance(_observerClassType);
						}
						wrapper.Observer = Observer;
					}
				}

				return wrapper;
			}
			catch (BaseException)
			{
				// BaseException types pass through unchanged. Any other exception is logged and
				// rethrown as a SecurityException with ComponentInitializationError.
				throw;
			}
			catch (Exception ex)
			{
				Log.Error(Security.ServiceLoggingCategory, ex);
				throw new SecurityException(ex, TrackIt.Framework.ErrorHandling.ErrorCode.ComponentInitializationError);
			}
		}
	}
}
