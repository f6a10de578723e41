namespace TrackIt.Core.Security
{
	using TrackIt.Framework.ErrorHandling;

	/// <summary>
	/// Specifies a type-safe error code for security errors.
	/// </summary>
	public sealed class SecurityErrorCode : TrackIt.Framework.ErrorHandling.ErrorCode
	{
		/// <summary>
		/// The constructor is private, so the static fields below are the only codes of this type.
		/// Messages containing {0} or {1} need that many format arguments. 001, 004, 006, 009 and
		/// 012 take one; 011 takes two: the login type given and the one expected.
		/// </summary>
		private SecurityErrorCode(string code) : base(code) { }

		/// <summary>Invalid system component login = Core.Security.001.</summary>
		[DefaultErrorMessage("Invalid system component login {0}")]
		public static readonly SecurityErrorCode InvalidSystemComponentLogin = new SecurityErrorCode("Core.Security.001");

		/// <summary>Authentication of test credentials is not supported = Core.Security.002.</summary>
		[DefaultErrorMessage("Authentication of test credentials is not supported")]
		public static readonly SecurityErrorCode TestCredentialsAuthenticationNotSupported = new SecurityErrorCode("Core.Security.002");

		/// <summary>Could not authenticate security credentials = Core.Security.003.</summary>
		[DefaultErrorMessage("Could not authenticate security credentials")]
		public static readonly SecurityErrorCode CouldNotAuthenticateCredentials = new SecurityErrorCode("Core.Security.003");

		/// <summary>Invalid login information = Core.Security.004.</summary>
		[DefaultErrorMessage("Invalid login information: {0}")]
		public static readonly SecurityErrorCode InvalidLoginInformation = new SecurityErrorCode("Core.Security.004");

		/// <summary>Failed to create security profile = Core.Security.005.</summary>
		[DefaultErrorMessage("Failed to create security profile.")]
		public static readonly SecurityErrorCode FailedToCreateSecurityProfile = new SecurityErrorCode("Core.Security.005");

		/// <summary>Policy does not exist = Core.Security.006.</summary>
		[DefaultErrorMessage("Policy does not exist: {0}")]
		public static readonly SecurityErrorCode PolicyDoesNotExist = new SecurityErrorCode("Core.Security.006");

		/// <summary>Not authorized = Core.Security.007.</summary>
		[DefaultErrorMessage("Not authorized")]
		public static readonly SecurityErrorCode NotAuthorized = new SecurityErrorCode("Core.Security.007");

		/// <summary>NullSecurityRole = Core.Security.008.</summary>
		[DefaultErrorMessage("No security role provided.  Role was null.")]
		public static readonly SecurityErrorCode NullSecurityRole = new SecurityErrorCode("Core.Security.008");

		/// <summary>Invalid credentials = Core.Security.009.</summary>
		[DefaultErrorMessage("Invalid credentials: {0}")]
		public static readonly SecurityErrorCode InvalidCredentials = new SecurityErrorCode("Core.Security.009");

		/// <summary>User not set up for trusted authentication = Core.Security.010.</summary>
		[DefaultErrorMessage("User not set up for trusted authentication")]
		public static readonly SecurityErrorCode LoginNotSetupForTrustedAuthentication = new SecurityErrorCode("Core.Security.010");

		/// <summary>Invalid login type specification for technician login.  = Core.Security.011.</summary>
		[DefaultErrorMessage("Attempt to validate technician login with login type: {0}. Expected login type: {1}")]
		public static readonly SecurityErrorCode InvalidLoginTypeSpecification = new SecurityErrorCode("Core.Security.011");

		/// <summary>Password change failed = Core.Security.012.</summary>
		[DefaultErrorMessage("Failed to change database user password for user: {0}.")]
		public static readonly SecurityErrorCode PasswordChangeError = new SecurityErrorCode("Core.Security.012");

		/// <summary>Trusted authentication for technicians is disabled = Core.Security.013.</summary>
		[DefaultErrorMessage("Trusted authentication for technicians is disabled.")]
		public static readonly SecurityErrorCode TrustedAuthenticationForTechniciansDisabled = new SecurityErrorCode("Core.Security.013");

		/// <summary>Technician not set up for trusted authentication = Core.Security.014.</summary>
		[DefaultErrorMessage("Technician not set up for trusted authentication")]
		public static readonly SecurityErrorCode TechnicianNotSetupForTrustedAuthentication = new SecurityErrorCode("Core.Security.014");
	}
}
