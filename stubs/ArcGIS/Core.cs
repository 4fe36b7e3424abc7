// Plain stand-in for the ArcGIS Pro SDK's project and geoprocessing: the tools only complete, but
// for "JSONToFeatures_conversion", which adds its output as a layer of the active map, as the
// host does. Names no WPF type.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Mapping;

namespace ArcGIS.Desktop.Core
{
    public class Project
    {
        public static Project Current { get; } = new Project();

        public string HomeFolderPath { get; } = Path.GetTempPath().TrimEnd('/', '\\');

        public string DefaultGeodatabasePath => HomeFolderPath + "\\Default.gdb";
    }
}

namespace ArcGIS.Desktop.Core.Geoprocessing
{
    public static class Geoprocessing
    {
        public static IReadOnlyList<string> MakeValueArray(params object[] values) => values.Select(v => v?.ToString()).ToList();

        public static Task ExecuteToolAsync(string toolPath, IReadOnlyList<string> values,
            IEnumerable<KeyValuePair<string, string>> environments = null)
        {
            if (toolPath == "JSONToFeatures_conversion")
                MapView.Active.Map.Add(new FeatureLayer(values[1].Split('\\', '/').Last(), esriGeometryType.esriGeometryNull));
            return Task.CompletedTask;
        }
    }
}
