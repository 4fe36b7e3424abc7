using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace GarviNo
{
    /// <summary>
    /// The ribbon button of Quick Time.
    /// </summary>
    internal class QuickTime_Enable : Button
    {
        protected override void OnClick()
        {
            new QuickTime { Owner = FrameworkApplication.Current.MainWindow }.Show();
        }
    }

    /// <summary>
    /// The ribbon button of Settings.
    /// </summary>
    internal class Settings_Enable : Button
    {
        protected override void OnClick()
        {
            new Settings { Owner = FrameworkApplication.Current.MainWindow }.Show();
        }
    }
}
