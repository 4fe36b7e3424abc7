/*
 * Checks the request helper against a local Listener: a POST must carry the application id and key
 * from Globals as headers, send the request object as JSON and count itself, and a 401 reply to a
 * GET must surface as an HttpRequestException.
 */
using System.Collections.Generic;
using System.Net.Http;
using Xunit;

namespace GarviNo.Tests
{
    public class QTParseRequestTests
    {
        [Fact]
        public void PostSendsTheKeysAndTheJsonAndCountsTheRequest()
        {
            using var server = new Listener(200, "{\"results\":[]}");
            Globals.App_id = "app";
            Globals.Api_key = "key";
            // Globals is static and shared, so the count is checked relative to its value before
            // the call.
            int before = Globals.NoOfQueries;

            string reply = new QTParseRequest().ParseHttpPostRequest(server.Url,
                new rootclass { locations = new List<Locations> { new Locations { id = "pointObject", coords = new latLong { lat = 51.5, lng = -0.12 } } } });

            Assert.Equal("{\"results\":[]}", reply);
            Assert.Equal(("app", "key"), (server.Request.Headers["X-Application-Id"], server.Request.Headers["X-Api-Key"]));
            Assert.StartsWith("application/json", server.Request.ContentType);
            Assert.Equal("{\"locations\":[{\"id\":\"pointObject\",\"coords\":{\"lat\":51.5,\"lng\":-0.12}}]}", server.Body);
            Assert.Equal(before + 1, Globals.NoOfQueries);
        }

        [Fact]
        public void UnauthorizedReplyThrows()
        {
            using var server = new Listener(401, "{}");

            Assert.Throws<HttpRequestException>(() => new QTParseRequest().ParseHttpGetRequest(server.Url));
        }
    }
}
