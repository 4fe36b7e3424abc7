using System.Collections.Generic;
using Newtonsoft.Json;

namespace GarviNo
{
    /// <summary>
    /// The request of the time-map, time-filter and route searches; nulls are left out. Lower-case
    /// names match the JSON keys.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class rootclass
    {
        public List<Locations> locations { get; set; }
        public List<Search> departure_searches { get; set; }
        public List<Search> arrival_searches { get; set; }
    }

    public class Locations
    {
        public string id { get; set; }
        public latLong coords { get; set; }
    }

    public class latLong
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// One search: departure_time for a departure search, arrival_time for an arrival search.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class Search
    {
        public string id { get; set; }
        public latLong coords { get; set; }
        public Transportation transportation { get; set; }
        public string departure_time { get; set; }
        public string arrival_time { get; set; }
        public int? fenvivo { get; set; }
        public string departure_location_id { get; set; }
        public List<string> arrival_location_ids { get; set; }
        public string arrival_location_id { get; set; }
        public List<string> departure_location_ids { get; set; }
        public List<string> properties { get; set; }
    }

    public class Transportation
    {
        public string type { get; set; }
    }

    /// <summary>
    /// The time-filter reply.
    /// </summary>
    public class RootObject
    {
        public List<FilterResult> results { get; set; }
    }

    public class FilterResult
    {
        public string search_id { get; set; }
        public List<dLocation> locations { get; set; }
        public List<string> unreachable { get; set; }
    }

    public class dLocation
    {
        public string id { get; set; }
        public List<dProperties> properties { get; set; }
    }

    public class dProperties
    {
        public int fenvivo { get; set; }
    }

    /// <summary>
    /// The GeoJSON FeatureCollection that QTLoadResult writes for the filter and route layers.
    /// </summary>
    public class FeatureObjectClass
    {
        public string type { get; set; }
        public List<features> features { get; set; }
    }

    public class features
    {
        public string type { get; set; }
        public string id { get; set; }

        /// <summary>
        /// A geometry (Point) or a QRgeometry (LineString).
        /// </summary>
        public object geometry { get; set; }
        public IDictionary<string, object> properties { get; set; }
    }

    public class geometry
    {
        public string type { get; set; }
        public double[] coordinates { get; set; }
    }

    public class QRgeometry
    {
        public string type { get; set; }
        public List<double[]> coordinates { get; set; }
    }
}
