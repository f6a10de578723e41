/*
 * Checks how security exceptions build their messages. Each exception keeps its error code and
 * formats that code's default message with the arguments given; a wrapping exception also keeps
 * its inner exception. The second test walks every public static SecurityErrorCode field by
 * reflection, so adding a code changes the expected count.
 */
using System;
using System.Linq;
using System.Reflection;
using TrackIt.Core.Configuration;
using TrackIt.Framework.ErrorHandling;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// Every exception carries its error code and that code's default message.
	/// </summary>
	public class ErrorTests
	{
		[Fact]
		public void ExceptionSaysTheDefaultMessageOfItsCodeWithItsParameters()
		{
			var exception = new AuthenticationException(SecurityErrorCode.InvalidLoginInformation, "Login name is null or empty");
			Assert.Same(SecurityErrorCode.InvalidLoginInformation, exception.ErrorCode);
			// The message is the code's default text with the single argument filled in after it.
			Assert.Equal("Invalid login information: Login name is null or empty", exception.Message);

			var inner = new InvalidOperationException("inner");
			var wrapping = new SecurityException(inner, SecurityErrorCode.InvalidLoginTypeSpecification, LoginType.EndUser, LoginType.Technician);
			Assert.Same(inner, wrapping.InnerException);
			// Two arguments fill two slots in the default text, in the order passed: EndUser, then
			// Technician.
			Assert.Equal("Attempt to validate technician login with login type: EndUser. Expected login type: Technician", wrapping.Message);
			Assert.Equal("Component initialization error", new SecurityException(inner, ErrorCode.ComponentInitializationError).Message);
			Assert.Equal("Configuration bootstrap error: no file", new ConfigurationException(ConfigurationErrorCode.ConfigurationBoostrapError, "no file").Message);
		}

		[Fact]
		public void EverySecurityErrorCodeHasItsOwnCodeAndDefaultMessage()
		{
			var fields = typeof(SecurityErrorCode).GetFields(BindingFlags.Public | BindingFlags.Static);

			// Fourteen distinct Code values are expected. A duplicate code, or a new field,
			// changes this count.
			Assert.Equal(14, fields.Select(field => ((SecurityErrorCode)field.GetValue(null)).Code).Distinct().Count());

			foreach (FieldInfo field in fields)
			{
				var code = (SecurityErrorCode)field.GetValue(null);
				string message = field.GetCustomAttribute<DefaultErrorMessageAttribute>().Message;

				// Formatting the attribute's text by hand with "a" and "b" must give the
				// exception's own message. A message whose placeholder goes beyond {1} would throw
				// a FormatException here.
				Assert.Equal(string.Format(message, "a", "b"), new AuthorizationException(code, "a", "b").Message);
			}
		}
	}
}
