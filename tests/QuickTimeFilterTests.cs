/*
 * Tests how the time-filter request is filled from the points of the selected layer in the active
 * map view, and that a failed POST reaches the caller. FilterRequest must return the selected
 * layer and add each feature to the request's locations after the origin, linking the origin to
 * them in one search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Mapping;
using Xunit;

namespace GarviNo.Tests
{
    public class QuickTimeFilterTests
    {
        [Theory]
        [InlineData("Leaving", "departure_searches", "departure_location_id", "arrival_location_ids", "departure_time")]
        [InlineData("Arriving", "arrival_searches", "arrival_location_id", "departure_location_ids", "arrival_time")]
        public void FilterRequestLinksTheSelectedPointsToTheOrigin(string label, string kind, string originKey, string othersKey, string timeKey)
        {
            var wgs84 = SpatialReferenceBuilder.CreateSpatialReference(4326);
            var mercator = SpatialReferenceBuilder.CreateSpatialReference(3857);
            // Feature 7 is stored in Web Mercator and feature 9 in WGS84; the asserts below expect
            // both as WGS84 latitude and longitude, so the projected point must come back within
            // six decimals.
            var layer = new FeatureLayer("stations", esriGeometryType.esriGeometryPoint,
                new Feature(7, GeometryEngine.Instance.Project(MapPointBuilder.CreateMapPoint(-0.1276, 51.5073, wgs84), mercator)),
                new Feature(9, MapPointBuilder.CreateMapPoint(2.35, 48.85, wgs84)));
            MapView.Active = new MapView(new Map());
            MapView.Active.SelectLayers(new[] { layer });
            QTFilterGlobals.Searches_type = label;
            QTFilterGlobals.Transportation_type = "Public Transport";
            QTFilterGlobals.Fenvivo = 1200;
            QTFilterGlobals.ArrivalTime = Json.Eleven;
            QTFilterGlobals.Time_zone = Json.UtcPlus2;
            var request = new rootclass
            {
                locations = new List<Locations> { new Locations { id = "pointObject", coords = new latLong { lat = 51.5, lng = -0.12 } } }
            };

            // FilterRequest fills the passed request in place, which is why it is serialized only
            // after this call.
            Assert.Same(layer, QuickTimeFilter_enable.FilterRequest(request));

            var body = Json.Of(request);
            // Features are expected under their ids as strings, in layer order, after the existing
            // origin.
            Assert.Equal(new[] { "pointObject", "7", "9" }, body["locations"].Select(l => (string)l["id"]));
            var first = body["locations"][1]["coords"];
            Assert.Equal(51.5073, (double)first["lat"], 6);
            Assert.Equal(-0.1276, (double)first["lng"], 6);
            Assert.Equal(new[] { "locations", kind }, body.Properties().Select(p => p.Name));
            var search = body[kind].Single();
            Assert.Equal("pointObject", (string)search[originKey]);
            Assert.Equal(new[] { "7", "9" }, search[othersKey].Values<string>());
            // The display name Public Transport must become the API value public_transport, while
            // fenvivo is sent as given, 1200 staying 1200.
            Assert.Equal("public_transport", (string)search["transportation"]["type"]);
            Assert.Equal(1200, (int)search["fenvivo"]);
            Assert.Equal(new[] { "fenvivo" }, search["properties"].Values<string>());
            Assert.Equal("2026-12-14T09:00:00Z", (string)search[timeKey]);
        }

        [Fact]
        public async Task AFailedFilterRequestReachesTheWindow()
        {
            using var server = new Listener(500, "");
            QTFilterGlobals.Url = server.Url;
            MapView.Active = new MapView(new Map());
            // A point layer with no features and a request with no locations are enough to reach
            // the POST.
            MapView.Active.SelectLayers(new[] { new FeatureLayer("stations", esriGeometryType.esriGeometryPoint) });
            var request = new rootclass { locations = new List<Locations>() };

            await Assert.ThrowsAsync<HttpRequestException>(() => new QuickTimeFilter_enable().GetFeatureClass(request));
            Assert.Equal("POST", server.Request.HttpMethod);
        }
    }
}
