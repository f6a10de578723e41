/*
 * Checks that the component's configuration survives a save and read-back. The test keeps the
 * current section, saves a changed one and reads it back through both Security.Configuration and
 * ConfigurationManager.OtherConfiguration, then writes the original back in a finally block. The
 * configuration file is shared by every test, which is why it is put back. A second test checks
 * the type names in the deployment spec.
 */
using TrackIt.Core.Configuration;
using Xunit;

namespace TrackIt.Core.Security.Tests
{
	/// <summary>
	/// The component's configuration, saved and read back.
	/// </summary>
	public class ConfigurationTests
	{
		[Fact]
		public void SavedConfigurationIsReadBack()
		{
			// The original section is kept so the finally block can save it back. The test assumes
			// the database is named trackit and the default section is empty.
			ConfigurationSection original = Security.Configuration;
			Assert.Equal("trackit", original["Database"]);
			Assert.Empty(Security.ConfigurationDefault);

			try
			{
				ConfigurationSection changed = Security.Configuration;
				changed.Add("Extra", "one");

				Security.SaveConfiguration(changed);
				Assert.Equal("one", Security.Configuration["Extra"]);
				// The value saved through Security can also be read through ConfigurationManager.
				Assert.Equal("one", Security.ConfigurationManager.OtherConfiguration["Extra"]);

				changed["Extra"] = "two";
				Security.ConfigurationManager.SaveConfiguration(changed);
				Assert.Equal("two", Security.ConfigurationManager.OtherConfiguration["Extra"]);
				// A key that was never saved reads as null rather than throwing.
				Assert.Null(Security.ConfigurationManager.OtherConfiguration["Missing"]);

				Security.SaveRemoteConfiguration(new ConfigurationSection { { "Host", "remote" } });
				Assert.Equal("remote", Security.RemoteConfiguration["Host"]);
			}
			finally
			{
				// This runs even when an assertion fails. The remote section is reset to an empty
				// one.
				Security.SaveConfiguration(original);
				Security.SaveRemoteConfiguration(new ConfigurationSection());
			}

			// Once the original is saved back, the Extra key added above is gone.
			Assert.False(Security.Configuration.ContainsKey("Extra"));
		}

		[Fact]
		public void DeploymentSpecNamesTheImplementationAndTheObserver()
		{
			ComponentDeploymentSpec spec = Security.ConfigurationManager.DeploymentSpec;

			Assert.Equal("TrackIt.Core.Security.Security, TrackIt.Core.Security", spec.ImplementationClass);
			// The observer class is RecordingObserver's full name qualified with the test
			// assembly, which is how ObserverTests gets its recorder.
			Assert.Equal(typeof(RecordingObserver).FullName + ", TrackIt.Core.Security.Tests", spec.ObserverClass);
		}
	}
}
