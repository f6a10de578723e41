using System;

namespace TrackIt.Framework.ErrorHandling
{
	/// <summary>
	/// The default message of the error code held by the static field that it marks; a format
	/// string for the exception's parameters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DefaultErrorMessageAttribute : Attribute
	{
		#region Private Data
		private readonly string _message;
		#endregion

		/// <summary>
		/// Creates the attribute with the default message.
		/// </summary>
		/// <param name="message">The default message, a format string.</param>
		public DefaultErrorMessageAttribute(string message)
		{
			_message = message;
		}

		/// <summary>
		/// Gets the default message.
		/// </summary>
		public string Message
		{
			get { return _message; }
		}
	}
}
