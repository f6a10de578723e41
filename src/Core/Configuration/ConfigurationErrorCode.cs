using TrackIt.Framework.ErrorHandling;

namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// Specifies a type-safe error code for configuration errors.
	/// </summary>
	public sealed class ConfigurationErrorCode : ErrorCode
	{
		private ConfigurationErrorCode(string code) : base(code) { }

		/// <summary>Configuration bootstrap error = Core.Configuration.001.</summary>
		[DefaultErrorMessage("Configuration bootstrap error: {0}")]
		public static readonly ConfigurationErrorCode ConfigurationBoostrapError = new ConfigurationErrorCode("Core.Configuration.001");
	}
}
