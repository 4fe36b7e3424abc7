/*
 * Turns JSON replies from a web service into new ArcGIS Pro layers. Each public loader reads the
 * reply and builds a GeoJSON-style FeatureCollection: polygons with holes, points for reached and
 * unreached locations, or the line parts of one route. Inside a QueuedTask, it writes that
 * collection to a timestamped .json file in the project home folder. It then runs JSONToFeatures
 * into the default geodatabase, finds the new layer in the active map by that same name, styles
 * it, and deletes the file. The loaders share the progressor and the featureObjectClass field, and
 * the point and route loaders rebuild that field at the start of each run.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArcGIS.Core.CIM;
using ArcGIS.Desktop.Core;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarviNo
{
    internal class QTLoadResult
    {private ProgressorSource ps = new ProgressorSource("Please Wait...", false);
        /// <summary>
        /// Holds the collection that LoadFilterResult or LoadRouteResult is building; each of them
        /// replaces it with a new, empty one before adding features, then serializes it to the
        /// temporary file.
        /// </summary>
        private FeatureObjectClass featureObjectClass;
        #region ---------- SHOW ISOCHRONE RESULT ON MAP ----------
        /// <summary>
        /// Being async void, the caller cannot await it or see its errors; failures inside the try
        /// surface only as a message box. It reads results[0].shapes, where each shape has a shell
        /// of {lat, lng} points and a holes array of rings, and fname becomes the prefix of the
        /// output name.
        /// </summary>
        public async void LoadResults(string jsonResult, string fname)
        {
            try {
                // Parsed as dynamic so the member accesses below follow the JSON keys directly; a
                // missing key shows up as a runtime error caught by the catch.
                dynamic rObj = JObject.Parse(jsonResult);

                // Only the first entry of results is drawn.
                object geom = rObj.results[0].shapes;

                // An empty shapes array stops here with a notice, before any file or layer is
                // created.
                if (((JContainer)geom).Count == 0) {
                    MessageBox.Show("No result found", "no result", System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                // Nesting matches a GeoJSON MultiPolygon: polygons, then rings, then [lng, lat]
                // pairs.
                var coords = new List<List<List<double[]>>>();

                // Geoprocessing, layer and renderer calls in ArcGIS Pro must run on its worker
                // thread, so all of the work goes through QueuedTask.Run.
                await QueuedTask.Run(async () => {
                    // Iterate through all shapes
                    for (int i = 0; i < ((JContainer)geom).Count; i++) {
                        // The ring list for one polygon; the shell is added first, which is the
                        // order GeoJSON expects for the outer ring.
                        var geomlatlng = new List<List<double[]>>();
                        var latlng = new List<double[]>();
                        var shell = rObj.results[0].shapes[i].shell;

                        // Iterate through all shell elements
                        for (int j = 0; j < ((JContainer)shell).Count; j++) {
                            // GeoJSON wants x before y, so lng comes first: {lat: 40.4, lng: -3.7}
                            // becomes [-3.7, 40.4].
                            latlng.Add(new double[] { shell[j].lng, shell[j].lat });
                        }

                        geomlatlng.Add(latlng);

                        var holes = rObj.results[0].shapes[i].holes;

                        // A shape with an empty holes array contributes only its shell ring.
                        if (((JContainer)holes).Count != 0) {
                            // Each ring of a shape's holes is added after that shape's shell.
                            for (int h = 0; h < ((JContainer)holes).Count; h++) {
                                var ring = holes[h];
                                var holesGeom = new List<double[]>();

                                for (int k = 0; k < ((JContainer)ring).Count; k++) {
                                    holesGeom.Add(new double[] { ring[k].lng, ring[k].lat });
                                }

                                geomlatlng.Add(holesGeom);
                            }
                        }

                        // Each shape, its shell and its holes, is one polygon of the MultiPolygon.
                        coords.Add(geomlatlng);
                    }

                    // Whole seconds since the Unix epoch, so fname "zone" at 1700000000 seconds
                    // gives "zone_1700000000"; the same name is used for the file, the feature
                    // class and the layer lookup.
                    int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    string fileName = fname + "_" + timestamp.ToString();

                    // The serialized coords are spliced into a fixed template that declares EPSG
                    // 4326 with coordinate order 0, 1, matching the lng, lat pairs built above.
                    string geoJson = @"{
                               'type': 'FeatureCollection',
                                'crs': {
								  'type': 'EPSG',
								  'properties': {
									 'code': 4326,
									 'coordinate_order': [0, 1]
								  }
								},
                               'features': [{
                                   'type': 'Feature',
                                   'geometry': {
                                        'type': 'MultiPolygon',
                                       'coordinates': " + JsonConvert.SerializeObject(coords) +
                                   @"
                                   },
                                   'properties':{
                                         'stroke': '#555555',
                                        'stroke-width': 2,
                                        'stroke-opacity': 1,
                                        'fill': '#555555',
                                        'fill-opacity': 0
                                    }
                               }]
                            }";

                    // Each load writes its own file in the project home folder, named after its
                    // feature class, and deletes it afterwards.
                    string jsonFilePath = Project.Current.HomeFolderPath + "\\" + fileName + ".json";

                    // Overwrites any file already at this path.
                    File.WriteAllText(jsonFilePath, geoJson);

                    var fgdbPath = Project.Current.DefaultGeodatabasePath;
                    // The feature class name equals fileName, which is what lets the layer be
                    // found by name after the tool runs.
                    string out_features = fgdbPath + "\\" + fileName;

                    var parameters = Geoprocessing.MakeValueArray(jsonFilePath, out_features);

                    // Awaited, so the tool has added the layer before the lookup below.
                    await Geoprocessing.ExecuteToolAsync("JSONToFeatures_conversion", parameters, null);

                    // Relies on the tool having added its output to the active map under fileName;
                    // if no such layer exists, the result is null and the renderer calls below
                    // throw into the catch.
                    var newPolygonFLayer = MapView.Active.Map.GetLayersAsFlattenedList()
                        .OfType<FeatureLayer>()
                        .FirstOrDefault(l => l.Name == fileName);

                    // The outline is fully opaque red, one point wide.
                    var outline = SymbolFactory.Instance.ConstructStroke(
                        ColorFactory.Instance.CreateRGBColor(255, 0, 0, 100), 1,
                        SimpleLineStyle.Solid);

                    // The fill uses the same red, but with an alpha of 15 against the outline's
                    // 100, so the area under the polygon stays visible.
                    var polygonSymbol = SymbolFactory.Instance.ConstructPolygonSymbol(
                        ColorFactory.Instance.CreateRGBColor(255, 0, 0, 15), SimpleFillStyle.Solid, outline);

                    // The cast assumes the tool gave the layer a simple renderer; any other
                    // renderer type yields null here.
                    var polygonRenderer = newPolygonFLayer.GetRenderer() as CIMSimpleRenderer;
                    // Only the symbol is swapped; the renderer is then written back so the layer
                    // picks up the change.
                    polygonRenderer.Symbol = polygonSymbol.MakeSymbolReference();
                    newPolygonFLayer.SetRenderer(polygonRenderer);

                    // The temporary file is removed only when every step above succeeds; an
                    // exception leaves it in the home folder.
                    if (File.Exists(jsonFilePath)) {
                        File.Delete(jsonFilePath);
                    }
                }, ps.Progressor);

            }


        catch (Exception ex)
        {
        // Any failure inside the try, including ones raised on the QueuedTask, ends here as an
        // error dialog.
        MessageBox.Show(ex.Message, "error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
        }
        #endregion
        #region ---------- SHOW FILTER RESULT ON MAP ----------
        /// <summary>
        /// Builds one point per location: reachable ones with their fenvivo first, then
        /// unreachable ones with fenvivo 0, and loads them as a point layer.
        /// </summary>
        public async void LoadFilterResult(string JsonResult, rootclass rootclass, string geometryType)
        {
            // The reply gives only ids and properties; the point coordinates come from the
            // request's rootclass locations below.
            RootObject responseObject = JsonConvert.DeserializeObject<RootObject>(JsonResult);
            List<dLocation> responseLocation = responseObject.results[0].locations;
            // Ids of the locations the reply marks as not reached.
            List<string> unreachable = responseObject.results[0].unreachable;

            try
            {

                // Awaited, so an exception thrown inside it is caught by this catch.
                await QueuedTask.Run(async () =>
                {

                    featureObjectClass = new FeatureObjectClass();
                    featureObjectClass.type = "FeatureCollection";
                    featureObjectClass.features = new List<features>();
                    List<Locations> locations = rootclass.locations;
                    // FID counts every request location once per pass, so unreached points get
                    // numbers after the first pass. With three locations, the first pass uses 0–2
                    // and the second uses 3–5 by position; an unreached third location gets FID 5.
                    int FID = 0;

                    foreach (Locations location in locations)
                    {

                        // The "pointObject" location is never drawn as reached, but it still uses
                        // up a number. The second pass does not skip it.
                        if (location.id == "pointObject") { FID++; continue; }


                        double[] coordinates = new double[] { location.coords.lng, location.coords.lat };

                        // Every reply entry with a matching id adds its own feature, so a
                        // duplicated id in the reply yields duplicate points.
                        foreach (dLocation reached in responseLocation)
                        {
                            if (reached.id == location.id)
                            {
                                IDictionary<string, object> attribute1 = new ExpandoObject();
                                attribute1.Add("FID", FID);
                                // Only reached features carry an "id" attribute, set equal to FID.
                                attribute1.Add("id", FID);
                                attribute1.Add("name", location.id);
                                attribute1.Add("reachable", 1);
                                // Only the first properties entry of a matched location gives the
                                // fenvivo value.
                                attribute1.Add("fenvivo", reached.properties[0].fenvivo);

                                featureObjectClass.features.Add(new features
                                {
                                    type = "Feature",
                                    id = location.id,
                                    geometry = new geometry
                                    {
                                        type = "Point",
                                        coordinates = coordinates
                                    },
                                    properties = attribute1
                                });
                            }
                        }

                        // Counts the location whether or not it matched.
                        FID++;
                    }

                    // Second pass over the same request order, for the ids listed as not reached.
                    foreach (Locations location in locations)
                    {
                        double[] coordinates = new double[] { location.coords.lng, location.coords.lat };

                        foreach (string un in unreachable)
                        {
                            if (un == location.id)
                            {
                                IDictionary<string, object> attribute1 = new ExpandoObject();
                                attribute1.Add("FID", FID);
                                attribute1.Add("name", location.id);
                                attribute1.Add("reachable", 0);
                                // Unreached points get fenvivo 0 and reachable 0, so the reachable
                                // field is what separates them from reached points whose value is
                                // also 0.
                                attribute1.Add("fenvivo", 0);

                                featureObjectClass.features.Add(new features
                                {
                                    type = "Feature",
                                    id = location.id,
                                    geometry = new geometry
                                    {
                                        type = "Point",
                                        coordinates = coordinates
                                    },
                                    properties = attribute1
                                });
                            }
                        }

                        FID++;
                    }

                    int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    // Prefixed with the shared search type instead of a caller-given name.
                    string fileName = QTFilterGlobals.Searches_type + "_" + timestamp.ToString();

                    string jsonFilePath = Project.Current.HomeFolderPath + "\\" + fileName + ".json";
                    // Each ExpandoObject serializes as a plain JSON object, so its added keys
                    // become the feature's fields.
                    string output = JsonConvert.SerializeObject(featureObjectClass);
                    File.WriteAllText(jsonFilePath, output);

                    string out_features = Project.Current.DefaultGeodatabasePath + "\\" + fileName;

                    var parameters = Geoprocessing.MakeValueArray(jsonFilePath, out_features);

                    await Geoprocessing.ExecuteToolAsync("JSONToFeatures_conversion", parameters);

                    // Runs after the tool, since the field exists only once the feature class has
                    // been created.
                    await ChangeFieldAlias(out_features, "fenvivo", "fenvivo (seconds)");

                    var newPointFLayer = MapView.Active.Map.GetLayersAsFlattenedList()
                        .OfType<FeatureLayer>()
                        .FirstOrDefault(l => l.Name == fileName);

                    // The styling is delegated to the shared renderer helper.
                    UniqueValueRenderers.FilterUniqueValueRenderer(newPointFLayer);

                    if (File.Exists(jsonFilePath))
                    {
                        File.Delete(jsonFilePath);
                    }
                }, ps.Progressor);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "error", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
            }


        }
        #endregion
        #region ---------- SHOW ROUTE RESULT ON MAP ----------
        public async void LoadRouteResult(string JsonResult, rootclass rootclass, string geometryType)
        {
            // Only the route in the first properties entry of the first location of the first
            // result is read.
            RootObjects responseObject = JsonConvert.DeserializeObject<RootObjects>(JsonResult);
            var parts = responseObject.results[0].locations[0].properties[0].route.parts;

            try
            {
                await QueuedTask.Run(async () =>
                {
                    featureObjectClass = new FeatureObjectClass();
                    featureObjectClass.type = "FeatureCollection";
                    featureObjectClass.features = new List<features>();
                    List<Locations> locations = rootclass.locations;

                    // Finds the first location other than "source"; that location only supplies
                    // the feature id, and the geometry comes from the route parts.
                    foreach (Locations location in locations)
                    {

                        if (location.id == "source") continue;

                        // The reply's one route is drawn once, with the id of the first location
                        // that is not "source".
                        foreach (Part part in parts)
                        {
                            IDictionary<string, object> attribute1 = new ExpandoObject();
                            // Each part's own id is used for both FID and id, so the line
                            // numbering follows the reply, not the request.
                            attribute1.Add("FID", part.id);
                            attribute1.Add("id", part.id);
                            attribute1.Add("type", part.type);
                            attribute1.Add("mode", part.mode);
                            attribute1.Add("directions", part.directions);
                            attribute1.Add("direction", part.direction);
                            attribute1.Add("road", part.road);
                            attribute1.Add("fenvivo", part.fenvivo);
                            attribute1.Add("turn", part.turn);
                            attribute1.Add("distance", part.distance);

                            // One LineString per part, with its points in reply order as [lng,
                            // lat].
                            var latlng = new List<double[]>();

                            foreach (Coord c in part.coords)
                            {
                                latlng.Add(new double[] { c.lng, c.lat });
                            }

                            featureObjectClass.features.Add(new features
                            {
                                type = "Feature",
                                id = location.id,
                                geometry = new QRgeometry
                                {
                                    type = "LineString",
                                    coordinates = latlng
                                },
                                properties = attribute1
                            });
                        }
                        // Ends the loop after the first location that is not "source"; without it,
                        // every remaining location would add the same parts again.
                        break;
                    }

                    int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    // Named from the route search type so it cannot clash with the filter output
                    // prefix.
                    string fileName = Globals.Route_searches_type + "_" + timestamp.ToString();

                    string jsonFilePath = Project.Current.HomeFolderPath + "\\" + fileName + ".json";
                    string output = JsonConvert.SerializeObject(featureObjectClass);
                    File.WriteAllText(jsonFilePath, output);

                    string out_features = Project.Current.DefaultGeodatabasePath + "\\" + fileName;

                    var parameters = Geoprocessing.MakeValueArray(jsonFilePath, out_features);

                    await Geoprocessing.ExecuteToolAsync("JSONToFeatures_conversion", parameters);

                    // The aliases add units to the field names shown in the table; the field names
                    // themselves stay unchanged.
                    await ChangeFieldAlias(out_features, "distance", "distance (meters)");
                    await ChangeFieldAlias(out_features, "fenvivo", "fenvivo (seconds)");

                    var newPolylineFLayer = MapView.Active.Map.GetLayersAsFlattenedList()
                        .OfType<FeatureLayer>()
                        .FirstOrDefault(l => l.Name == fileName);

                    // The route lines are styled by the shared unique-value helper.
                    UniqueValueRenderers.UniqueValueRenderer(newPolylineFLayer);

                    if (File.Exists(jsonFilePath))
                    {
                        File.Delete(jsonFilePath);
                    }
                }, ps.Progressor);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "error", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Runs the AlterField tool with an empty new name, so only the alias changes; the returned
        /// task is the tool run, and its result is not inspected by the callers.
        /// </summary>
        private Task ChangeFieldAlias(object featureClass, string fieldName, string fieldAlias)
        {
            var parameters = Geoprocessing.MakeValueArray(featureClass, fieldName, "", fieldAlias);
            return Geoprocessing.ExecuteToolAsync("AlterField", parameters);
        }
        #endregion
    }
}
