using System;
using TrackIt.Framework.ErrorHandling;

namespace TrackIt.Core.Configuration
{
	/// <summary>
	/// A component's configuration could not be used.
	/// </summary>
	[Serializable]
	public class ConfigurationException : BaseException
	{
		/// <summary>
		/// Creates the exception with the error code and the parameters of its default message.
		/// </summary>
		public ConfigurationException(ErrorCode code, params object[] parameters)
			: base(code, parameters)
		{
		}
	}
}
