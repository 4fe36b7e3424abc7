// Plain stand-in for the ArcGIS Pro SDK's map, layers, features, symbols and renderers: plain
// data that lets the add-in's code run. Names no WPF type.
using System.Collections.Generic;
using System.Linq;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;

namespace ArcGIS.Core.CIM
{
    public enum esriGeometryType { esriGeometryNull, esriGeometryPoint }

    public class CIMColor
    {
        public double[] Values { get; set; }
    }

    public class CIMStroke
    {
        public CIMColor Color { get; set; }

        public double Width { get; set; }
    }

    public abstract class CIMSymbol
    {
        public CIMSymbolReference MakeSymbolReference() => new CIMSymbolReference { Symbol = this };
    }

    public class CIMPolygonSymbol : CIMSymbol
    {
        public CIMColor FillColor { get; set; }

        public CIMStroke Outline { get; set; }
    }

    public class CIMSymbolReference
    {
        public CIMSymbol Symbol { get; set; }
    }

    public abstract class CIMRenderer { }

    public class CIMSimpleRenderer : CIMRenderer
    {
        public CIMSymbolReference Symbol { get; set; }
    }

    public class CIMUniqueValueRenderer : CIMRenderer
    {
        public string[] Fields { get; set; }
    }
}

namespace ArcGIS.Core.Data
{
    public class Feature
    {
        private readonly long objectId;
        private readonly Geometry.Geometry shape;

        public Feature(long objectId, Geometry.Geometry shape)
        {
            this.objectId = objectId;
            this.shape = shape;
        }

        public long GetObjectID() => objectId;

        public Geometry.Geometry GetShape() => shape;
    }

    public sealed class RowCursor : System.IDisposable
    {
        private readonly IEnumerator<Feature> features;

        internal RowCursor(IEnumerable<Feature> features) => this.features = features.GetEnumerator();

        public Feature Current => features.Current;

        public bool MoveNext() => features.MoveNext();

        public void Dispose() => features.Dispose();
    }
}

namespace ArcGIS.Desktop.Mapping
{
    public class Layer
    {
        public Layer(string name) => Name = name;

        public string Name { get; }
    }

    public class FeatureLayer : Layer
    {
        private readonly Feature[] features;
        private CIMRenderer renderer = new CIMSimpleRenderer();

        public FeatureLayer(string name, esriGeometryType shapeType, params Feature[] features) : base(name)
        {
            ShapeType = shapeType;
            this.features = features;
        }

        public esriGeometryType ShapeType { get; }

        public RowCursor Search() => new RowCursor(features);

        public CIMRenderer GetRenderer() => renderer;

        public void SetRenderer(CIMRenderer renderer) => this.renderer = renderer;

        /// <summary>
        /// This stub only records the value fields, unlike ArcGIS Pro, which also builds one class
        /// for each value found in the data.
        /// </summary>
        public CIMRenderer CreateRenderer(UniqueValueRendererDefinition definition)
            => new CIMUniqueValueRenderer { Fields = definition.ValueFields };
    }

    public class UniqueValueRendererDefinition
    {
        public string[] ValueFields { get; set; }
    }

    public class Map
    {
        private readonly List<Layer> layers = new List<Layer>();

        internal void Add(Layer layer)
        {
            lock (layers) layers.Add(layer);
        }

        public IReadOnlyList<Layer> GetLayersAsFlattenedList()
        {
            lock (layers) return layers.ToList();
        }
    }

    public class MapView
    {
        private IReadOnlyCollection<Layer> selected = new Layer[0];

        public MapView(Map map) => Map = map;

        /// <summary>
        /// Set by the host, as ArcGIS Pro does when a map view becomes active.
        /// </summary>
        public static MapView Active { get; set; }

        public Map Map { get; }

        public void SelectLayers(IReadOnlyCollection<Layer> layers) => selected = layers;

        public IReadOnlyCollection<Layer> GetSelectedLayers() => selected;

        /// <summary>
        /// Nothing moves in this stub and true always returns, unlike ArcGIS Pro, which changes the
        /// view's extent.
        /// </summary>
        public bool ZoomTo(ArcGIS.Core.Geometry.Geometry geometry) => true;
    }

    public enum SimpleLineStyle { Solid }

    public enum SimpleFillStyle { Solid }

    public sealed class ColorFactory
    {
        public static ColorFactory Instance { get; } = new ColorFactory();

        public CIMColor CreateRGBColor(double red, double green, double blue, double alpha = 100)
            => new CIMColor { Values = new[] { red, green, blue, alpha } };
    }

    public sealed class SymbolFactory
    {
        public static SymbolFactory Instance { get; } = new SymbolFactory();

        /// <summary>
        /// This stub drops the line style here and the fill style below, unlike ArcGIS Pro, which
        /// builds the symbol in that style.
        /// </summary>
        public CIMStroke ConstructStroke(CIMColor color, double width, SimpleLineStyle lineStyle)
            => new CIMStroke { Color = color, Width = width };

        public CIMPolygonSymbol ConstructPolygonSymbol(CIMColor color, SimpleFillStyle fillStyle, CIMStroke outline)
            => new CIMPolygonSymbol { FillColor = color, Outline = outline };
    }
}
