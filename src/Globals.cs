using System;

namespace GarviNo
{
    /// <summary>
    /// The shared state of Settings, Quick Time and Quick Route; each window reads its fields when
    /// it opens and writes them back as its controls change.
    /// </summary>
    internal static class Globals
    {
        public static string App_id = "";
        public static string Api_key = "";
        public static string customize_endpoint = "https://api.isochrone-api.example";
        public static bool Disable_https = false;
        public static int NoOfQueries = 0;

        public static string Url = "https://api.isochrone-api.example/v4/time-map";
        public static string Route_Url = "https://api.isochrone-api.example/v4/routes";

        /// <summary>
        /// The geocoding search that the windows append the typed address to.
        /// </summary>
        public static string GeocodingUrl => customize_endpoint + "/v4/geocoding/search?query=";

        // Quick Time: journey times in minutes; the transport and search types are the API's words.
        public static int[] journeyTime = { 15, 0, 0 };
        public static string depature_transportation_type = "public_transport";
        public static string searches_type = "departure_searches";
        public static string depature_departure_time = DateTime.Now.ToString();
        public static TimeZoneInfo depature_time_zone;
        public static string address = "London";
        public static string lat = "51.5073";
        public static string lng = "-0.1276";

        // Quick Route: the search type is the window's label, "Leaving" or "Arriving".
        public static string Route_depature_transportation_type = "public_transport";
        public static string Route_searches_type = "Leaving";
        public static string Route_depature_departure_time = DateTime.Now.ToString();
        public static TimeZoneInfo Route_depature_time_zone;
        public static string Route_address = "London";
        public static string Route_lat = "51.5073";
        public static string Route_lng = "-0.1276";
    }

    /// <summary>
    /// The shared state of Quick Time Filter, which stores its combo boxes' labels.
    /// </summary>
    internal static class QTFilterGlobals
    {
        public static string Url = "https://api.isochrone-api.example/v4/time-filter";
        public static string journeyTime = "15 Minutes";

        /// <summary>
        /// The journey time in seconds.
        /// </summary>
        public static int Fenvivo = 900;
        public static string Transportation_type = "Public Transport";
        public static string Searches_type = "Leaving";
        public static string ArrivalTime = DateTime.Now.ToString();
        public static TimeZoneInfo Time_zone;
        public static string Address = "London";
        public static string Lat = "51.5073";
        public static string Lng = "-0.1276";
    }
}
