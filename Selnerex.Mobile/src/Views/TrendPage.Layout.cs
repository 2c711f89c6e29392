/*
 * Builds the trend tab in code. A loading indicator sits over a zoomable chart with five line
 * series. Below it are three frames, each listing the point's measurements side by side through
 * its own column template. All bindings are paths resolved against the page's binding context.
 */
using Selnerex.Mobile.Resources;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class TrendPage : ContentPage
    {
        /// <summary>
        /// Builds the trend tab in code, as PointAnalysisPage lays it out: the trend chart, then
        /// the registered thickness, the months between measurements and the lost thickness of
        /// each measurement, in the templates of TrendPage.MonthTemplates and TrendPage.LostThicknessTemplate.
        /// </summary>
        private void InitializeComponent()
        {
            Title = AppResources.Trend;

            var indicator = new ActivityIndicator
            {
                Color = (Color)Application.Current.Resources["NavigationPrimary"],
                HeightRequest = 50,
                WidthRequest = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingRemainingLife");

            var unitTitle = new ChartAxisTitle();
            unitTitle.SetBinding(ChartAxisTitle.TextProperty, "MeasureUnitName");
            var labelStyle = new ChartAxisLabelStyle();
            labelStyle.SetBinding(ChartAxisLabelStyle.LabelFormatProperty, "LabelFormat");
            var chart = new SfChart
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                PrimaryAxis = new CategoryAxis { Title = new ChartAxisTitle { Text = AppResources.Year } },
                SecondaryAxis = new NumericalAxis { Title = unitTitle, LabelStyle = labelStyle }
            };
            chart.ChartBehaviors.Add(new ChartZoomPanBehavior());
            chart.Series.Add(CreateLine("MinAsme", "#FFEC1C"));
            chart.Series.Add(CreateLine("MinAsmeWithFs", "#EF1B1B"));
            var real = CreateLine("Real", "#30EF1B");
            real.DataMarker = new ChartDataMarker();
            chart.Series.Add(real);
            chart.Series.Add(CreateLine("Yellow", "#FFEC1C"));
            var blue = CreateLine("Blue", "#1466E1");
            blue.StrokeDashArray = new double[] { 4, 4 };
            chart.Series.Add(blue);

            var layout = new StackLayout { Padding = new Thickness(10) };
            layout.Children.Add(new Frame
            {
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#EAEAEA"),
                Content = new Grid { HeightRequest = 300, Children = { indicator, chart } }
            });
            layout.Children.Add(CreateMeasurementsFrame(AppResources.RegisteredThickness, CreateMonthValueTemplate()));
            layout.Children.Add(CreateMeasurementsFrame(AppResources.Months, CreateDeltaMonthTemplate()));
            layout.Children.Add(CreateMeasurementsFrame(AppResources.LostThickness, new DataTemplate(LoadDataTemplate)));

            Content = new ScrollView { Content = layout };
        }

        private static LineSeries CreateLine(string path, string color)
        {
            // Every series plots `Year` on the category axis and the named property on the value
            // axis.
            var line = new LineSeries { XBindingPath = "Year", YBindingPath = path, Color = Color.FromHex(color) };
            // Each series binds its own `ItemsSource` to the same `TrendGraph` list, so all lines
            // share one set of points.
            line.SetBinding(ChartSeries.ItemsSourceProperty, "TrendGraph");
            return line;
        }

        /// <summary>
        /// A titled row with one column per measurement of the point, side by side.
        /// </summary>
        private static Frame CreateMeasurementsFrame(string title, DataTemplate template)
        {
            var columns = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
            // All three frames bind to the same list. Their columns therefore line up, one per
            // measurement, in the same order.
            columns.SetBinding(BindableLayout.ItemsSourceProperty, "RemainingLifeTmlPoint.Real");
            BindableLayout.SetItemTemplate(columns, template);

            // The title sits above a horizontal scroll, so long measurement lists scroll sideways
            // instead of widening the page.
            return new Frame
            {
                HasShadow = false,
                CornerRadius = 6,
                BackgroundColor = Color.FromHex("#EAEAEA"),
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label { Text = title, FontAttributes = FontAttributes.Bold },
                        new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = columns }
                    }
                }
            };
        }
    }
}
