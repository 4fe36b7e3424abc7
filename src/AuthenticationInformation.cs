using System;
using System.IO;
using Newtonsoft.Json;

namespace GarviNo
{
    /// <summary>
    /// The app id, API key and endpoint that Settings saves, kept as JSON in the user's
    /// application-data folder.
    /// </summary>
    public class AuthenticationInformation
    {
        public string AppId { get; set; }
        public string API_Key { get; set; }
        public string Customize_Endpoint { get; set; }

        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GarviNo", "authentication.json");

        public static void Save(AuthenticationInformation information)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(information));
        }

        /// <summary>
        /// Reads the saved data into Globals; where nothing has been saved, the defaults stay.
        /// </summary>
        public static void LoadData()
        {
            if (!File.Exists(FilePath))
                return;
            var information = JsonConvert.DeserializeObject<AuthenticationInformation>(File.ReadAllText(FilePath));
            Globals.App_id = information.AppId;
            Globals.Api_key = information.API_Key;
            Globals.customize_endpoint = information.Customize_Endpoint;
        }
    }
}
