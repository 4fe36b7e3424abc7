using ArcGIS.Desktop.Mapping;

namespace GarviNo
{
    /// <summary>
    /// Unique-value renderers for the result layers; called on the QueuedTask.
    /// </summary>
    internal static class UniqueValueRenderers
    {
        /// <summary>
        /// Time filter points by their "reachable" field: 1 reachable, 0 not.
        /// </summary>
        public static void FilterUniqueValueRenderer(FeatureLayer layer) => SetRenderer(layer, "reachable");

        /// <summary>
        /// Route parts by their "mode" field.
        /// </summary>
        public static void UniqueValueRenderer(FeatureLayer layer) => SetRenderer(layer, "mode");

        private static void SetRenderer(FeatureLayer layer, string field) =>
            layer.SetRenderer(layer.CreateRenderer(new UniqueValueRendererDefinition { ValueFields = new[] { field } }));
    }
}
