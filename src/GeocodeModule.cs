using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Internal.Mapping.Controls.BasemapGallery;
using Newtonsoft.Json;

namespace GarviNo
{
    internal class GeocodeModule : Module
    {
        private static GeocodeModule _this = null;

        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static GeocodeModule Current
        {
            get
            {
                // Looked up once by the id "Geocode_Module" and cached. The id must match the one
                // this module is registered under.
                return _this ??= (GeocodeModule)FrameworkApplication.FindModule("Geocode_Module");
            }
        }



        #region Overrides
        /// <summary>
        /// Called by Framework when ArcGIS Pro loads the module; shows the splash screen.
        /// </summary>
        protected override bool Initialize()
        {
            new SplashScreen().Show();
            return true;
        }

        /// <summary>
        /// Called by Framework when ArcGIS Pro is closing
        /// </summary>
        /// <returns>False to prevent Pro from closing, otherwise True</returns>
        protected override bool CanUnload()
        {
            // Always allows ArcGIS Pro to close.
            return true;
        }

        #endregion Overrides

    }
}
