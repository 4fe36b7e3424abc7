/*
 * Runs a settings and search window for ArcGIS Pro whose controls read from and write back to
 * shared values in Globals: departure time, time zone, transport type, search type, three journey
 * times, and the last latitude, longitude and address. The constructor fills the controls from
 * Globals, and each change handler stores the edited value back. The search buttons first require
 * a non-zero journey time, then get a point by geocoding the address text or by parsing the
 * latitude and longitude text. Some of them zoom the map, and some pass the point to
 * QTJsonRequest.CreateJsonRequest. Geometry and map calls run inside QueuedTask.Run, and any
 * failure is traced and shown as "Search Error".
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using ArcGIS.Core.Geometry;
using ArcGIS.Core.Internal.Geometry;
using ArcGIS.Desktop.Framework.Controls;
using ArcGIS.Desktop.Framework.Dialogs;
using ArcGIS.Desktop.Framework.Threading.Tasks;
using ArcGIS.Desktop.Internal.Framework;
using ArcGIS.Desktop.Mapping;
using Newtonsoft.Json;
using Xceed.Wpf.Toolkit;
using MessageBox = ArcGIS.Desktop.Framework.Dialogs.MessageBox;

// ReSharper disable PossibleInvalidOperationException

namespace GarviNo
{
    /// <summary>
    ///     Interaction logic for QuickTime.xaml
    /// </summary>
    public partial class QuickTime : ProWindow
    {
        /// <summary>
        /// Captured once when the window is built, so every later zoom targets the view that was
        /// active at that moment.
        /// </summary>
        private readonly MapView mapView = MapView.Active;
        /// <summary>
        /// Offsets used only by Add_Click: this one goes into the first Thickness slot, the left
        /// margin, and grows by 120 per click.
        /// </summary>
        private int right = -30;
        /// <summary>
        /// Goes into the second Thickness slot, the top margin, and shrinks by 51 per click.
        /// </summary>
        private int left;
        /// <summary>
        /// Last point found by QuickGeocoding, gotoPoint or LoadXYResults; each of them overwrites
        /// it.
        /// </summary>
        private MapPoint point;
        private rootclass rootclass;

        public QuickTime()
        {
            InitializeComponent();
            // Fill Date and Time Fields

            datetimepicker.Value = Convert.ToDateTime(Globals.depature_departure_time);
            rootclass = new rootclass();
            ReadOnlyCollection<TimeZoneInfo> timeZones = TimeZoneInfo.GetSystemTimeZones();
            // The loop at the end of the constructor picks an index into this same list, so it
            // assumes timeZoneCombo lists the zones in this order.
            DataContext = timeZones;
            // The fallback selection below stores its own zone, so the saved zone is kept first.
            TimeZoneInfo savedZone = Globals.depature_time_zone;
            // Stays selected only when the saved zone is null or its DisplayName matches no system
            // zone.
            timeZoneCombo.SelectedIndex = 45;

            // time travel view 
            SearchText.Text = @"London";
            // Indexes 0 to 2 of Globals.journeyTime map to valueText0 to valueText2, and the
            // matching ValueChanged handlers write edits back.
            valueText0.Text = Globals.journeyTime[0].ToString();
            valueText1.Text = Globals.journeyTime[1].ToString();
            valueText2.Text = Globals.journeyTime[2].ToString();


            // Picks the item whose text equals the saved transport type; if none matches, the
            // current selection is left unchanged.
            foreach (object cmbItem in type.Items)
                if (((ComboBoxItem) cmbItem).Content.ToString() == Globals.depature_transportation_type)
                {
                    type.SelectedValue = cmbItem;
                    break;
                }

            //Search Type
            foreach (object cmbItem in SearchType.Items)
                if (((ComboBoxItem) cmbItem).Content.ToString() == Globals.searches_type)
                {
                    SearchType.SelectedValue = cmbItem;
                    break;
                }

            // Matching is by DisplayName, and the first match wins.
            for (int i = 0; i < timeZones.Count; i++)
                if (savedZone != null &&
                    timeZones[i].DisplayName == savedZone.DisplayName)
                {
                    timeZoneCombo.SelectedIndex = i;
                    break;
                }

            lat.Text = Globals.lat;
            lng.Text = Globals.lng;
            SearchText.Text = Globals.address;
        }

        private void UpDownBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DateTime dt = datetimepicker.Value.GetValueOrDefault();
            // A year of 1 is DateTime.MinValue, the default left when the picker is cleared or
            // holds no usable date. In that case the last saved departure time is restored
            // instead of storing the empty date.
            if (dt.Year.ToString() == "1") datetimepicker.Value = Convert.ToDateTime(Globals.depature_departure_time);
            // The nullable DateTime is stored as text in the current culture's format, which the
            // constructor reads back with Convert.ToDateTime.
            Globals.depature_departure_time = datetimepicker.Value.ToString();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string transport_type;
            // AddedItems[0] is the newly selected item; when its Content is not a string, the
            // previous stored value is kept.
            transport_type = (e.AddedItems[0] as ComboBoxItem).Content as string;
            if (transport_type == null)
                transport_type = Globals.depature_transportation_type;
            Globals.depature_transportation_type = transport_type;
        }


        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            string search_type;
            // Same rule as the transport combo: non-string content leaves Globals.searches_type
            // unchanged.
            search_type = (e.AddedItems[0] as ComboBoxItem).Content as string;
            if (search_type == null)
                search_type = Globals.searches_type;
            Globals.searches_type = search_type;
        }


        private void TimeZoneCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When nothing is selected this stores null, which the constructor's null check
            // tolerates on the next open.
            Globals.depature_time_zone = (TimeZoneInfo) timeZoneCombo.SelectedValue;
        }


        /// <summary>
        /// Geocodes the address text through GeocodeUtils, keeps only the first ordered candidate
        /// as point and zooms to its extent; no request is built here.
        /// </summary>
        private async void QuickGeocoding(object sender, RoutedEventArgs e)
        {
            // All four search handlers share this guard: only all three times at zero blocks, so
            // {0, 0, 15} passes.
            if (Globals.journeyTime[0] == 0 && Globals.journeyTime[1] == 0 && Globals.journeyTime[2] == 0)
            {
                DialogManager.ShowMessageBox("Please enter atlease one jouney time greater than zero",
                    "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                // Empty or null text never reaches the geocoder; the user gets an error box
                // instead.
                if (SearchText.Text != null && SearchText.Text != "")
                {
                    CandidateResponse results = await GeocodeUtils.SearchFor(SearchText.Text, 1);

                    if (results.OrderedResults.Count > 0)
                    {
                        point = await results.OrderedResults[0].ToMapPoint();
                        await GeocodeUtils.ZoomToLocation(results.OrderedResults[0].Extent);
                    }
                    else
                    {
                        DialogManager.ShowMessageBox(
                            $"No results returned for {SearchText.Text}",
                            "GeocodeExample", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("Please enter a valid address",
                        "invalid address", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                string errInfo = "Search Error";
                // Any failure, including one thrown inside the awaited geocode call, is logged in
                // full and then shown with the address text as the caption.
                Trace.WriteLine($"{errInfo}: {ex.ToString()}");
                DialogManager.ShowMessageBox(errInfo, SearchText.Text,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Parses the typed coordinates, builds a WGS84 point (WKID 4326) and zooms to it, without
        /// sending any request.
        /// </summary>
        private async void gotoPoint(object sender, RoutedEventArgs e)
        {
            if (Globals.journeyTime[0] == 0 && Globals.journeyTime[1] == 0 && Globals.journeyTime[2] == 0)
            {
                DialogManager.ShowMessageBox("Please enter atlease one jouney time greater than zero",
                    "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            double latitude, longitude;
            try
            {
                latitude = Convert.ToDouble(lat.Text);
                longitude = Convert.ToDouble(lng.Text);
                // Geometry building and ZoomTo run on the queued task, which ArcGIS Pro requires
                // for these calls.
                await QueuedTask.Run(() =>
                {
                    SpatialReference sr =
                        SpatialReferenceBuilder.CreateSpatialReference(4326);
                    // X is longitude and Y is latitude: lat 51.5 and lng -0.12 give
                    // CreateMapPoint(-0.12, 51.5).
                    point = MapPointBuilder.CreateMapPoint(longitude, latitude, sr);
                    Envelope pointExtent = point.Extent;
                    mapView.ZoomTo(pointExtent);
                    return true;
                });
            }
            catch (Exception ex)
            {
                string errInfo = "Search Error";
                Trace.WriteLine($"{errInfo}: {ex.ToString()}");
                DialogManager.ShowMessageBox(errInfo, SearchText.Text,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Builds an IntegerUpDown that takes whole numbers from its lower bound up to 9999 in
        /// steps of 1, and places it using the running margin offsets.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // Create the element
            IntegerUpDown updown = new IntegerUpDown();
            updown.AllowDrop = true;
            updown.AllowSpin = true;
            updown.AllowTextInput = true;
            updown.Increment = 1;
            updown.Maximum = 9999;

            //height and width of the text field
            updown.Height = 25;
            updown.Width = 50;

            // giving the text left margin and top margin.
            updown.Margin = new Thickness(right, left, 0, 0);
            // Worked offsets: the first click gives margin (-30, 0), the second (90, -51) and the
            // third (210, -102).
            right = right + 120;
            left = left - 51;
        }


        private void valueText0_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Empty text restores the stored time; any other text is parsed with Convert.ToInt32
            // and becomes the new value.
            if (valueText0.Text == null || valueText0.Text == "")
                valueText0.Text = Globals.journeyTime[0].ToString();
            else
                Globals.journeyTime[0] = Convert.ToInt32(valueText0.Text);
        }

        private void valueText1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (valueText1.Text == null || valueText1.Text == "")
                valueText1.Text = Globals.journeyTime[1].ToString();
            else
                Globals.journeyTime[1] = Convert.ToInt32(valueText1.Text);
        }

        private void valueText2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (valueText2.Text == null || valueText2.Text == "")
                valueText2.Text = Globals.journeyTime[2].ToString();
            else
                Globals.journeyTime[2] = Convert.ToInt32(valueText2.Text);
        }

        private void valueText2_InputValidationError(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
           // Invalid input in the third box is replaced by the last stored value for index 2.
           valueText2.Text = Globals.journeyTime[2].ToString();
        }

        /// <summary>
        /// Geocodes the address through the HTTP service at Globals.GeocodingUrl and passes the
        /// first feature's point to CreateJsonRequest; the map is not zoomed and the point field is
        /// not updated.
        /// </summary>
        private async void LoadGeocodingResults(object sender, RoutedEventArgs e)
        {
            if (Globals.journeyTime[0] == 0 && Globals.journeyTime[1] == 0 && Globals.journeyTime[2] == 0)
            {
                DialogManager.ShowMessageBox("Please enter atlease one jouney time greater than zero",
                    "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try

            {
                if (SearchText.Text != null && SearchText.Text != "")
                {
                    // The text is copied on the UI thread because WPF controls cannot be read from
                    // inside the queued task.
                    string Location = SearchText.Text;
                    MapPoint mp = null;
                    await QueuedTask.Run(() =>
                        {
                            SpatialReference sr = SpatialReferenceBuilder.CreateSpatialReference(4326);
                            // The address text is escaped and appended to the URL.
                            string parserform = Globals.GeocodingUrl + Uri.EscapeDataString(Location);

                            QTParseRequest parseRequest = new QTParseRequest();

                            // json in a string.
                            string exactJson = parseRequest.ParseHttpGetRequest(parserform);

                            // json deserialized in a class
                            GGeocodingFeatureClass JsonDeserialized =
                                JsonConvert.DeserializeObject<GGeocodingFeatureClass>(exactJson);

                            // Coordinates are read as [longitude, latitude]. An empty features
                            // array throws here, and the error surfaces through the await into the
                            // catch below.
                            double latitude = JsonDeserialized.features[0].geometry.coordinates[1];
                            double longitude = JsonDeserialized.features[0].geometry.coordinates[0];
                            mp = MapPointBuilder.CreateMapPoint(longitude, latitude, sr);
                            QTJsonRequest jsonRequest = new QTJsonRequest();
                            jsonRequest.CreateJsonRequest(mp);
                        }
                    );
                }
                else
                {
                    MessageBox.Show("Please enter a valid address",
                        "invalid address", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            catch (Exception ex)
            {
                string errInfo = "Search Error";
                Trace.WriteLine($"{errInfo}: {ex.ToString()}");
                DialogManager.ShowMessageBox(errInfo, SearchText.Text,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Same coordinate parsing and zoom as gotoPoint, followed by building the request from the
        /// point inside the same queued task.
        /// </summary>
        private async void LoadXYResults(object sender, RoutedEventArgs e)
        {
            if (Globals.journeyTime[0] == 0 && Globals.journeyTime[1] == 0 && Globals.journeyTime[2] == 0)
            {
                DialogManager.ShowMessageBox("Please enter atlease one jouney time greater than zero",
                    "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            double latitude, longitude;
            try
            {
                latitude = Convert.ToDouble(lat.Text);
                longitude = Convert.ToDouble(lng.Text);
                await QueuedTask.Run(() =>
                {
                    SpatialReference sr =
                        SpatialReferenceBuilder.CreateSpatialReference(4326);
                    point = MapPointBuilder.CreateMapPoint(longitude, latitude,
                        sr); //Creates a Map point datatype.

                    Envelope pointExtent = point.Extent;
                    mapView.ZoomTo(pointExtent);

                    QTJsonRequest jsonRequest = new QTJsonRequest();
                    // Runs after ZoomTo, so the map has already moved by the time the request is
                    // created.
                    jsonRequest.CreateJsonRequest(point);
                    return true;
                });
            }
            catch (Exception ex)

            {
                string errInfo = "Search Error";
                Trace.WriteLine($"{errInfo}: {ex.ToString()}");
                DialogManager.ShowMessageBox(errInfo, SearchText.Text,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
