using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;

namespace GarviNo
{
    /// <summary>
    /// The ribbon button of Quick Time Filter, and the time-filter request that the window runs.
    /// </summary>
    internal class QuickTimeFilter_enable : Button
    {
        protected override void OnClick()
        {
            new QuickTimeFilter { Owner = FrameworkApplication.Current.MainWindow }.Show();
        }

        /// <summary>
        /// Awaited after the window's geocoding of the origin, so "pointObject" is in rootclass
        /// when the request is built; the window's catch sees a failed request.
        /// </summary>
        public Task GetFeatureClass(rootclass rootclass)
        {
            return QueuedTask.Run(() =>
            {
                FeatureLayer layer = FilterRequest(rootclass);
                string reply = new QTParseRequest().ParseHttpPostRequest(QTFilterGlobals.Url, rootclass);
                new QTLoadResult().LoadFilterResult(reply, rootclass, layer.ShapeType.ToString());
            });
        }

        /// <summary>
        /// Adds the points of the layer selected in the active map view, in WGS84 with their
        /// object ids, and one search between them and "pointObject". Returns that layer.
        /// </summary>
        internal static FeatureLayer FilterRequest(rootclass rootclass)
        {
            var layer = (FeatureLayer)MapView.Active.GetSelectedLayers().First();
            var wgs84 = SpatialReferenceBuilder.CreateSpatialReference(4326);
            var ids = new List<string>();
            using (RowCursor cursor = layer.Search())
                while (cursor.MoveNext())
                {
                    var point = (MapPoint)GeometryEngine.Instance.Project(cursor.Current.GetShape(), wgs84);
                    string id = cursor.Current.GetObjectID().ToString();
                    ids.Add(id);
                    rootclass.locations.Add(new Locations { id = id, coords = new latLong { lat = point.Y, lng = point.X } });
                }
            Search search = QTJsonRequest.AddSearch(rootclass, QTFilterGlobals.Searches_type, QTFilterGlobals.Transportation_type,
                QTFilterGlobals.ArrivalTime, QTFilterGlobals.Time_zone, "pointObject", ids);
            search.fenvivo = QTFilterGlobals.Fenvivo;
            search.properties = new List<string> { "fenvivo" };
            return layer;
        }
    }
}
