using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json;

namespace GarviNo
{
    /// <summary>
    /// Searches the project's own geocoder and zooms the active map view to a match.
    /// </summary>
    internal static class GeocodeUtils
    {
        /// <summary>
        /// The geocoder's matches for text, best score first (a missing score last), at most
        /// maxResults.
        /// </summary>
        public static Task<CandidateResponse> SearchFor(string text, int maxResults) => QueuedTask.Run(() =>
        {
            string reply = new QTParseRequest().ParseHttpGetRequest(Globals.GeocodingUrl + Uri.EscapeDataString(text));
            var found = JsonConvert.DeserializeObject<GGeocodingFeatureClass>(reply);
            return new CandidateResponse
            {
                OrderedResults = found.features.OrderByDescending(feature => feature.properties.Score)
                    .Take(maxResults).Select(feature => new Candidate(feature)).ToList()
            };
        });

        public static Task ZoomToLocation(Envelope extent) => QueuedTask.Run(() => MapView.Active.ZoomTo(extent));
    }

    internal class CandidateResponse
    {
        public List<Candidate> OrderedResults { get; set; }
    }

    /// <summary>
    /// One match of the geocoder, at its WGS84 point.
    /// </summary>
    internal class Candidate
    {
        private readonly MapPoint point;

        public Candidate(GFeature feature)
        {
            // GeoJSON positions are [longitude, latitude].
            point = MapPointBuilder.CreateMapPoint(feature.geometry.coordinates[0], feature.geometry.coordinates[1],
                SpatialReferenceBuilder.CreateSpatialReference(4326));
        }

        public Envelope Extent => point.Extent;

        public Task<MapPoint> ToMapPoint() => Task.FromResult(point);
    }
}
