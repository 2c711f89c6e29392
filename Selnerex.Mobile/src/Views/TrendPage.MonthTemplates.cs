/*
 * Builds two Xamarin.Forms DataTemplates in code for TrendPage. Each template is a Grid of padded,
 * shadowless Frames whose Labels bind by property name to the item the template is applied to. The
 * month template stacks three cells: value, value with Fs, and date. The delta template is a
 * single cell. Bindings are string paths resolved at runtime, so a renamed property leaves the
 * text empty instead of failing.
 */
using Selnerex.Mobile.Resources;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    public partial class TrendPage : ContentPage
    {
        /// <summary>
        /// Lays out three stacked cells in one 60-unit column: two fixed 20-unit rows for the
        /// values and an auto-sized row for the date.
        /// </summary>
        private DataTemplate CreateMonthValueTemplate()
        {
            // The lambda runs each time the template is instantiated, so every item gets its own
            // grid and labels, and nothing is shared between items.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

                var valueLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                valueLabel.SetBinding(Label.TextProperty, "Value");
                var valueFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 0),
                    Content = valueLabel
                };
                // The cell color comes from ColorMin on the bound item while the text stays black,
                // so that color has to contrast with black.
                valueFrame.SetBinding(VisualElement.BackgroundColorProperty, "ColorMin");
                Grid.SetRow(valueFrame, 0);
                grid.Children.Add(valueFrame);

                var valueFsLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                valueFsLabel.SetBinding(Label.TextProperty, "ValueFs");
                var valueFsFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 0),
                    Content = valueFsLabel
                };
                // Row 1 repeats the row 0 pattern, with its color bound to ColorMinWithFs.
                valueFsFrame.SetBinding(VisualElement.BackgroundColorProperty, "ColorMinWithFs");
                Grid.SetRow(valueFsFrame, 1);
                grid.Children.Add(valueFsFrame);

                var dateLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The format shows the abbreviated month name in the current culture, then a
                // slash, a space and the four-digit year. It applies only when Date holds a date
                // value.
                dateLabel.SetBinding(Label.TextProperty, "Date", stringFormat: "{0:MMM/ yyyy}");
                var dateFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 0),
                    BackgroundColor = Color.Gray,
                    Content = dateLabel
                };
                // The fixed gray background and white text set the date cell apart from the
                // data-colored rows above it.
                Grid.SetRow(dateFrame, 2);
                grid.Children.Add(dateFrame);

                return grid;
            });
        }

        /// <summary>
        /// Builds a single 30-unit-wide cell with white text on gray showing DeltaMonth. The row
        /// height follows the label.
        /// </summary>
        private DataTemplate CreateDeltaMonthTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

                var deltaLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                deltaLabel.SetBinding(Label.TextProperty, "DeltaMonth");
                var deltaFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 0),
                    BackgroundColor = Color.Gray,
                    Content = deltaLabel
                };
                Grid.SetRow(deltaFrame, 0);
                grid.Children.Add(deltaFrame);

                return grid;
            });
        }
    }
}
