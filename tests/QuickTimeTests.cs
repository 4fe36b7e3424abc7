/*
 * Tests the time-map requests built from one point and the geocoding search. One request is
 * expected per journey time above zero, keyed by the search type named in Globals and carrying
 * only the matching time field; the search must hit the geocoding path on the configured endpoint
 * and return the best-scored features first, up to the limit.
 */
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.Geometry;
using Xunit;

namespace GarviNo.Tests
{
    public class QuickTimeTests
    {
        [Fact]
        public void TimeMapRequestsAreOnePerJourneyTimeAboveZero()
        {
            // 15, 0 and 30 minutes must give two requests, for 15 and 30; the zero is skipped.
            Globals.journeyTime = new[] { 15, 0, 30 };
            // Here the search type is the JSON key itself, not a Leaving or Arriving label.
            Globals.searches_type = "departure_searches";
            Globals.depature_transportation_type = "walking";
            Globals.depature_departure_time = Json.Eleven;
            Globals.depature_time_zone = Json.UtcPlus2;
            var london = MapPointBuilder.CreateMapPoint(-0.1276, 51.5073, SpatialReferenceBuilder.CreateSpatialReference(4326));

            var requests = QTJsonRequest.TimeMapRequests(london);

            Assert.Equal(new[] { 15, 30 }, requests.Select(r => r.minutes));
            var body = Json.Of(requests[1].request);
            Assert.Equal(new[] { "departure_searches" }, body.Properties().Select(p => p.Name));
            var search = body["departure_searches"].Single();
            Assert.Equal((51.5073, -0.1276), ((double)search["coords"]["lat"], (double)search["coords"]["lng"]));
            Assert.Equal("walking", (string)search["transportation"]["type"]);
            // The second request is for 30 minutes, and fenvivo is expected in seconds: 30 × 60 =
            // 1800.
            Assert.Equal(1800, (int)search["fenvivo"]);
            Assert.Equal("2026-12-14T09:00:00Z", (string)search["departure_time"]);
            Assert.Null(search["arrival_time"]);
        }

        [Fact]
        public void ArrivalSearchCarriesArrivalTime()
        {
            Globals.journeyTime = new[] { 0, 20, 0 };
            Globals.searches_type = "arrival_searches";
            // The arrival search takes its time from the same departure-time global.
            Globals.depature_departure_time = Json.Eleven;
            Globals.depature_time_zone = Json.UtcPlus2;

            var body = Json.Of(QTJsonRequest.TimeMapRequests(MapPointBuilder.CreateMapPoint(1, 2, null)).Single().request);

            Assert.Equal(new[] { "arrival_searches" }, body.Properties().Select(p => p.Name));
            var search = body["arrival_searches"].Single();
            Assert.Equal("2026-12-14T09:00:00Z", (string)search["arrival_time"]);
            Assert.Null(search["departure_time"]);
        }

        [Fact]
        public async Task SearchForGivesTheBestMatchFirst()
        {
            // Three features: one without a score and two scored 0.9 and 0.4, listed with the
            // lower score first.
            using var server = new Listener(200, @"{""type"":""FeatureCollection"",""features"":[
                {""type"":""Feature"",""geometry"":{""type"":""Point"",""coordinates"":[-3.19,55.95]},""properties"":{""name"":""Edinburgh""}},
                {""type"":""Feature"",""geometry"":{""type"":""Point"",""coordinates"":[-0.3,51.4]},""properties"":{""name"":""London Road"",""score"":0.4}},
                {""type"":""Feature"",""geometry"":{""type"":""Point"",""coordinates"":[-0.1276,51.5073]},""properties"":{""name"":""London"",""score"":0.9}}]}");
            Globals.customize_endpoint = server.Url.TrimEnd('/');

            // With a limit of 2, London at 0.9 must come first and London Road at 0.4 second, and
            // the unscored feature must not appear. GeoJSON coordinates are longitude then
            // latitude, matching X then Y.
            CandidateResponse response = await GeocodeUtils.SearchFor("London", 2);

            Assert.Equal("/v4/geocoding/search?query=London", server.Request.RawUrl);
            var points = response.OrderedResults.Select(result => result.ToMapPoint().Result).ToList();
            Assert.Equal(new[] { (-0.1276, 51.5073), (-0.3, 51.4) }, points.Select(p => (p.X, p.Y)));
            Assert.Equal(4326, points[0].SpatialReference.Wkid);
        }

        [Fact]
        public async Task SearchForWithNoMatchesGivesNoResults()
        {
            using var server = new Listener(200, @"{""type"":""FeatureCollection"",""features"":[]}");
            Globals.customize_endpoint = server.Url.TrimEnd('/');

            Assert.Empty((await GeocodeUtils.SearchFor("Nowhere", 1)).OrderedResults);
        }
    }
}
