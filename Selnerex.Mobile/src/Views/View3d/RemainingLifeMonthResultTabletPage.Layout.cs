/*
 * Builds the tablet page that shows remaining-life month results entirely in code. The page is a
 * scroll view holding two equal columns, one titled UsingMinASME and one titled UsingMinASMEFS.
 * Each column has a title, a legend of corrosion-rate thresholds and a month grid where the user
 * enters a month count and reads the bound date and calculated values. Static helpers build each
 * piece, and Place sets grid row, column and span. Every binding has a path and no source, so it
 * resolves against the BindingContext the views inherit from the page.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Converters;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemainingLifeMonthResultTabletPage : ContentPage
    {
        /// <summary>
        /// Builds the whole visual tree. The two 5-star columns split the width evenly. Both column
        /// builders receive the main grid and scroll view so their template loaders can hold those
        /// ancestors. The close button goes in row 1 and spans both columns, since Place takes the
        /// row first and then the column. Its Command is bound to ClosePageCommand. The scroll view
        /// is assigned as Content only after the grid is filled.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "cellStyleConverter", new CellStyleConverter() },
                { "cellTextConverter", new CellStyleTextConverter() }
            };

            var scrollView = new ScrollView();
            var mainGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            mainGrid.Children.Add(BuildMinAsmeColumn(mainGrid, scrollView));
            mainGrid.Children.Add(BuildMinAsmeFsColumn(mainGrid, scrollView));

            var closeButton = new Button
            {
                Text = AppResources.Close,
                BackgroundColor = Color.FromRgb(229, 62, 62),
                Margin = new Thickness(50, 0),
                VerticalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                CornerRadius = 6
            };
            closeButton.SetBinding(Button.CommandProperty, "ClosePageCommand");
            mainGrid.Children.Add(Place(closeButton, 1, 0, 2));

            scrollView.Content = mainGrid;
            Content = scrollView;
        }

        /// <summary>
        /// Builds the left column from the MinAsmeDate, CalculatedTCC and CalculatedTCL values,
        /// with TCC and TCL period strips whose items come from the Tcc/Tcl loader templates.
        /// </summary>
        private StackLayout BuildMinAsmeColumn(Grid mainGrid, ScrollView scrollView)
        {
            var column = new StackLayout { Padding = new Thickness(10), Spacing = 15 };
            // Grid.SetColumn only attaches a position; it takes effect once the caller adds the
            // column to the main grid.
            Grid.SetColumn(column, 0);

            column.Children.Add(CreateTitleFrame(AppResources.UsingMinASME, Color.FromRgb(167, 243, 208)));
            column.Children.Add(CreateSettingFrame(Color.LightGray));

            var monthFrame = new Frame { HasShadow = false, CornerRadius = 6, BackgroundColor = Color.FromRgb(234, 234, 234) };
            var monthStack = new StackLayout { Spacing = 10 };
            monthStack.Children.Add(new Label { Text = AppResources.MonthThickness, FontAttributes = FontAttributes.Bold });

            var monthGrid = CreateMonthGrid();

            var dateLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The binding's format string applies a custom date format, so a date value shows as a
            // two-digit month, a slash and a two-digit year.
            dateLabel.SetBinding(Label.TextProperty, "MinAsmeDate", stringFormat: "{0: MM/yy}");
            // Row 1, column 1 of the month grid, beside the Month_Year heading and below the
            // months entry.
            monthGrid.Children.Add(Place(new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                HeightRequest = 45,
                Content = dateLabel
            }, 1, 1));

            // Result frames go in column 1, with TCC in row 2 and TCL in row 3, matching the rate
            // headings CreateMonthGrid puts in column 0.
            monthGrid.Children.Add(CreateResultFrame("CalculatedTCC", 2));
            monthGrid.Children.Add(CreateResultFrame("CalculatedTCL", 3));

            // The TCC strip covers rows 0 to 2 of column 2 and the TCL strip sits in row 3.
            var tccPeriods = CreatePeriodsLayout("RateCorrosion.TCC.Periods", 0, 3);
            var tccLoader = new TccPeriodsTemplate { root = this };
            var tccTemplate = new DataTemplate(tccLoader.LoadDataTemplate);
            // The loader gets its own template plus every enclosing view up to the page, in order
            // from innermost to outermost. It is filled before SetItemTemplate, so the array
            // already exists whenever BindableLayout calls the factory to build an item.
            tccLoader.parentValues = new object[] { tccTemplate, tccPeriods, monthGrid, monthStack, monthFrame, column, mainGrid, scrollView, this };
            BindableLayout.SetItemTemplate(tccPeriods, tccTemplate);
            monthGrid.Children.Add(tccPeriods);

            var tclPeriods = CreatePeriodsLayout("RateCorrosion.TCL.Periods", 3, 1);
            var tclLoader = new TclPeriodsTemplate { root = this };
            var tclTemplate = new DataTemplate(tclLoader.LoadDataTemplate);
            tclLoader.parentValues = new object[] { tclTemplate, tclPeriods, monthGrid, monthStack, monthFrame, column, mainGrid, scrollView, this };
            BindableLayout.SetItemTemplate(tclPeriods, tclTemplate);
            monthGrid.Children.Add(tclPeriods);

            monthStack.Children.Add(monthGrid);
            monthFrame.Content = monthStack;
            column.Children.Add(monthFrame);

            return column;
        }

        /// <summary>
        /// Mirrors BuildMinAsmeColumn for the right column but binds to the Fs-suffixed date and
        /// results. It reads the same RateCorrosion period collections through the Fs loader
        /// template types.
        /// </summary>
        private StackLayout BuildMinAsmeFsColumn(Grid mainGrid, ScrollView scrollView)
        {
            var column = new StackLayout { Padding = new Thickness(10), Spacing = 15 };
            Grid.SetColumn(column, 1);

            column.Children.Add(CreateTitleFrame(AppResources.UsingMinASMEFS, Color.FromRgb(221, 214, 255)));
            column.Children.Add(CreateSettingFrame(Color.FromRgb(234, 234, 234)));

            var monthFrame = new Frame { BackgroundColor = Color.FromRgb(234, 234, 234), CornerRadius = 6, HasShadow = false };
            var monthStack = new StackLayout { Spacing = 10 };
            monthStack.Children.Add(new Label { Text = AppResources.MonthThickness, FontAttributes = FontAttributes.Bold });

            var monthGrid = CreateMonthGrid();

            var dateLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Same date format as the left column, here read from MinAsmeFsDate.
            dateLabel.SetBinding(Label.TextProperty, "MinAsmeFsDate", stringFormat: "{0: MM/yy}");
            monthGrid.Children.Add(Place(new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Content = dateLabel
            }, 1, 1));

            monthGrid.Children.Add(CreateResultFrame("CalculatedTCCFs", 2));
            monthGrid.Children.Add(CreateResultFrame("CalculatedTCLFs", 3));

            var tccPeriods = CreatePeriodsLayout("RateCorrosion.TCC.Periods", 0, 3);
            var tccLoader = new TccPeriodsFsTemplate { root = this };
            var tccTemplate = new DataTemplate(tccLoader.LoadDataTemplate);
            tccLoader.parentValues = new object[] { tccTemplate, tccPeriods, monthGrid, monthStack, monthFrame, column, mainGrid, scrollView, this };
            BindableLayout.SetItemTemplate(tccPeriods, tccTemplate);
            monthGrid.Children.Add(tccPeriods);

            var tclPeriods = CreatePeriodsLayout("RateCorrosion.TCL.Periods", 3, 1);
            var tclLoader = new TclPeriodsFsTemplate { root = this };
            var tclTemplate = new DataTemplate(tclLoader.LoadDataTemplate);
            tclLoader.parentValues = new object[] { tclTemplate, tclPeriods, monthGrid, monthStack, monthFrame, column, mainGrid, scrollView, this };
            BindableLayout.SetItemTemplate(tclPeriods, tclTemplate);
            monthGrid.Children.Add(tclPeriods);

            monthStack.Children.Add(monthGrid);
            monthFrame.Content = monthStack;
            column.Children.Add(monthFrame);

            return column;
        }

        /// <summary>
        /// Returns a borderless, rounded frame with a bold title on the given background colour.
        /// </summary>
        private static Frame CreateTitleFrame(string title, Color backgroundColor)
        {
            return new Frame
            {
                BackgroundColor = backgroundColor,
                HasShadow = false,
                CornerRadius = 6,
                Content = new Label { Text = title, FontAttributes = FontAttributes.Bold }
            };
        }

        /// <summary>
        /// The border colour is the only difference between the two columns' setting frames.
        /// </summary>
        private static Frame CreateSettingFrame(Color borderColor)
        {
            var settingStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            settingStack.Children.Add(new Label
            {
                Text = "Setting",
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            });
            settingStack.Children.Add(CreateLegendGrid());

            return new Frame
            {
                HasShadow = false,
                CornerRadius = 6,
                BorderColor = borderColor,
                Padding = new Thickness(10, 5),
                Content = settingStack
            };
        }

        /// <summary>
        /// Draws a horizontal scale of four coloured bars (red, yellow, green, blue) capped by a
        /// dot at each end. The bound Min, Alert and Nominal values are printed at the boundaries
        /// between neighbouring bars.
        /// </summary>
        private static Grid CreateLegendGrid()
        {
            var red = Color.FromRgb(239, 27, 27);
            var yellow = Color.FromRgb(239, 218, 27);
            var green = Color.FromRgb(48, 239, 27);
            var blue = Color.FromRgb(20, 102, 225);

            // Column 0 is auto-sized for the end dot, the four 9-star columns hold the bars and
            // the 1-star column holds the closing dot. Row 0 holds captions, row 1 the scale and
            // row 2 the bound values.
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Each caption starts at the column where a new bar begins, for example column 2 for
            // yellow. It spans two columns, and the negative TranslationX pulls it left onto the
            // boundary with the previous bar.
            grid.Children.Add(Place(new Label { Text = "Min", FontSize = MicroFontSize, TranslationX = -15 }, 0, 2, 2));
            grid.Children.Add(Place(new Label { Text = "Alert", FontSize = MicroFontSize, TranslationX = -12 }, 0, 3, 2));
            grid.Children.Add(Place(new Label { Text = "Nominal", FontSize = MicroFontSize, TranslationX = -15 }, 0, 4, 2));

            // The red dot is nudged 5 right toward the bars and the blue dot 5 left, so the dots
            // close the scale's ends.
            grid.Children.Add(Place(CreateLegendDot(red, 5), 1, 0));
            grid.Children.Add(Place(CreateLegendBar(red), 1, 1));
            grid.Children.Add(Place(CreateLegendBar(yellow), 1, 2));
            grid.Children.Add(Place(CreateLegendBar(green), 1, 3));
            grid.Children.Add(Place(CreateLegendBar(blue), 1, 4));
            grid.Children.Add(Place(CreateLegendDot(blue, -5), 1, 5));

            // The bound values use the same columns and spans as their captions in row 0, with
            // smaller horizontal shifts.
            grid.Children.Add(Place(CreateBoundLabel("RateCorrosion.Min", -5), 2, 2, 2));
            grid.Children.Add(Place(CreateBoundLabel("RateCorrosion.Alert", -2), 2, 3, 2));
            grid.Children.Add(Place(CreateBoundLabel("RateCorrosion.Nominal", -5), 2, 4, 2));

            return grid;
        }

        /// <summary>
        /// A 10×10 box with a corner radius of 10 renders as a filled circle.
        /// </summary>
        private static BoxView CreateLegendDot(Color color, double translationX)
        {
            return new BoxView
            {
                Color = color,
                HeightRequest = 10,
                WidthRequest = 10,
                TranslationX = translationX,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = new CornerRadius(10)
            };
        }

        /// <summary>
        /// Bars request 50 wide but fill and expand, so the star columns decide their real width.
        /// </summary>
        private static BoxView CreateLegendBar(Color color)
        {
            return new BoxView
            {
                Color = color,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        /// <summary>
        /// Label whose text is bound to the given path, shifted horizontally by the given amount.
        /// </summary>
        private static Label CreateBoundLabel(string path, double translationX)
        {
            var label = new Label { TranslationX = translationX };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Builds the shared month grid with headings in column 0, one 45-wide value column and an
        /// auto column for period strips. Each of the four rows is 45 high. Callers fill rows 1 to
        /// 3 of column 1 and all of column 2.
        /// </summary>
        private static Grid CreateMonthGrid()
        {
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(45) },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(45) },
                    new RowDefinition { Height = new GridLength(45) },
                    new RowDefinition { Height = new GridLength(45) },
                    new RowDefinition { Height = new GridLength(45) }
                }
            };

            // Headings are stacked down column 0 (rows 0 to 3), so each row pairs a heading with
            // its value in column 1.
            grid.Children.Add(Place(new Label { Text = AppResources.Months, FontSize = MicroFontSize, VerticalTextAlignment = TextAlignment.Center }, 0, 0));
            grid.Children.Add(Place(new Label { Text = AppResources.Month_Year, FontSize = MicroFontSize, VerticalTextAlignment = TextAlignment.Center }, 1, 0));
            grid.Children.Add(Place(new Label { Text = AppResources.ShortCorrosionRate_abbreviation, VerticalTextAlignment = TextAlignment.Center }, 2, 0));
            grid.Children.Add(Place(new Label { Text = AppResources.LongCorrosionRate_abbreviation, VerticalTextAlignment = TextAlignment.Center }, 3, 0));

            var monthsEntry = new CustomEntry
            {
                Keyboard = Keyboard.Numeric,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Pressing the keyboard return key runs CalculateNewMonthsCommand. Entry text binds
            // two-way by default, so the typed month count reaches Months before the command runs.
            monthsEntry.SetBinding(Entry.ReturnCommandProperty, "CalculateNewMonthsCommand");
            monthsEntry.SetBinding(Entry.TextProperty, "Months");

            grid.Children.Add(Place(new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(8),
                Content = monthsEntry
            }, 0, 1));

            return grid;
        }

        /// <summary>
        /// Returns a result cell already placed at the given row in column 1.
        /// </summary>
        private static Frame CreateResultFrame(string valuePath, int row)
        {
            var indicator = new ActivityIndicator
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Color = (Color)Application.Current.Resources["NavigationPrimary"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            // The indicator spins while Loading is true.
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "Loading");

            var valueLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            return Place(new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(4),
                BackgroundColor = Color.Transparent,
                Content = new Grid { Children = { indicator, valueLabel } }
            }, row, 1);
        }

        /// <summary>
        /// Returns a horizontal strip in column 2 whose children BindableLayout generates from the
        /// collection at periodsPath.
        /// </summary>
        private static StackLayout CreatePeriodsLayout(string periodsPath, int row, int rowSpan)
        {
            var periods = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(periods, 2);
            Grid.SetRow(periods, row);
            // The row span defaults to 1, so it is set only for larger spans.
            if (rowSpan > 1)
                Grid.SetRowSpan(periods, rowSpan);
            periods.SetBinding(BindableLayout.ItemsSourceProperty, periodsPath);
            return periods;
        }

        /// <summary>
        /// Queried from the platform on every access rather than cached.
        /// </summary>
        private static double MicroFontSize => Device.GetNamedSize(NamedSize.Micro, typeof(Label));

        /// <summary>
        /// Sets grid position with the row before the column and returns the same view, so
        /// placement can happen inline inside Children.Add. For example, Place(frame, 2, 1) puts
        /// the frame in row 2, column 1 with span 1. It is constrained to BindableObject because
        /// Grid's position properties are attached bindable properties.
        /// </summary>
        private static T Place<T>(T view, int row, int column, int columnSpan = 1) where T : BindableObject
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (columnSpan > 1)
                Grid.SetColumnSpan(view, columnSpan);
            return view;
        }
    }
}
