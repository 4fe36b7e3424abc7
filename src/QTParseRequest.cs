using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace GarviNo
{
    /// <summary>
    /// Sends the API's requests with the app id and key, and counts them in Globals.NoOfQueries.
    /// Synchronous: the callers run inside QueuedTask. A status that is not a success throws.
    /// </summary>
    internal class QTParseRequest
    {
        private static readonly HttpClient client = new HttpClient();

        public string ParseHttpGetRequest(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

        /// <summary>
        /// Posts the request object as JSON.
        /// </summary>
        public string ParseHttpPostRequest(string url, object request) => Send(new HttpRequestMessage(HttpMethod.Post, url)
        {
            Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json")
        });

        private static string Send(HttpRequestMessage request)
        {
            request.Headers.Add("X-Application-Id", Globals.App_id);
            request.Headers.Add("X-Api-Key", Globals.Api_key);
            Globals.NoOfQueries++;
            using (HttpResponseMessage response = client.Send(request))
            using (var reader = new StreamReader(response.EnsureSuccessStatusCode().Content.ReadAsStream()))
                return reader.ReadToEnd();
        }
    }
}
