using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArcGIS.Core.Geometry;

namespace GarviNo
{
    /// <summary>
    /// Quick Time's isochrones: one time-map request per journey time, each reply drawn as a layer.
    /// Also holds the parts that the time-filter and route requests share.
    /// </summary>
    internal class QTJsonRequest
    {
        /// <summary>
        /// Runs inside QueuedTask; mp is in WGS84.
        /// </summary>
        public void CreateJsonRequest(MapPoint mp)
        {
            foreach (var (minutes, request) in TimeMapRequests(mp))
            {
                string reply = new QTParseRequest().ParseHttpPostRequest(Globals.Url, request);
                new QTLoadResult().LoadResults(reply, "iso" + minutes);
            }
        }

        /// <summary>
        /// One request per journey time above zero, each with a search around mp under
        /// Globals.searches_type.
        /// </summary>
        internal static List<(int minutes, rootclass request)> TimeMapRequests(MapPoint mp) =>
            Globals.journeyTime.Where(minutes => minutes > 0).Select(minutes =>
            {
                var request = new rootclass();
                Search search = AddSearch(request, Globals.searches_type, Globals.depature_transportation_type,
                    Globals.depature_departure_time, Globals.depature_time_zone, null, null);
                search.coords = new latLong { lat = mp.Y, lng = mp.X };
                search.fenvivo = minutes * 60;
                return (minutes, request);
            }).ToList();

        /// <summary>
        /// The API's word for a window's label: "Leaving" and "Arriving" name the kind of search,
        /// and a transport label such as "Public Transport" becomes public_transport. The API's
        /// own words stay as they are.
        /// </summary>
        internal static string ApiWord(string label) => label switch
        {
            "Leaving" => "departure_searches",
            "Arriving" => "arrival_searches",
            _ => label.ToLower().Replace(' ', '_')
        };

        /// <summary>
        /// The stored date read in the chosen time zone (the local zone when none is chosen), as
        /// UTC in ISO 8601.
        /// </summary>
        internal static string ToUtc(string date, TimeZoneInfo zone) =>
            TimeZoneInfo.ConvertTimeToUtc(Convert.ToDateTime(date), zone ?? TimeZoneInfo.Local)
                .ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        /// <summary>
        /// Adds one search of the kind that searchType names to the request and returns it. A
        /// departure search goes from origin to others; an arrival search arrives at origin from
        /// others.
        /// </summary>
        internal static Search AddSearch(rootclass request, string searchType, string transportType, string date,
            TimeZoneInfo zone, string origin, List<string> others)
        {
            string kind = ApiWord(searchType);
            var search = new Search { id = kind, transportation = new Transportation { type = ApiWord(transportType) } };
            string time = ToUtc(date, zone);
            if (kind == "arrival_searches")
            {
                search.arrival_time = time;
                search.arrival_location_id = origin;
                search.departure_location_ids = others;
                request.arrival_searches = new List<Search> { search };
            }
            else
            {
                search.departure_time = time;
                search.departure_location_id = origin;
                search.arrival_location_ids = others;
                request.departure_searches = new List<Search> { search };
            }
            return search;
        }
    }
}
