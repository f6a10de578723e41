/*
 * Checks that the configured observer hears an IsAuthorized call once before and once after, each
 * time with the same three arguments.
 */
using System.Linq;
using TrackIt.Core.Credential;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// The configured observer hears every call.
	/// </summary>
	public class ObserverTests
	{
		[Fact]
		public void ConfiguredObserverHearsTheCallBeforeAndAfter()
		{
			SecurityCredentials technician = Database.AuthenticateTechnician();
			// Heard is static and shared across tests. It is cleared after authenticating so that
			// only the IsAuthorized calls remain.
			RecordingObserver.Heard.Clear();

			UserSecurity.IsAuthorized(technician, SecuritySecurableOperations.Administrator, SecurableOperationPermission.Execute);

			Assert.Equal(new[] { "PreIsAuthorized", "PostIsAuthorized" }, RecordingObserver.Heard.Select(call => call.Key));
			Assert.All(RecordingObserver.Heard, call => Assert.Equal(
				new object[] { technician, SecuritySecurableOperations.Administrator, SecurableOperationPermission.Execute }, call.Value));
		}
	}
}
