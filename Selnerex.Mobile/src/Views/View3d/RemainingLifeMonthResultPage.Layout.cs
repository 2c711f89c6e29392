/*
 * Builds the page entirely in code as a scrolling stack. The stack holds two sections of the same
 * shape, each with a title band, a colour legend with corrosion-rate thresholds and a
 * month/thickness grid, and ends with a close button. Every displayed value, command and busy
 * state is a binding path resolved against the page's BindingContext. The two sections differ only
 * in their title, legend border, date path, calculated-value paths and the template factories that
 * render corrosion periods. The factories are passed to CreateMonthThicknessFrame, which wraps
 * each in a DataTemplate for a bindable period list.
 */
using System;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Converters;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class RemainingLifeMonthResultPage : ContentPage
    {
        public RemainingLifeMonthResultPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the page's Resources with a dictionary registering the two converters under the
        /// keys cellStyleConverter and cellTextConverter. Then it assembles the sections top to
        /// bottom: the first section fixes the date frame height and the second centres the date
        /// label instead.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "cellStyleConverter", new CellStyleConverter() },
                { "cellTextConverter", new CellStyleTextConverter() }
            };
            BackgroundColor = Color.White;

            var layout = new StackLayout { Padding = new Thickness(10), Spacing = 15 };

            layout.Children.Add(CreateTitleFrame(Color.FromHex("#A7F3D0"), AppResources.UsingMinASME));
            layout.Children.Add(CreateLegendFrame(Color.LightGray));
            layout.Children.Add(CreateMonthThicknessFrame(
                "MinAsmeDate", true, "CalculatedTCC", "CalculatedTCL",
                LoadMinAsmeTccPeriodTemplate, LoadMinAsmeTclPeriodTemplate));

            layout.Children.Add(CreateTitleFrame(Color.FromHex("#DDD6FF"), AppResources.UsingMinASMEFS));
            layout.Children.Add(CreateLegendFrame(Color.FromHex("#EAEAEA")));
            layout.Children.Add(CreateMonthThicknessFrame(
                "MinAsmeFsDate", false, "CalculatedTCCFs", "CalculatedTCLFs",
                LoadMinAsmeFsTccPeriodTemplate, LoadMinAsmeFsTclPeriodTemplate));

            var closeButton = new Button
            {
                Text = AppResources.Close,
                BackgroundColor = Color.FromHex("#E53E3E"),
                TextColor = Color.White,
                CornerRadius = 6
            };
            closeButton.SetBinding(Button.CommandProperty, "ClosePageCommand");
            layout.Children.Add(closeButton);

            Content = new ScrollView { Content = layout };
        }

        private static Frame CreateTitleFrame(Color backgroundColor, string text)
        {
            return new Frame
            {
                BackgroundColor = backgroundColor,
                HasShadow = false,
                CornerRadius = 6,
                Content = new Label { Text = text, FontAttributes = FontAttributes.Bold }
            };
        }

        /// <summary>
        /// Puts a bold "Setting" caption to the left of the legend grid inside a bordered frame;
        /// only the border colour varies between the two sections.
        /// </summary>
        private static Frame CreateLegendFrame(Color borderColor)
        {
            var content = new StackLayout { Orientation = StackOrientation.Horizontal };
            content.Children.Add(new Label
            {
                Text = "Setting",
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            });
            content.Children.Add(CreateLegendGrid());

            return new Frame
            {
                HasShadow = false,
                Padding = new Thickness(10, 5),
                CornerRadius = 6,
                BorderColor = borderColor,
                Content = content
            };
        }

        /// <summary>
        /// Lays out a 3-row by 9-column grid of auto-sized cells. Row 1 holds the coloured scale in
        /// columns 0, 1, 3, 5, 7 and 8. Rows 0 and 2 hold captions and bound threshold values, each
        /// spanning two columns starting at 2, 4 and 6, so each one sits near the join between two
        /// bars.
        /// </summary>
        private static Grid CreateLegendGrid()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0)
            };
            for (int i = 0; i < 3; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            for (int i = 0; i < 9; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            var red = Color.FromHex("#EF1B1B");
            var yellow = Color.FromHex("#EFDA1B");
            var green = Color.FromHex("#30EF1B");
            var blue = Color.FromHex("#1466E1");

            // Min spans columns 2–3: it starts just after the red bar and covers the yellow bar's
            // column. The negative offset pulls it left toward the red/yellow join.
            AddToGrid(grid, CreateLegendCaption("Min", -15), 0, 2, 2);
            AddToGrid(grid, CreateLegendCaption("Alert", -12), 0, 4, 2);
            AddToGrid(grid, CreateLegendCaption("Nominal", -15), 0, 6, 2);

            // The dots cap both ends of the scale and are nudged 5 units toward their bars: +5 at
            // the left end, -5 at the right.
            AddToGrid(grid, CreateLegendDot(red, 5), 1, 0);
            AddToGrid(grid, CreateLegendBar(red), 1, 1);
            AddToGrid(grid, CreateLegendBar(green), 1, 5);
            AddToGrid(grid, CreateLegendBar(yellow), 1, 3);
            AddToGrid(grid, CreateLegendBar(blue), 1, 7);
            AddToGrid(grid, CreateLegendDot(blue, -5), 1, 8);

            AddToGrid(grid, CreateLegendValue("RateCorrosion.Min", -5), 2, 2, 2);
            AddToGrid(grid, CreateLegendValue("RateCorrosion.Alert", -2), 2, 4, 2);
            AddToGrid(grid, CreateLegendValue("RateCorrosion.Nominal", -5), 2, 6, 2);

            return grid;
        }

        /// <summary>
        /// TranslationX only moves the rendered label; the grid still sizes and places the cell as
        /// if it were not shifted.
        /// </summary>
        private static Label CreateLegendCaption(string text, double translationX)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TranslationX = translationX
            };
        }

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

        private static BoxView CreateLegendBar(Color color)
        {
            return new BoxView
            {
                Color = color,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Text comes from a binding such as RateCorrosion.Min, so the threshold number updates
        /// whenever the bound object raises a change for that path.
        /// </summary>
        private static Label CreateLegendValue(string path, double translationX)
        {
            var label = new Label { TranslationX = translationX };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Builds a grid with columns of auto, 45 and auto width and four rows of 45 units each.
        /// Column 0 holds captions, column 1 holds the months entry, the date and the two
        /// calculated values, and column 2 holds the period lists. The TCC period list spans rows
        /// 0–2, and the TCL list sits in row 3 beside the long-rate value.
        /// </summary>
        private static Frame CreateMonthThicknessFrame(string datePath, bool fixedDateHeight,
            string tccPath, string tclPath, Func<object> loadTccTemplate, Func<object> loadTclTemplate)
        {
            var content = new StackLayout { Spacing = 10 };
            content.Children.Add(new Label { Text = AppResources.MonthThickness, FontAttributes = FontAttributes.Bold });

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            for (int i = 0; i < 4; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            }

            var microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            AddToGrid(grid, new Label { Text = AppResources.Months, FontSize = microSize, VerticalTextAlignment = TextAlignment.Center }, 0, 0);
            AddToGrid(grid, new Label { Text = AppResources.Month_Year, FontSize = microSize, VerticalTextAlignment = TextAlignment.Center }, 1, 0);
            AddToGrid(grid, new Label { Text = AppResources.ShortCorrosionRate_abbreviation, VerticalTextAlignment = TextAlignment.Center }, 2, 0);
            AddToGrid(grid, new Label { Text = AppResources.LongCorrosionRate_abbreviation, VerticalTextAlignment = TextAlignment.Center }, 3, 0);

            var monthsEntry = new CustomEntry
            {
                Keyboard = Keyboard.Numeric,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Pressing return in the entry runs CalculateNewMonthsCommand. The text is bound to
            // Months, which Entry binds two-way by default, so the typed value reaches the bound
            // object before the command runs.
            monthsEntry.SetBinding(Entry.ReturnCommandProperty, "CalculateNewMonthsCommand");
            monthsEntry.SetBinding(Entry.TextProperty, "Months");
            AddToGrid(grid, new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(8),
                Content = monthsEntry
            }, 0, 1);

            var dateLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The custom format includes the space after the colon, so the date renders as a space
            // followed by a two-digit month, a slash and a two-digit year.
            dateLabel.SetBinding(Label.TextProperty, datePath, stringFormat: "{0: MM/yy}");
            var dateFrame = new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Content = dateLabel
            };
            // When true, the frame is fixed at 45 units, matching the row height; otherwise the
            // frame keeps its natural size and only the label is centred vertically.
            if (fixedDateHeight)
            {
                dateFrame.HeightRequest = 45;
            }
            else
            {
                dateLabel.VerticalOptions = LayoutOptions.Center;
            }
            AddToGrid(grid, dateFrame, 1, 1);

            AddToGrid(grid, CreateCalculatedFrame(tccPath), 2, 1);
            AddToGrid(grid, CreateCalculatedFrame(tclPath), 3, 1);

            // The arguments are row 0, column 2, column span 1 and row span 3, so the TCC periods
            // cover the months, date and short-rate rows.
            AddToGrid(grid, CreatePeriodsLayout("RateCorrosion.TCC.Periods", new DataTemplate(loadTccTemplate)), 0, 2, 1, 3);
            AddToGrid(grid, CreatePeriodsLayout("RateCorrosion.TCL.Periods", new DataTemplate(loadTclTemplate)), 3, 2);

            content.Children.Add(grid);

            return new Frame
            {
                HasShadow = false,
                CornerRadius = 6,
                BackgroundColor = Color.FromHex("#EAEAEA"),
                Content = content
            };
        }

        /// <summary>
        /// Stacks a spinner and a value label in the same single cell, so the spinner overlays the
        /// value while Loading is true. The colour lookup needs a Color stored in the application
        /// resources under NavigationPrimary; the indexer or cast fails otherwise.
        /// </summary>
        private static Frame CreateCalculatedFrame(string valuePath)
        {
            var indicator = new ActivityIndicator
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Color = (Color)Application.Current.Resources["NavigationPrimary"],
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "Loading");

            var valueLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            var content = new Grid();
            content.Children.Add(indicator);
            content.Children.Add(valueLabel);

            return new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(4),
                BackgroundColor = Color.Transparent,
                Content = content
            };
        }

        /// <summary>
        /// BindableLayout creates one child per item in the bound collection from the template,
        /// laid out horizontally. An empty or null collection leaves the stack with no children.
        /// </summary>
        private static StackLayout CreatePeriodsLayout(string periodsPath, DataTemplate itemTemplate)
        {
            var periods = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The ItemsSource binding is set before the template. Both are in place by the time
            // the page receives a BindingContext, so items are generated with the right template.
            periods.SetBinding(BindableLayout.ItemsSourceProperty, periodsPath);
            BindableLayout.SetItemTemplate(periods, itemTemplate);
            return periods;
        }

        /// <summary>
        /// Sets row and column, then applies spans only when they differ from 1, which is already
        /// the grid default. Note that the column span comes before the row span in the parameter
        /// order.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1, int rowSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (columnSpan != 1)
            {
                Grid.SetColumnSpan(view, columnSpan);
            }
            if (rowSpan != 1)
            {
                Grid.SetRowSpan(view, rowSpan);
            }
            grid.Children.Add(view);
        }
    }
}
