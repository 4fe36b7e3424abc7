// Plain stand-in for the ArcGIS Pro SDK's geometry types: points in WGS84 (WKID 4326) or Web
// Mercator (WKID 3857), and the projection between the two. Names no WPF type.
using System;

namespace ArcGIS.Core.Geometry
{
    public sealed class SpatialReference
    {
        internal SpatialReference(int wkid) => Wkid = wkid;

        public int Wkid { get; }
    }

    public static class SpatialReferenceBuilder
    {
        public static SpatialReference CreateSpatialReference(int wkid) => new SpatialReference(wkid);
    }

    public abstract class Geometry
    {
        public SpatialReference SpatialReference { get; internal set; }
    }

    public sealed class Envelope : Geometry { }

    public sealed class MapPoint : Geometry
    {
        public double X { get; internal set; }

        public double Y { get; internal set; }

        public Envelope Extent => new Envelope { SpatialReference = SpatialReference };
    }

    public static class MapPointBuilder
    {
        public static MapPoint CreateMapPoint(double x, double y, SpatialReference spatialReference)
            => new MapPoint { X = x, Y = y, SpatialReference = spatialReference };
    }

    public sealed class GeometryEngine
    {
        private const double EarthRadius = 6378137;

        public static GeometryEngine Instance { get; } = new GeometryEngine();

        /// <summary>
        /// Projects a point between WGS84 degrees and Web Mercator metres.
        /// </summary>
        public Geometry Project(Geometry geometry, SpatialReference outputSpatialReference)
        {
            // Only map points project in this stub, and any other geometry throws
            // InvalidCastException, unlike ArcGIS Pro's GeometryEngine, which projects any
            // geometry.
            var point = (MapPoint)geometry;
            if (point.SpatialReference.Wkid == outputSpatialReference.Wkid)
                return point;
            if (outputSpatialReference.Wkid == 3857)
                return MapPointBuilder.CreateMapPoint(EarthRadius * point.X * Math.PI / 180,
                    EarthRadius * Math.Log(Math.Tan(Math.PI / 4 + point.Y * Math.PI / 360)), outputSpatialReference);
            // Any output WKID other than 3857 is taken as WGS84 and the input as Web Mercator,
            // unlike the real projection.
            return MapPointBuilder.CreateMapPoint(point.X / EarthRadius * 180 / Math.PI,
                (2 * Math.Atan(Math.Exp(point.Y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI, outputSpatialReference);
        }
    }
}
