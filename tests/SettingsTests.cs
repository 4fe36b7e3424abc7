/*
 * Checks that authentication settings saved to disk are read back into Globals, and that with no
 * saved file the id and key stay empty.
 */
using System;
using System.IO;
using Xunit;

namespace GarviNo.Tests
{
    /// <summary>
    /// Settings' Apply path, with the application-data folder in a temporary folder.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public SettingsTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own empty folder;
            // on Unix .NET finds the application-data folder through XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            // Clearing both first keeps values left by other tests from passing for loaded ones.
            Globals.App_id = Globals.Api_key = "";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LoadDataRestoresWhatApplySaved()
        {
            AuthenticationInformation.Save(new AuthenticationInformation
                { AppId = "app", API_Key = "key", Customize_Endpoint = "http://127.0.0.1:5000" });
            Globals.customize_endpoint = "";

            AuthenticationInformation.LoadData();

            Assert.Equal(("app", "key", "http://127.0.0.1:5000"), (Globals.App_id, Globals.Api_key, Globals.customize_endpoint));
        }

        [Fact]
        public void LoadDataWithNothingSavedLeavesIdAndKeyEmpty()
        {
            AuthenticationInformation.LoadData();

            Assert.Equal(("", ""), (Globals.App_id, Globals.Api_key));
        }
    }
}
