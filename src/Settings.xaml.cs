/*
 * Settings window that shows the stored credentials, custom endpoint, HTTPS choice and query
 * count, and saves the credentials and endpoint. The constructor calls LoadData before reading
 * Globals so the fields show stored values. The HTTPS box and both reset buttons change Globals at
 * once. The app id, API key and endpoint text are only written through
 * AuthenticationInformation.Save when ApplyChanges runs, so closing through cancel_settings skips
 * that save.
 */
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json;
using System;
using System.Windows;

namespace GarviNo
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings: ProWindow
    {


        public Settings()
        {
            InitializeComponent();
            AuthenticationInformation.LoadData();
            disableHttps.IsChecked = Globals.Disable_https;
            queriescount.Text = Globals.NoOfQueries.ToString();
            customizeEndpoint.Text = Globals.customize_endpoint;
            AppId.Text = Globals.App_id;
            ApiKey.Password = Globals.Api_key;
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var url = "https://docs.isochrone-api.example/arcgis/sign-up";
                // UseShellExecute hands the sign-up address to the system's default browser; a
                // failure to start it is shown in a message box.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void cancel_settings(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Switches the time-map, time-filter and routes URLs between HTTP and HTTPS in one step
        /// and records the choice in Globals.Disable_https.
        /// </summary>
        private void DisableHttps(object sender, RoutedEventArgs e)
        {
            if (disableHttps.IsChecked.Value)
            {
                Globals.Url = "http://api.isochrone-api.example/v4/time-map";
                QTFilterGlobals.Url = "http://api.isochrone-api.example/v4/time-filter";
                Globals.Route_Url = "http://api.isochrone-api.example/v4/routes";
                Globals.Disable_https = true;
               
            }
            else
            {
                Globals.Url = "https://api.isochrone-api.example/v4/time-map";
                QTFilterGlobals.Url = "https://api.isochrone-api.example/v4/time-filter";
                Globals.Route_Url = "https://api.isochrone-api.example/v4/routes";
                Globals.Disable_https = false;
            }
        }

        private void ApplyChanges(object sender, RoutedEventArgs e)
        {
            ProcessAppAndApiData();
            // Reloading after the save refreshes the Globals that other windows read, such as the
            // app id and key checked by the QuickTimeFilter constructor.
            AuthenticationInformation.LoadData();
            this.Close();
        }

        private void ProcessAppAndApiData()
        {
            var appAndApi = new AuthenticationInformation();
            appAndApi.API_Key = ApiKey.Password;
            appAndApi.AppId = AppId.Text;
            appAndApi.Customize_Endpoint = customizeEndpoint.Text;
           
            AuthenticationInformation.Save(appAndApi);
        }

        /// <summary>
        /// Zeroes the query counter in Globals and refreshes the box that shows it.
        /// </summary>
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            Globals.NoOfQueries = 0;
            queriescount.Text = Globals.NoOfQueries.ToString();
        }

        private void reset_endpoint_Click(object sender, RoutedEventArgs e)
        {
            // Puts the default endpoint in the box and in Globals at once; ApplyChanges later
            // saves whatever the box holds.
            customizeEndpoint.Text = "https://api.isochrone-api.example";
            Globals.customize_endpoint = customizeEndpoint.Text;
        }
    }
}
