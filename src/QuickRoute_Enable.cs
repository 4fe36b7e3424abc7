using System.Collections.Generic;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Threading.Tasks;

namespace GarviNo
{
    /// <summary>
    /// The ribbon button of Quick Route, and the route request that the window runs.
    /// </summary>
    internal class QuickRoute_Enable : Button
    {
        protected override void OnClick()
        {
            new QuickRoute { Owner = FrameworkApplication.Current.MainWindow }.Show();
        }

        /// <summary>
        /// points[0] is the start and points[1] the end, in WGS84. A null list, passed after its
        /// error was reported, loads nothing. The window awaits it, so its catch sees a failed
        /// request.
        /// </summary>
        public Task LoadResults(List<MapPoint> points)
        {
            if (points == null)
                return Task.CompletedTask;
            return QueuedTask.Run(() =>
            {
                rootclass request = RouteRequest(points);
                string reply = new QTParseRequest().ParseHttpPostRequest(Globals.Route_Url, request);
                new QTLoadResult().LoadRouteResult(reply, request, "Polyline");
            });
        }

        /// <summary>
        /// The locations "source" and "destination" and one search from the one to the other.
        /// </summary>
        internal static rootclass RouteRequest(List<MapPoint> points)
        {
            var request = new rootclass
            {
                locations = new List<Locations>
                {
                    new Locations { id = "source", coords = new latLong { lat = points[0].Y, lng = points[0].X } },
                    new Locations { id = "destination", coords = new latLong { lat = points[1].Y, lng = points[1].X } }
                }
            };
            bool arriving = QTJsonRequest.ApiWord(Globals.Route_searches_type) == "arrival_searches";
            Search search = QTJsonRequest.AddSearch(request, Globals.Route_searches_type, Globals.Route_depature_transportation_type,
                Globals.Route_depature_departure_time, Globals.Route_depature_time_zone,
                arriving ? "destination" : "source", new List<string> { arriving ? "source" : "destination" });
            search.properties = new List<string> { "fenvivo", "distance", "route" };
            return request;
        }
    }
}
