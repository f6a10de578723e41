/*
 * Defines an exception hierarchy for security failures. SecurityException carries an error code
 * and format parameters through BaseException. AuthenticationException and AuthorizationException
 * add no state, so catching SecurityException also catches both. LoginInfo validation throws
 * AuthenticationException with SecurityErrorCode.InvalidLoginInformation and a message passed as
 * the single parameter.
 */
using System;
using System.Runtime.Serialization;
using TrackIt.Framework.ErrorHandling;

namespace TrackIt.Core.Security {
  /// <summary>
  /// DebuggerNonUserCode marks this class's code as non-user code, so the debugger steps over it.
  /// </summary>
  [Serializable]
  [System.Diagnostics.DebuggerNonUserCode]
  public class SecurityException : BaseException
  {
    public SecurityException()
      : base()
    { }

    public SecurityException(ErrorCode code, params object[] parameters)
      : base(code, parameters)
    { }

    public SecurityException(Exception wrappedException, ErrorCode code, params object[] parameters)
      : base(wrappedException, code, parameters)
    { }

    public SecurityException(Exception wrappedException)
      : base(wrappedException)
    { }

    /// <summary>
    /// Deserialization constructor, used when the exception is rebuilt from serialized data. It
    /// passes the stored state to BaseException.
    /// </summary>
    protected SecurityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }

  [Serializable]
  public class AuthenticationException : SecurityException {
    public AuthenticationException()
      : base()
    { }

    public AuthenticationException(ErrorCode code, params object[] parameters)
      : base(code, parameters)
    { }

    public AuthenticationException(Exception wrappedException, ErrorCode code, params object[] parameters)
      : base(wrappedException, code, parameters)
    { }

    public AuthenticationException(Exception wrappedException)
      : base(wrappedException)
    { }
  }
  [Serializable]
  public class AuthorizationException : SecurityException
  {
    public AuthorizationException()
      : base()
    { }

    public AuthorizationException(ErrorCode code, params object[] parameters)
      : base(code, parameters)
    { }


    public AuthorizationException(Exception wrappedException, ErrorCode code, params object[] parameters)
      : base(wrappedException, code, parameters)
    { }


    public AuthorizationException(Exception wrappedException)
      : base(wrappedException)
    { }
  }
}
