/*
 * Colours the period grid and builds two cell templates in code for the period values of this
 * page's partial class. Rows are `Sc` items, and both styling paths read their `TclValue` or
 * `TccValue` properties. The row-style handler colours only the first data row, based on its
 * `TclValue`. The two templates draw rounded, fixed-size frames. Their background and text colours
 * come from two value converters that the page must keep in its `Resources`.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Resources;
using Selnerex.Mobile.Helpers;
using Microsoft.AppCenter.Crashes;
using Sc = Selnerex.Mobile.Core.Models.RemainingPeriodDetailModel;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class RemainingLifeMonthResultPage : ContentPage
    {
        /// <summary>
        /// Grid of the period rows whose first row ercAsse_QueryRowStyle colours (no layout of this
        /// page holds one yet).
        /// </summary>
        private SfDataGrid ercAsse;

        /// <summary>
        /// Grid row-style callback; it runs for each row the grid styles, including header rows, so
        /// it works out each row's position among the data rows.
        /// </summary>
        private void ercAsse_QueryRowStyle(object sender, QueryRowStyleEventArgs e)
        {
            try
            {
                // Subtracting the header count turns the grid row index into a record index, e.g.
                // with one header row, row 1 gives 0.
                var recordIndex = e.RowIndex - ercAsse.HeaderRowsCount;
                // Only the first record is recoloured; all other rows keep the grid's default
                // style.
                if (recordIndex == 0)
                {
                    // Casts the row data to `Sc`, so any other row type throws and lands in the
                    // catch below.
                    var val = ((Sc)e.RowData).TclValue;
                    if (val < 0)
                    {
                        e.BackgroundColor = Color.FromHex("#f44336");
                    }
                    else if (val > 1)
                    {
                        // Values above 1 take this colour. Exactly 1 is not greater than 1, so it
                        // falls to the last branch together with values from 0 up to 1.
                        e.BackgroundColor = Color.FromHex("#194671");
                    }
                    else
                    {
                        e.BackgroundColor = Color.FromHex("#ff7b00");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported to App Center and swallowed, so a bad row never breaks
                // grid rendering.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Each read of this property returns a new template, and its factory runs once for every
        /// cell it creates.
        /// </summary>
        DataTemplate TclDataTemplate => new DataTemplate(() =>
        {
            StackLayout stackLayout = new StackLayout();
            stackLayout.Spacing = 10;

            Frame frame = new Frame();
            frame.Padding = 4;
            frame.WidthRequest = 45;
            frame.HeightRequest = 45;
            // The converter is looked up by key each time a cell is built, so "cellStyleConverter"
            // must be in the page's `Resources` by then or the indexer throws.
            frame.SetBinding(Frame.BackgroundColorProperty, new Binding("TclValue", converter: (IValueConverter)this.Resources["cellStyleConverter"]));
            frame.HasShadow = false;
            frame.BorderColor = Color.LightGray;
            frame.CornerRadius = 6;
            Label label = new Label();
            label.SetBinding(Label.TextProperty, "TclValue");
            label.SetBinding(Label.TextColorProperty, new Binding("TclValue", converter: (IValueConverter)this.Resources["cellTextConverter"]));
            label.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            label.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            frame.Content = (View)label;
            stackLayout.Children.Add((View)frame);
            return stackLayout;
        });

        /// <summary>
        /// Stacks three 45-unit frames: the period number without a border, the date, and the
        /// `TccValue` tile coloured like the `TclValue` cell.
        /// </summary>
        DataTemplate TccDataTemplate => new DataTemplate(() =>
        {
            StackLayout stackLayout = new StackLayout();
            Frame periodFrame = new Frame();
            periodFrame.WidthRequest = 45;
            periodFrame.HeightRequest = 45;
            periodFrame.Padding = 4;
            periodFrame.BackgroundColor = Color.Transparent;
            periodFrame.HasShadow = false;
            Label periodLabel = new Label();
            periodLabel.SetBinding(Label.TextProperty, "Period");
            periodLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            periodLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            periodFrame.Content = (View)periodLabel;
            stackLayout.Children.Add((View)periodFrame);

            Frame dateFrame = new Frame();
            dateFrame.HasShadow = false;
            dateFrame.BorderColor = Color.LightGray;
            dateFrame.CornerRadius = 6;
            dateFrame.Padding = 2;
            dateFrame.WidthRequest = 45;
            dateFrame.HeightRequest = 45;
            dateFrame.BackgroundColor = Color.Transparent;
            Label dateLabel = new Label();
            // The format string keeps a space before MM, so the shown date starts with a space
            // followed by month/two-digit-year.
            dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0: MM/yy}"));
            dateLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            dateLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            dateFrame.Content = (View)dateLabel;
            stackLayout.Children.Add((View)dateFrame);

            Frame frame = new Frame();
            frame.Padding = 4;
            frame.HasShadow = false;
            frame.BorderColor = Color.LightGray;
            frame.CornerRadius = 6;
            frame.WidthRequest = 45;
            frame.HeightRequest = 45;
            // Uses the same converters as the `TclValue` template, so equal values get equal
            // colours in both cell types.
            frame.SetBinding(Frame.BackgroundColorProperty, new Binding("TccValue", converter: (IValueConverter)this.Resources["cellStyleConverter"]));
            Label label = new Label();
            label.SetBinding(Label.TextProperty, "TccValue");
            label.SetBinding(Label.TextColorProperty, new Binding("TccValue", converter: (IValueConverter)this.Resources["cellTextConverter"]));
            label.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            label.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            frame.Content = (View)label;
            stackLayout.Children.Add((View)frame);
            return stackLayout;
        });
    }
}
