using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace TrackIt.Framework.ErrorHandling
{
	/// <summary>
	/// The base of the framework's exceptions: each carries its <see cref="ErrorCode"/>, and its
	/// message is the code's default message formatted with the exception's parameters.
	/// </summary>
	[Serializable]
	public class BaseException : Exception
	{
		#region Private Data
		[NonSerialized]
		private readonly ErrorCode _errorCode;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an exception with no error code.
		/// </summary>
		public BaseException()
		{
		}

		/// <summary>
		/// Creates an exception with the error code and the parameters of its default message.
		/// </summary>
		public BaseException(ErrorCode code, params object[] parameters)
			: base(FormatMessage(code, parameters))
		{
			_errorCode = code;
		}

		/// <summary>
		/// Creates an exception that wraps another, with the error code and the parameters of its default message.
		/// </summary>
		public BaseException(Exception wrappedException, ErrorCode code, params object[] parameters)
			: base(FormatMessage(code, parameters), wrappedException)
		{
			_errorCode = code;
		}

		/// <summary>
		/// Creates an exception that wraps another, with its message.
		/// </summary>
		public BaseException(Exception wrappedException)
			: base(wrappedException.Message, wrappedException)
		{
		}

		/// <summary>
		/// Creates the exception from serialized data.
		/// </summary>
		protected BaseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		#endregion

		/// <summary>
		/// Gets the error code of the exception.
		/// </summary>
		public ErrorCode ErrorCode
		{
			get { return _errorCode; }
		}

		/// <summary>
		/// Returns the default message of the code, read from the static field that holds it,
		/// formatted with the parameters.
		/// </summary>
		private static string FormatMessage(ErrorCode code, object[] parameters)
		{
			var attribute = code.GetType()
				.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
				.Where(field => ReferenceEquals(field.GetValue(null), code))
				.Select(field => field.GetCustomAttribute<DefaultErrorMessageAttribute>())
				.FirstOrDefault(found => found != null);

			return attribute == null ? code.Code : string.Format(attribute.Message, parameters);
		}
	}
}
