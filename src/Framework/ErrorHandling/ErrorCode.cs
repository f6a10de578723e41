namespace TrackIt.Framework.ErrorHandling
{
	/// <summary>
	/// A type-safe error code. Derived classes hold their codes in static fields, each with the
	/// <see cref="DefaultErrorMessageAttribute"/> that gives the code's default message.
	/// </summary>
	public class ErrorCode
	{
		#region Private Data
		private readonly string _code;
		#endregion

		/// <summary>
		/// Creates the error code.
		/// </summary>
		/// <param name="code">The code, such as Core.Security.001.</param>
		protected ErrorCode(string code)
		{
			_code = code;
		}

		/// <summary>Component initialization error = Framework.Component.001.</summary>
		[DefaultErrorMessage("Component initialization error")]
		public static readonly ErrorCode ComponentInitializationError = new ErrorCode("Framework.Component.001");

		/// <summary>
		/// Gets the code.
		/// </summary>
		public string Code
		{
			get { return _code; }
		}
	}
}
