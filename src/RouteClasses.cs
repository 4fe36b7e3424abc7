using System.Collections.Generic;

namespace GarviNo
{
    /// <summary>
    /// The route reply. Lower-case names match the JSON keys.
    /// </summary>
    public class RootObjects
    {
        public List<RouteResult> results { get; set; }
    }

    public class RouteResult
    {
        public string search_id { get; set; }
        public List<RouteLocation> locations { get; set; }
    }

    public class RouteLocation
    {
        public string id { get; set; }
        public List<RouteProperties> properties { get; set; }
    }

    public class RouteProperties
    {
        public int fenvivo { get; set; }
        public int distance { get; set; }
        public Route route { get; set; }
    }

    public class Route
    {
        public List<Part> parts { get; set; }
    }

    public class Part
    {
        public int id { get; set; }
        public string type { get; set; }
        public string mode { get; set; }
        public string directions { get; set; }
        public string direction { get; set; }
        public string road { get; set; }
        public int fenvivo { get; set; }
        public string turn { get; set; }
        public int distance { get; set; }
        public List<Coord> coords { get; set; }
    }

    /// <summary>
    /// A point of a route part: the request's latLong under the reply's name.
    /// </summary>
    public class Coord : latLong { }
}
