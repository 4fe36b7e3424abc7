/*
 * Dialog that gathers the settings for a time-filter request and starts it for one location. Each
 * control handler writes its value straight into the static QTFilterGlobals, and the constructor
 * reads those values back, so choices survive between openings of the window. A request is built
 * either from an address geocoded over HTTP or from a typed latitude and longitude. Both paths
 * need a feature layer selected in the map view and pass a rootclass holding a single location to
 * QuickTimeFilter_enable.GetFeatureClass. The window is only set up when an app id and API key are
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ArcGIS.Core.Geometry;
using ArcGIS.Desktop.Core;
using ArcGIS.Core.Internal.Geometry;
using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Internal.Framework;
using ArcGIS.Desktop.Mapping;
using ArcGIS.Desktop.Mapping.Events;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows.Controls;


namespace GarviNo
{
    public partial class QuickTimeFilter: ProWindow
    {
        /// <summary>
        /// Captured once when the window is created, so zooming and the layer check use this view
        /// even if another map view becomes active later. If no view was active, those calls throw
        /// and land in their handlers' catch blocks.
        /// </summary>
        MapView mapView = MapView.Active;
        private rootclass rootclass;
        private FeatureLayer firstLayer;
        public QuickTimeFilter()
        {
            // LoadData runs first so the Globals checked next hold the stored credentials; with
            // either one empty, InitializeComponent is skipped and only the warning is shown.
            AuthenticationInformation.LoadData();
            if (Globals.App_id != "" && Globals.Api_key != "")
            {
                InitializeComponent();
                // The arrival time is kept as a string and parsed back here; setting Value raises
                // UpDownBase_OnValueChanged, which writes it to QTFilterGlobals again.
                datetimepicker.Value = Convert.ToDateTime(QTFilterGlobals.ArrivalTime);
                rootclass = new rootclass();
                ReadOnlyCollection<TimeZoneInfo> TimeZones = TimeZoneInfo.GetSystemTimeZones();
                this.DataContext = TimeZones;
                // The fallback selection stores its own zone, so the saved zone is kept first.
                TimeZoneInfo savedZone = QTFilterGlobals.Time_zone;
                // Stays selected when the saved zone is null or no display name matches in the
                // loop below.
                this.timeZoneCombo.SelectedIndex = 45;

                SearchText.Text = "London";
                valueText.Text = QTFilterGlobals.journeyTime;
                // Restores the saved transport type by matching item text; with no match the
                // selection is left as it was. Setting SelectedValue raises
                // ComboBox_SelectionChanged, which stores the same text back.
                foreach (ComboBoxItem item in type.Items)
                {
                    if (item.Content.ToString() == QTFilterGlobals.Transportation_type)
                    {
                        type.SelectedValue = item;
                        break;
                    }
                }
                foreach (ComboBoxItem item in SearchType.Items)
                {
                    if (item.Content.ToString() == QTFilterGlobals.Searches_type)
                    {
                        SearchType.SelectedValue = item;
                        break;
                    }
                }
                // The loop index is used as the combo index, so this relies on the combo listing
                // the zones in the same order as TimeZones.
                for (int i = 0; i < TimeZones.Count; i++)
                {
                    if (savedZone != null && TimeZones[i].DisplayName == savedZone.DisplayName)
                    {
                        timeZoneCombo.SelectedIndex = i;
                        break;
                    }
                }
                lat.Text = QTFilterGlobals.Lat;
                lng.Text = QTFilterGlobals.Lng;
                SearchText.Text = QTFilterGlobals.Address;
            }
            else
            {
                ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("You need a FenviVo platform API key to make requests. Please head to https://docs.isochrone-api.example/arcgis/sign-up to obtain one, and enter it in the plugin's setting dialog.", "FenviVo API key missing", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
          
          
          
            
        }
        /// <summary>
        /// Year 1 means the picker holds DateTime.MinValue or is cleared, so the last stored time is
        /// put back. Assigning Value raises this handler again.
        /// </summary>
        private void UpDownBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                DateTime? dt = this.datetimepicker.Value;
                if (dt.GetValueOrDefault().Year.ToString() == "1")
                {
                    datetimepicker.Value = Convert.ToDateTime(QTFilterGlobals.ArrivalTime);
                }
                // Stored in the current culture's DateTime format, the same form
                // Convert.ToDateTime reads back in the constructor. Any exception, such as a
                // stored string that does not parse, is swallowed and leaves the global unchanged.
                QTFilterGlobals.ArrivalTime = datetimepicker.Value.ToString();

            }
            catch
            {

            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
                // Only the first added item is read; if its content is not a string, the stored
                // transport type is kept.
                ComboBoxItem _comboBoxItem = e.AddedItems[0] as ComboBoxItem;
                String _selectedItem = _comboBoxItem.Content as string;
            if (_selectedItem == null)
            {
                _selectedItem = QTFilterGlobals.Transportation_type;
               
            }
            QTFilterGlobals.Transportation_type = _selectedItem;
        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

            // Same rule as ComboBox_SelectionChanged, applied to the search type.
            ComboBoxItem _comboBoxItem = e.AddedItems[0] as ComboBoxItem;
            String _selectedItem = _comboBoxItem.Content as string;
            if (_selectedItem == null)
            {
                _selectedItem = QTFilterGlobals.Searches_type;
                
            }
            QTFilterGlobals.Searches_type = _selectedItem;

        }

        /// <summary>
        /// The text is expected as "&lt;minutes&gt; Minutes" and Fenvivo is stored in seconds,
        /// e.g. "20 Minutes" gives 1200. A blank number (" Minutes") gives 900. A non-numeric
        /// number throws and is only logged, leaving the globals unchanged.
        /// </summary>
        private void valueText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (valueText.Text != null && valueText.Text != "")
                {
                    if (valueText.Text == " Minutes")

                    {
                        QTFilterGlobals.Fenvivo = 900;
                    }
                    else
                    {
                        string[] query = valueText.Text.Split(' ');
                        // Zero resets the time to 15 minutes and warns. Assigning the text raises
                        // this handler again, which then takes the else branch with 15 and sets
                        // Fenvivo to 900.
                        if (query[0] == "0")
                        {
                            QTFilterGlobals.Fenvivo = 900;
                            QTFilterGlobals.journeyTime = "15 Minutes";
                            valueText.Text = "15 Minutes";
                            DialogManager.ShowMessageBox($"Enter a time greater than zero", "Quick TIme Filter", MessageBoxButton.OK, MessageBoxImage.Question);
                        }
                        else
                        {
                            // Negative numbers pass through as well, e.g. "-5 Minutes" gives -300.
                            QTFilterGlobals.Fenvivo = Convert.ToInt32(query[0]) * 60;
                            QTFilterGlobals.journeyTime = valueText.Text;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the trace output; the user sees no message.
                var objCaption = "Search Error";
                Trace.WriteLine($"{objCaption}: {ex.ToString()}");
            }
        }

        

        /// <summary>
        /// Only the leading number is parsed, e.g. "15 Minutes" becomes "16 Minutes"; a number that
        /// does not parse counts as the stored journey time. Changing the text raises
        /// valueText_TextChanged, which updates Fenvivo.
        /// </summary>
        private void Increase(object sender, RoutedEventArgs e)
        {
            string[] query = valueText.Text.Split(' ');
            // Falls back to the stored seconds divided by 60 with integer division, e.g. 900 gives
            // 15, so the button then shows 16.
            if (!int.TryParse(query[0], out int val)) val = QTFilterGlobals.Fenvivo / 60;
            valueText.Text = (val + 1).ToString() + " Minutes";
            QTFilterGlobals.journeyTime = valueText.Text;
        }
        /// <summary>
        /// Lowers the leading number by one. From 1 it writes "0 Minutes", which
        /// valueText_TextChanged turns back into 15 minutes with its own warning. Below 1, e.g.
        /// after a fallback of 0, the number is rewritten unchanged and this method warns as well.
        /// </summary>
        private void Decrease(object sender, RoutedEventArgs e)
        {
            string[] query = valueText.Text.Split(' ');
            if (!int.TryParse(query[0], out int val)) val = QTFilterGlobals.Fenvivo / 60;
            if (val < 1)
            {
                valueText.Text = val + " Minutes";
                QTFilterGlobals.journeyTime = valueText.Text;
                DialogManager.ShowMessageBox($"Enter a time greater than zero", "Quick TIme Filter", MessageBoxButton.OK, MessageBoxImage.Question);
            }
            else
            {
                valueText.Text = (val - 1).ToString() + " Minutes";
                  QTFilterGlobals.journeyTime = valueText.Text;
                   
            }
        }
        /// <summary>
        /// A cleared selection casts to null, which the constructor's match loop then skips.
        /// </summary>
        private void TimeZoneCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QTFilterGlobals.Time_zone = (TimeZoneInfo)timeZoneCombo.SelectedValue;
           
        }
        /// <summary>
        /// Zooms the map to the address text. Only the extent of the first entry in OrderedResults
        /// is used; when there are no results, a message is shown and the map does not move.
        /// </summary>
        private async void QuickGeocoding(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SearchText.Text != null && SearchText.Text != "")
                {

                    var candidateResponse = await GeocodeUtils.SearchFor(SearchText.Text, 1);

                    if (candidateResponse.OrderedResults.Count > 0)
                    {
                        await GeocodeUtils.ZoomToLocation(candidateResponse.OrderedResults[0].Extent);
                    }
                    else
                    {
                        DialogManager.ShowMessageBox($"No results returned for {SearchText.Text}", "GeocodeExample", MessageBoxButton.OK, MessageBoxImage.Question);
                    }
                }
                else
                {
                    ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Please enter a valid address");
                }
            }
            catch(Exception ex)
            {
                var objCaption = "Search Error";
                Trace.WriteLine($"{objCaption}: {ex.ToString()}");
                DialogManager.ShowMessageBox(objCaption, SearchText.Text, MessageBoxButton.OK, MessageBoxImage.Question);
            }
        }

        private async void gotoPoint(object sender, RoutedEventArgs e)
        {
            try
            {
                var latitude = Convert.ToDouble(lat.Text);
                var longitude = Convert.ToDouble(lng.Text);


                // Building the spatial reference and zooming happen inside QueuedTask.Run, the Pro
                // worker thread these SDK calls run on.
                await QueuedTask.Run(() =>
                {
                    var sr = SpatialReferenceBuilder.CreateSpatialReference(4326);
                    // WKID 4326 is WGS 84, so x takes the longitude and y the latitude.
                    var mapPoint = MapPointBuilder.CreateMapPoint(longitude, latitude, sr);
                    var newEnv = mapPoint.Extent;
                    mapView.ZoomTo(newEnv);
                    return true;
                });
            }
            catch (Exception ex)
            {
                var objCaption = "Search Error";
                Trace.WriteLine($"{objCaption}: {ex.ToString()}");
                DialogManager.ShowMessageBox(objCaption, SearchText.Text, MessageBoxButton.OK, MessageBoxImage.Question);
            }

        }
        private async void LoadGeocodingResults(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the first selected layer is checked, and it must be a FeatureLayer; a
                // selected layer of another kind counts as no selection.
                firstLayer = mapView.GetSelectedLayers().FirstOrDefault() as FeatureLayer;
                if (firstLayer != null)
                {
                    if (SearchText.Text != null && SearchText.Text != "")
                    {
                        var Location = SearchText.Text;
                        QuickTimeFilter_enable enable = new QuickTimeFilter_enable();
                        rootclass = new rootclass();
                        rootclass.locations = new List<Locations>();
                        await QueuedTask.Run(() =>
                        {
                            var sr = SpatialReferenceBuilder.CreateSpatialReference(4326);
                            // The address text is escaped and appended to the geocoding URL.
                            String Url = Globals.GeocodingUrl + Uri.EscapeDataString(Location);
                            var request = new QTParseRequest();
                            // The HTTP GET runs synchronously on the queued task, and the JSON
                            // reply is then mapped onto GGeocodingFeatureClass.
                            var Response = request.ParseHttpGetRequest(Url);
                            var responseobj = JsonConvert.DeserializeObject<GGeocodingFeatureClass>(Response);

                            // Only the first feature is used, read as longitude then latitude. An
                            // empty features list or a missing geometry throws here, so no request
                            // is sent and the catch block reports it.
                            double Longitude = responseobj.features[0].geometry.coordinates[0];
                            double Latitude = responseobj.features[0].geometry.coordinates[1];

                            // One location with the id "pointObject" is built.
                            rootclass.locations.Add(new Locations()
                            {
                                id = "pointObject",
                                coords = new latLong { lat = Latitude, lng = Longitude }
                            });
                        });
                        // Runs after the queued task finishes, so the location list is complete
                        // before it is handed over.
                        await enable.GetFeatureClass(rootclass);
                    }
                    else
                    {
                        ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Please enter a valid address", "invalid address", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Please select point layer to work this tool", "no selection", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                var objCaption = "Search Error";
                Trace.WriteLine($"{objCaption}: {ex.ToString()}");
                DialogManager.ShowMessageBox(objCaption, SearchText.Text, MessageBoxButton.OK, MessageBoxImage.Question);
            }
            
        }
        /// <summary>
        /// Same request as LoadGeocodingResults, but the single location comes from the typed
        /// latitude and longitude, with no geocoding call.
        /// </summary>
        private async void LoadXYResults(object sender, RoutedEventArgs e)
        {
            try
            {
                firstLayer = mapView.GetSelectedLayers().FirstOrDefault() as FeatureLayer;
                if (firstLayer != null)
                {
                    // Non-numeric text throws here, before any request is built.
                    var latitude = Convert.ToDouble(lat.Text);
                    var longitude = Convert.ToDouble(lng.Text);
                    QuickTimeFilter_enable enable = new QuickTimeFilter_enable();
                    rootclass = new rootclass();
                    rootclass.locations = new List<Locations>();
                    rootclass.locations.Add(new Locations()
                    {
                        id = "pointObject",
                        coords = new latLong { lat = latitude, lng = longitude }
                    });
                    await enable.GetFeatureClass(rootclass);
                }
                else
                {
                    ArcGIS.Desktop.Framework.Dialogs.MessageBox.Show("Please select point layer to work this tool", "no selection", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                var objCaption = "Search Error";
                Trace.WriteLine($"{objCaption}: {ex.ToString()}");
                DialogManager.ShowMessageBox(objCaption, SearchText.Text, MessageBoxButton.OK, MessageBoxImage.Question);
            }
        }
    }
}
