/*
 * Classes that Json.NET fills from the geocoding service's GeoJSON-style reply: a feature
 * collection holding features, each with a geometry and a properties block.
 * QuickTimeFilter.LoadGeocodingResults deserializes the reply into GGeocodingFeatureClass and
 * reads only the first feature's coordinates. No code here reads the other properties.
 */
using ArcGIS.Core.Geometry;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GarviNo
{

    /// <summary>
    /// Root of the reply; its lower-case property names bind to the JSON keys by name, with no
    /// attributes.
    /// </summary>
    internal class GGeocodingFeatureClass
    {
            public string type { get; set; }
            public List<GFeature> features { get; set; }
 
    }

    public class GGeometry
    {
        public string type { get; set; }

        /// <summary>
        /// Read in GeoJSON order: index 0 becomes the longitude and index 1 the latitude when the
        /// location is built.
        /// </summary>
        public List<double> coordinates { get; set; }
    }

    public class PublicTransport
    {
        public DateTime date_start { get; set; }

        public DateTime date_end { get; set; }
    }

    public class GFeatures
    {
        public PublicTransport public_transport { get; set; }
        public bool fares{ get; set; }
        public bool postcodes { get; set; }
    }

    public class GProperties
    {
        /// <summary>
        /// NullValueHandling.Ignore skips null JSON values, which leaves the property at its
        /// default, and omits null properties when serializing.
        /// </summary>
        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty("label", NullValueHandling = NullValueHandling.Ignore)]
        public string Label { get; set; }

        /// <summary>
        /// Nullable, so a missing score stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public double? Score { get; set; }

        [JsonProperty("region", NullValueHandling = NullValueHandling.Ignore)]
        public string Region { get; set; }

        [JsonProperty("region_code", NullValueHandling = NullValueHandling.Ignore)]
        public string RegionCode { get; set; }

        [JsonProperty("macroregion", NullValueHandling = NullValueHandling.Ignore)]
        public string Macroregion { get; set; }

        [JsonProperty("city", NullValueHandling = NullValueHandling.Ignore)]
        public string City { get; set; }

        [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
        public string Country { get; set; }
        [JsonProperty("country_code", NullValueHandling = NullValueHandling.Ignore)]
        public string CountryCode { get; set; }

        [JsonProperty("continent", NullValueHandling = NullValueHandling.Ignore)]
        public string Continent { get; set; }

        [JsonProperty("features", NullValueHandling = NullValueHandling.Ignore)]
        public GFeatures Features { get; set; }

        [JsonProperty("county", NullValueHandling = NullValueHandling.Ignore)]
        public string County { get; set; }
    }
    public class GFeature
    {
        public string type { get; set; }
        public GGeometry geometry { get; set; }
        public GProperties properties { get; set; }
    }
}
