using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share the static Globals.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarviNo.Tests
{
    /// <summary>
    /// An HTTP listener on 127.0.0.1 that gives every request the same reply and keeps the last
    /// request and its body.
    /// </summary>
    internal sealed class Listener : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public Listener(int status, string reply)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    Request = context.Request;
                    Body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
                    context.Response.Close();
                }
            });
        }

        public string Url { get; }

        public HttpListenerRequest Request { get; private set; }

        public string Body { get; private set; }

        public void Dispose() => listener.Close();
    }

    internal static class Json
    {
        /// <summary>
        /// The JSON that a request object is sent as, with its time strings left as text.
        /// </summary>
        public static JObject Of(object request) => Parse(JsonConvert.SerializeObject(request));

        public static JObject Parse(string json) =>
            JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        public static readonly TimeZoneInfo UtcPlus2 = TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2");

        /// <summary>
        /// 11:00 on 2026-12-14 as the windows store it; 09:00 UTC in UtcPlus2.
        /// </summary>
        public static readonly string Eleven = new DateTime(2026, 12, 14, 11, 0, 0).ToString();
    }
}
