/*
 * Tests the route request built from two map points and the error path of loading results. For
 * both search kinds the first point must be the source and the second the destination, the stored
 * local time must come out in UTC, and a failed POST must reach the caller as an
 * HttpRequestException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using Xunit;

namespace GarviNo.Tests
{
    public class QuickRouteTests
    {
        /// <summary>
        /// Each row gives a search-type label and the JSON names it must produce: Leaving makes a
        /// departure search from source to a one-item arrival list, Arriving an arrival search at
        /// destination from a one-item departure list.
        /// </summary>
        [Theory]
        [InlineData("Leaving", "departure_searches", "departure_location_id", "source", "arrival_location_ids", "destination", "departure_time")]
        [InlineData("Arriving", "arrival_searches", "arrival_location_id", "destination", "departure_location_ids", "source", "arrival_time")]
        public void RouteRequestGoesFromSourceToDestination(string label, string kind, string oneKey, string one,
            string listKey, string listed, string timeKey)
        {
            var wgs84 = SpatialReferenceBuilder.CreateSpatialReference(4326);
            Globals.Route_searches_type = label;
            Globals.Route_depature_transportation_type = "cycling";
            Globals.Route_depature_departure_time = Json.Eleven;
            Globals.Route_depature_time_zone = Json.UtcPlus2;

            var body = Json.Of(QuickRoute_Enable.RouteRequest(new List<MapPoint>
                { MapPointBuilder.CreateMapPoint(-0.1276, 51.5073, wgs84), MapPointBuilder.CreateMapPoint(2.35, 48.85, wgs84) }));

            // MapPoint takes x as longitude and y as latitude, while the request stores lat then
            // lng, so (-0.1276, 51.5073) must become lat 51.5073, lng -0.1276.
            Assert.Equal(new[] { ("source", 51.5073, -0.1276), ("destination", 48.85, 2.35) },
                body["locations"].Select(l => ((string)l["id"], (double)l["coords"]["lat"], (double)l["coords"]["lng"])));
            Assert.Equal(new[] { "locations", kind }, body.Properties().Select(p => p.Name));
            var search = body[kind].Single();
            Assert.Equal(one, (string)search[oneKey]);
            Assert.Equal(new[] { listed }, search[listKey].Values<string>());
            Assert.Equal("cycling", (string)search["transportation"]["type"]);
            Assert.Equal(new[] { "fenvivo", "distance", "route" }, search["properties"].Values<string>());
            // 11:00 in the UTC+2 zone is expected as 09:00 with a Z suffix.
            Assert.Equal("2026-12-14T09:00:00Z", (string)search[timeKey]);
        }

        [Fact]
        public async Task AFailedRouteRequestReachesTheWindow()
        {
            using var server = new Listener(500, "");
            Globals.Route_Url = server.Url;
            Globals.Route_searches_type = "Leaving";

            await Assert.ThrowsAsync<HttpRequestException>(() => new QuickRoute_Enable().LoadResults(new List<MapPoint>
                { MapPointBuilder.CreateMapPoint(0, 0, null), MapPointBuilder.CreateMapPoint(1, 1, null) }));
            Assert.Equal("POST", server.Request.HttpMethod);
        }

        [Fact]
        public void WithNoTimeZoneTheTimeIsReadInTheLocalZone()
        {
            var eleven = new DateTime(2026, 6, 14, 11, 0, 0);
            Globals.Route_searches_type = "Leaving";
            Globals.Route_depature_departure_time = eleven.ToString();
            Globals.Route_depature_time_zone = null;

            var body = Json.Of(QuickRoute_Enable.RouteRequest(new List<MapPoint>
                { MapPointBuilder.CreateMapPoint(0, 0, null), MapPointBuilder.CreateMapPoint(1, 1, null) }));

            // The expected value is worked out with the machine's own zone, so the test holds
            // wherever it runs.
            Assert.Equal(eleven.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"), (string)body["departure_searches"][0]["departure_time"]);
        }
    }
}
