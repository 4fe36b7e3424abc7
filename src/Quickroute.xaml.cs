/*
 * Code-behind for a window that collects a route's start and end either as two geocoded addresses
 * or as two typed latitude/longitude pairs, and hands the resulting pair of WGS84 map points to
 * QuickRoute_Enable.LoadResults. The constructor fills the controls from the values saved in
 * Globals, and each selection or value handler writes the user's choice straight back to Globals.
 * Address lookups go through GetRoutePoint, and coordinate input goes through GetPointFromXYAsync.
 * Both paths overwrite the shared routePoint field with the start point first and the end point
 * second. Errors are traced and shown in a warning dialog instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Internal.Mapping.Locate;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Controls;
using Microsoft.Win32;
using System.Diagnostics;
using ArcGIS.Desktop.Layouts;
using ArcGIS.Desktop.Catalog;
using System.Net.Http;
using Newtonsoft.Json;
using ArcGIS.Core.Internal.CIM;
using ArcGIS.Core.CIM;
using ArcGIS.Core.Data;
using System.Runtime.Serialization.Json;
using ArcGIS.Desktop.Editing;
using ArcGIS.Core.Internal.Geometry;
using ArcGIS.Desktop.Internal.Framework;
using ArcGIS.Desktop.Internal.DataStore;
using Xceed.Wpf.Toolkit;
using ArcGIS.Desktop.Core.Geoprocessing;
using ArcGIS.Core.Data.Raster;
using System.Web;

using System.Linq.Expressions;

namespace GarviNo
{
    /// <summary>
    /// Initilization of the Form
    /// </summary>
    public partial class QuickRoute : ProWindow
    {
        /// <summary>
        /// Shared by both lookup paths and replaced on each call; when filled it holds the start
        /// point at index 0 and the end point at index 1.
        /// </summary>
        private List<MapPoint> routePoint;
        /// <summary>
        /// Captured once, when the window is created, so later zooms use the view that was active
        /// then, even if another view becomes active.
        /// </summary>
        private MapView mapView = MapView.Active;

        /// <summary>
        /// Selecting items here raises the selection handlers below, which can write to Globals
        /// while the window is still loading.
        /// </summary>
        public QuickRoute()
            {
            InitializeComponent();
            routePoint = new List<MapPoint>();
            // add values from Custom Route configuration options
            datetimepicker.Value = Convert.ToDateTime(Globals.Route_depature_departure_time);

                // add values from Custom Route configuration options
                var allTimeZones = TimeZoneInfo.GetSystemTimeZones();
                // Index i of this list becomes the combo's SelectedIndex in the loop below, so the
                // combo's items must be in this list's order.
                DataContext = allTimeZones;
                // The fallback selection stores its own zone, so the saved zone is kept first.
                var savedZone = Globals.Route_depature_time_zone;

                timeZoneCombo.SelectedIndex = 45;

                // The stored transportation type is in the form written by
                // Transpotation_SelectionChanged, so each item's display text is passed through
                // QTJsonRequest.ApiWord before it is compared.
                foreach (ComboBoxItem item in type.Items)
                    {
                    if (QTJsonRequest.ApiWord(item.Content.ToString()) == Globals.Route_depature_transportation_type)
                        {
                        type.SelectedValue = item;
                        break;
                        }
                    }

                foreach (ComboBoxItem item in SearchType.Items)
                    {
                    if (item.Content.ToString() == Globals.Route_searches_type)
                        {
                        SearchType.SelectedValue = item;
                        break;
                        }
                    }

                // Zones are matched by DisplayName. If savedZone is null or nothing matches, the
                // fallback index set above stays selected.
                for (var i = 0; i < allTimeZones.Count; i++)
                    {
                    if ((savedZone != null) && (allTimeZones[i].DisplayName == savedZone.DisplayName))
                        {
                        timeZoneCombo.SelectedIndex = i;
                        break;
                        }
                    }

                lat.Text = Globals.Route_lat;
                lng.Text = Globals.Route_lng;
                SearchText.Text = Globals.Route_address;
            }

        /// <summary>
        /// Clearing the picker makes Value null, and GetValueOrDefault then yields
        /// DateTime.MinValue, whose year is 1. In that case the saved time is restored before it is
        /// written back. The value is stored with ToString and read back with Convert.ToDateTime,
        /// so both steps depend on the current culture.
        /// </summary>
        private void UpDownBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
            
            var checkDatavalue = datetimepicker.Value.GetValueOrDefault();
            if (checkDatavalue.Year.ToString() == "1")
                {
                datetimepicker.Value = Convert.ToDateTime(Globals.Route_depature_departure_time);
                }
            Globals.Route_depature_departure_time = datetimepicker.Value.ToString();  
            }

        /// <summary>
        /// If the added item's content is not a string, the stored type is kept. "Public Transport"
        /// is saved as "public_transport", and any other text is saved lowercased.
        /// </summary>
        private void Transpotation_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            var selected = (e.AddedItems[0] as ComboBoxItem).Content as string;
            if (selected == null) { selected = Globals.Route_depature_transportation_type; }

            if (selected == "Public Transport") { selected = "public_transport"; }
            Globals.Route_depature_transportation_type = selected.ToLower();
            }

        private void SearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            var selected = (e.AddedItems[0] as ComboBoxItem).Content as string;
            if (selected == null) { selected = Globals.Route_searches_type; }

            Globals.Route_searches_type = selected; 
            }

        private void TimeZoneCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            Globals.Route_depature_time_zone = timeZoneCombo.SelectedValue as TimeZoneInfo;
            }

        /// <summary>
        /// Searches holds the start and SearchText holds the destination. Both must be non-empty
        /// and must differ. The returned list is not used here; the lookup's effect is the updated
        /// routePoint field.
        /// </summary>
        private async void QuickGeocoding(object sender, RoutedEventArgs e)
            {
            var location = SearchText.Text;
            var searches = Searches.Text;

            if (searches != location && searches != null && location != null && searches != "" && location != "")
                {
                try
                    {
                    await GetPointFromAddress(searches, location);
                    }
                catch (Exception exc)
                    {
                        string exceptionCaption = "Search Error";
                        Trace.WriteLine($"{exceptionCaption}: {exc.ToString()}");
                        DialogManager.ShowMessageBox(exceptionCaption, exc.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            else
                {
              
                ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Please enter a valid address", "address missing", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

        /// <summary>
        /// Geocodes the start before the end. On any failure it shows its own dialog and returns
        /// null, and routePoint keeps whatever it held before.
        /// </summary>
        private async Task<List<MapPoint>> GetPointFromAddress(string searches, string location)
            {
            try
                {
                MapPoint SearchPoint = await GetRoutePoint(searches);
               

                MapPoint end = await GetRoutePoint(location);

               


                routePoint = new List<MapPoint>() { SearchPoint, end };
                return routePoint;
                }
            catch (Exception exc)
                {
                    string exceptionCaption = "Search Error";
                    Trace.WriteLine($"{exceptionCaption}: {exc.ToString()}");
                    DialogManager.ShowMessageBox(exceptionCaption, exc.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }
            }

        /// <summary>
        /// The request and parsing run inside QueuedTask.Run. mp is assigned in the closure and
        /// returned after the await. Only the first feature is read, with coordinates[0] taken as x
        /// and coordinates[1] as y. An empty result throws, and the exception reaches the caller's
        /// catch.
        /// </summary>
        private async Task<MapPoint> GetRoutePoint(string Location)
            {

            MapPoint mp = null;
            await QueuedTask.Run(() =>
            {
                SpatialReference sr = SpatialReferenceBuilder.CreateSpatialReference(4326);

                // The address is escaped and appended to the end of the configured geocoding URL.
                string geocoding = Globals.GeocodingUrl + Uri.EscapeDataString(Location);

                // Create a class instance
                QTParseRequest request = new QTParseRequest();

                // Deserialize Json string into a class instance
                var asString = request.ParseHttpGetRequest(geocoding);
                var GISreport = JsonConvert.DeserializeObject<GGeocodingFeatureClass>(asString);

                double x = GISreport.features[0].geometry.coordinates[0];
                double y = GISreport.features[0].geometry.coordinates[1];
                mp = MapPointBuilder.CreateMapPoint(x, y, sr);

            });
            return mp;
            }

        private async void gotoPoint(object sender, RoutedEventArgs e)
            {
            await GetPointFromXYAsync();
            }

        public async Task<List<MapPoint>> GetPointFromXYAsync()
            {
                double longitude;
                double latitude;
                double slongitude;
                double slatitude;
                routePoint = new List<MapPoint>();
                try
                    {
                    latitude = Convert.ToDouble(lat.Text);
                    longitude = Convert.ToDouble(lng.Text);
                    slatitude = Convert.ToDouble(slat.Text);
                    slongitude = Convert.ToDouble(slng.Text);
                return await QueuedTask.Run(() =>
                {
                    var sr = SpatialReferenceBuilder.CreateSpatialReference(4326);
                    var mapPoint = MapPointBuilder.CreateMapPoint(longitude, latitude, sr);

                    var smapPoint = MapPointBuilder.CreateMapPoint(slongitude, slatitude, sr);
                    // The start point, built from slat and slng, goes first, and the end point,
                    // built from lat and lng, goes second, matching the order of the address path.
                    routePoint = new List<MapPoint>() { smapPoint, mapPoint };
                    // Zooms to the end point's extent only, not to an envelope covering both
                    // points.
                    var Enve = mapPoint.Extent;

                    mapView.ZoomTo(Enve);


                    return routePoint;
                });
                    }
                catch (Exception exc)
                    {
                        string exceptionCaption = "Search Error";
                        Trace.WriteLine($"{exceptionCaption}: {exc.ToString()}");
                        DialogManager.ShowMessageBox(exceptionCaption, exc.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return null;

                    }
            }

        private async void LoadGeocodingResults(object sender, RoutedEventArgs e)
            {
            var location = SearchText.Text;
            var searches = Searches.Text;
            // Unlike QuickGeocoding, this method compares against the "Where from?" and "Where
            // to?" texts as well as empty strings, and it does not require the two addresses to
            // differ.
            if (searches != "" && location != "" && searches!= "Where from?" && location != "Where to?") 
                {
                    try
                    {
                        // run on another thread; awaited, so the catch below sees its errors.
                        await QueuedTask.Run(async () =>
                        {
                            QuickRoute_Enable _quickRouteEnable = new QuickRoute_Enable();
                            // This is null if geocoding failed, because GetPointFromAddress has
                            // already reported the error and returned null.
                            List<MapPoint> points = await GetPointFromAddress(searches, location);
                            await _quickRouteEnable.LoadResults(points);
                        });
                    
               
                    }

                    catch (Exception exc)
                    {
                        string exceptionCaption = "Search Error";
                        Trace.WriteLine($"{exceptionCaption}: {exc.ToString()}");
                        DialogManager.ShowMessageBox(exceptionCaption, exc.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            else
                {
                // The dialog has a caption but an empty message.
                DialogManager.ShowMessageBox("Search Error", "", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

        private async void LoadXYResults(object sender, RoutedEventArgs e)
            {
                try
                    {
                    QuickRoute_Enable _quickRouteEnable = new QuickRoute_Enable();

                    // The points are computed and the map zoomed before LoadResults runs. On a
                    // parse failure the null result is passed on.
                    await _quickRouteEnable.LoadResults(await GetPointFromXYAsync());
                    }
                catch (Exception exc)
                    {
                        string exceptionCaption = "Search Error";
                        Trace.WriteLine($"{exceptionCaption}: {exc.ToString()}");
                        DialogManager.ShowMessageBox(exceptionCaption, exc.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
            }
        }
    }
