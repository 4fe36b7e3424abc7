/*
 * Splash window that GeocodeModule.Initialize shows when the module loads; its button closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarviNo
{
    public partial class SplashScreen : ArcGIS.Desktop.Framework.Controls.ProWindow
    {
        public SplashScreen()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
