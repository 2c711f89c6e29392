/*
 * Builds the remaining-life page in code for a trend view model instead of from markup.
 * InitializeComponent stacks a header, a corrosion-rate grid whose pickers all list "Projects",
 * and two period sections inside one vertical scroll. Both sections bind to the same "Periods"
 * list; each scrolls sideways and gets its item template through a small loader class.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Resources;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemainingLifePage : ContentPage
    {
        #region Private Members

        /// <summary>
        /// Filled in code with the item template set from the "Periods" binding; one column per
        /// period, laid out horizontally.
        /// </summary>
        private StackLayout PeriodsStack;
        /// <summary>
        /// Shows the same "Periods" items as PeriodsStack, laid out by the safety-factor template.
        /// </summary>
        private StackLayout PeriodsFsStack;

        #endregion Private Members

        /// <summary>
        /// The remaining-life tab of TrendTabPage; it shows the view model of the trend tab.
        /// </summary>
        public RemainingLifePage(TrendViewModel viewModel)
        {
            InitializeComponent();
            // Setting the context after the tree exists lets it flow down to every bound view at
            // once.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Builds the page in code: header, corrosion-rate grid, then two remaining-life sections
        /// bound to the same "Periods" source.
        /// </summary>
        private void InitializeComponent()
        {
            var pageContent = new StackLayout();
            var pageScroll = new ScrollView();

            PeriodsStack = new StackLayout { StyleId = "PeriodsStack" };
            PeriodsFsStack = new StackLayout { StyleId = "PeriodsFsStack" };

            Title = AppResources.RemainingLife;

            // Page header
            var headerLabel = new Label
            {
                Text = AppResources.RemainingLife_VR_,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            pageContent.Children.Add(new StackLayout
            {
                BackgroundColor = Color.FromHex("#D9CF8F"),
                Children = { headerLabel }
            });

            // Last measurement
            var lastMeasurementStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            lastMeasurementStack.Children.Add(new Label { Text = AppResources.LastMeasurement_, HorizontalOptions = LayoutOptions.Center });
            lastMeasurementStack.Children.Add(CreateBoundLabel("LastMeasurement.Value", null));
            lastMeasurementStack.Children.Add(CreateBoundLabel("MeasureUnitShortName", null));
            lastMeasurementStack.Children.Add(CreateBoundLabel("LastMeasurement.Date", "{0:MMM/yyyy}"));
            pageContent.Children.Add(lastMeasurementStack);

            pageContent.Children.Add(CreateSeparator());
            pageContent.Children.Add(new Label { Text = AppResources.CorrosionRate, HorizontalOptions = LayoutOptions.Center });
            pageContent.Children.Add(CreateSeparator());

            // Corrosion rates
            var corrosionGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            for (int i = 0; i < 8; i++)
                corrosionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            corrosionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            corrosionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            corrosionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            corrosionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            corrosionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            AddToGrid(corrosionGrid, CreateBoldLabel(AppResources.Point), 0, 0, 4, 1);
            AddToGrid(corrosionGrid, CreateBoldLabel(AppResources.Since_), 0, 2);
            AddToGrid(corrosionGrid, CreateBoldLabel(AppResources.Until_), 0, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("MeasureUnitShortNameMonth", null), 0, 4);

            AddToGrid(corrosionGrid, CreateCenteredLabel(AppResources.ShortCorrosionRate_abbreviation), 1, 1);
            AddToGrid(corrosionGrid, CreateCenteredLabel(AppResources.LongCorrosionRate_abbreviation), 2, 1);
            AddToGrid(corrosionGrid, CreateCenteredLabel(AppResources.EmpiricalCorrosionRate_abbreviation), 3, 1);

            AddToGrid(corrosionGrid, CreatePickerFrame("DateTccInit", AppResources.Start), 1, 2);
            AddToGrid(corrosionGrid, CreatePickerFrame("DateTccEnd", AppResources.End), 1, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("DateTccValue", "{0:F2}"), 1, 4);

            AddToGrid(corrosionGrid, CreatePickerFrame("DateTclInit", AppResources.Start), 2, 2);
            AddToGrid(corrosionGrid, CreatePickerFrame("DateTclEnd", AppResources.End), 2, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("DateTclValue", "{0:F2}"), 2, 4);

            AddToGrid(corrosionGrid, CreatePickerFrame("DateTceInit", AppResources.Start), 3, 2);
            AddToGrid(corrosionGrid, CreatePickerFrame("DateTceEnd", AppResources.End), 3, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("DateTceValue", "{0:F2}"), 3, 4);

            AddToGrid(corrosionGrid, CreateSeparator(), 4, 0, 1, 5);

            AddToGrid(corrosionGrid, CreateBoldLabel(AppResources.Level), 5, 0, 2, 1);
            AddToGrid(corrosionGrid, CreateCenteredLabel("TCC-PN"), 5, 1);
            AddToGrid(corrosionGrid, CreateCenteredLabel("TCL-PN"), 6, 1);

            AddToGrid(corrosionGrid, CreatePickerFrame("DateTccPnInit", AppResources.Start), 5, 2);
            AddToGrid(corrosionGrid, CreatePickerFrame("DateTccPnEnd", AppResources.End), 5, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("DateTccPnValue", "{0:F2}"), 5, 4);

            AddToGrid(corrosionGrid, CreatePickerFrame("DateTclPnInit", AppResources.Start), 6, 2);
            AddToGrid(corrosionGrid, CreatePickerFrame("DateTclPnEnd", AppResources.End), 6, 3);
            AddToGrid(corrosionGrid, CreateValueFrame("DateTclPnValue", "{0:F2}"), 6, 4);

            pageContent.Children.Add(corrosionGrid);

            // Remaining life using minimum thickness
            pageContent.Children.Add(CreateSectionHeader(AppResources.UsingMinASME, "#A4C7BA"));

            var projectGrid = new Grid
            {
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.Center
            };
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            projectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            AddToGrid(projectGrid, CreateBoldLabel(AppResources.Since_), 0, 0);
            AddToGrid(projectGrid, CreateBoldLabel(AppResources.Until_), 0, 1);
            AddToGrid(projectGrid, CreatePickerFrame("ProjectInit", AppResources.Start), 1, 0);
            AddToGrid(projectGrid, CreatePickerFrame("ProjectEnd", AppResources.End), 1, 1);
            pageContent.Children.Add(projectGrid);

            pageContent.Children.Add(CreateLegend("RemainingLifeTmlPoint.Min"));

            var periodsSection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(10, 0)
            };
            periodsSection.Children.Add(CreatePeriodsHeader(
                AppResources.ShortCorrosionRate_abbreviation,
                AppResources.LongCorrosionRate_abbreviation,
                "TccPn",
                "TclPn"));
            var periodsScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            PeriodsStack.Orientation = StackOrientation.Horizontal;
            PeriodsStack.SetBinding(BindableLayout.ItemsSourceProperty, "Periods");
            PeriodsStack.IsClippedToBounds = true;
            var periodsTemplateLoader = new PeriodsTemplate { root = this };
            var periodsTemplate = new DataTemplate(periodsTemplateLoader.LoadDataTemplate);
            periodsTemplateLoader.parentValues = new object[] { periodsTemplate, PeriodsStack, periodsScroll, periodsSection, pageContent, pageScroll, this };
            BindableLayout.SetItemTemplate(PeriodsStack, periodsTemplate);
            periodsScroll.Content = PeriodsStack;
            periodsSection.Children.Add(periodsScroll);
            pageContent.Children.Add(periodsSection);

            pageContent.Children.Add(CreateButtonsGrid());

            // Remaining life using minimum thickness with safety factor
            pageContent.Children.Add(CreateSectionHeader(AppResources.UsingMinASMEFS, "#ACB1CE"));

            pageContent.Children.Add(CreateLegend("RemainingLifeTmlPoint.MinWithFs"));

            var periodsFsSection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(10, 0)
            };
            periodsFsSection.Children.Add(CreatePeriodsHeader("TccFs", "TclFs", "TccPnFs", "TclPnFs"));
            var periodsFsScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal };
            PeriodsFsStack.Orientation = StackOrientation.Horizontal;
            PeriodsFsStack.SetBinding(BindableLayout.ItemsSourceProperty, "Periods");
            PeriodsFsStack.IsClippedToBounds = true;
            var periodsFsTemplateLoader = new PeriodsFsTemplate { root = this };
            var periodsFsTemplate = new DataTemplate(periodsFsTemplateLoader.LoadDataTemplate);
            periodsFsTemplateLoader.parentValues = new object[] { periodsFsTemplate, PeriodsFsStack, periodsFsScroll, periodsFsSection, pageContent, pageScroll, this };
            BindableLayout.SetItemTemplate(PeriodsFsStack, periodsFsTemplate);
            periodsFsScroll.Content = PeriodsFsStack;
            periodsFsSection.Children.Add(periodsFsScroll);
            pageContent.Children.Add(periodsFsSection);

            pageContent.Children.Add(CreateButtonsGrid());

            pageScroll.Content = pageContent;
            Content = pageScroll;

            void AddToGrid(Grid grid, View view, int row, int column, int rowSpan = 1, int columnSpan = 1)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                if (rowSpan != 1)
                    Grid.SetRowSpan(view, rowSpan);
                if (columnSpan != 1)
                    Grid.SetColumnSpan(view, columnSpan);
                grid.Children.Add(view);
            }

            Label CreateBoundLabel(string path, string format)
            {
                var label = new Label { HorizontalOptions = LayoutOptions.Center };
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                return label;
            }

            Label CreateBoldLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            Label CreateCenteredLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            BoxView CreateSeparator()
            {
                return new BoxView
                {
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Color = Color.Gray
                };
            }

            StackLayout CreateSectionHeader(string text, string color)
            {
                var label = new Label
                {
                    Text = text,
                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center
                };
                return new StackLayout
                {
                    BackgroundColor = Color.FromHex(color),
                    Children = { label }
                };
            }

            Frame CreatePickerFrame(string selectedItemPath, string title)
            {
                var picker = new Picker
                {
                    HeightRequest = 40,
                    FontSize = 12
                };
                picker.SetBinding(Picker.ItemsSourceProperty, "Projects");
                picker.SetBinding(Picker.SelectedItemProperty, selectedItemPath);
                picker.ItemDisplayBinding = new Binding("InitDate", stringFormat: "{0:MMM/yyyy}");
                picker.Title = title;

                return new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromHex("#DEDEDE"),
                    CornerRadius = 5,
                    VerticalOptions = LayoutOptions.Center,
                    Content = picker
                };
            }

            Frame CreateValueFrame(string path, string format)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White
                };
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));

                return new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 20, 0),
                    Padding = new Thickness(5),
                    BackgroundColor = Color.FromHex("#757E8A"),
                    CornerRadius = 5,
                    VerticalOptions = LayoutOptions.Center,
                    Content = label
                };
            }

            BoxView CreateLegendDot(string color, double translationX)
            {
                return new BoxView
                {
                    Color = Color.FromHex(color),
                    HeightRequest = 10,
                    WidthRequest = 10,
                    TranslationX = translationX,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = new CornerRadius(10)
                };
            }

            BoxView CreateLegendBar(string color)
            {
                return new BoxView
                {
                    Color = Color.FromHex(color),
                    HeightRequest = 10,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 50,
                    HorizontalOptions = LayoutOptions.Center
                };
            }

            BoxView CreateLegendTick()
            {
                return new BoxView
                {
                    Color = Color.Gray,
                    HeightRequest = 18,
                    WidthRequest = 3,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = new CornerRadius(10)
                };
            }

            Grid CreateLegend(string minPath)
            {
                var legend = new Grid
                {
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0)
                };
                legend.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                legend.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                for (int i = 0; i < 9; i++)
                    legend.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                AddToGrid(legend, CreateLegendDot("#EF1B1B", 5), 0, 0);
                AddToGrid(legend, CreateLegendBar("#EF1B1B"), 0, 1);
                AddToGrid(legend, CreateLegendTick(), 0, 2);
                AddToGrid(legend, CreateLegendBar("#EFDA1B"), 0, 3);
                AddToGrid(legend, CreateLegendTick(), 0, 4);
                AddToGrid(legend, CreateLegendBar("#30EF1B"), 0, 5);
                AddToGrid(legend, CreateLegendTick(), 0, 6);
                AddToGrid(legend, CreateLegendBar("#1466E1"), 0, 7);
                AddToGrid(legend, CreateLegendDot("#1466E1", -5), 0, 8);

                var nominalLabel = new Label();
                nominalLabel.SetBinding(Label.TextProperty, "RemainingLifeTmlPoint.Nominal");
                AddToGrid(legend, nominalLabel, 1, 6, 1, 2);

                var alertLabel = new Label();
                alertLabel.SetBinding(Label.TextProperty, "RemainingLifeTmlPoint.Alert");
                AddToGrid(legend, alertLabel, 1, 4, 1, 2);

                var minLabel = new Label { TranslationX = -5 };
                minLabel.SetBinding(Label.TextProperty, minPath);
                AddToGrid(legend, minLabel, 1, 2, 1, 2);

                return legend;
            }

            Frame CreateHeaderFrame(int row, Label label)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 0),
                    BackgroundColor = Color.FromHex("#757E8A"),
                    Content = label
                };
                Grid.SetRow(frame, row);
                return frame;
            }

            Label CreateHeaderLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            Grid CreatePeriodsHeader(string third, string fourth, string fifth, string sixth)
            {
                var header = new Grid();
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

                header.Children.Add(CreateHeaderFrame(0, CreateHeaderLabel(AppResources.Month)));

                var dateLabel = new Label
                {
                    Text = AppResources.Date,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                header.Children.Add(CreateHeaderFrame(1, dateLabel));

                header.Children.Add(CreateHeaderFrame(2, CreateHeaderLabel(third)));
                header.Children.Add(CreateHeaderFrame(3, CreateHeaderLabel(fourth)));
                header.Children.Add(CreateHeaderFrame(4, CreateHeaderLabel(fifth)));
                header.Children.Add(CreateHeaderFrame(5, CreateHeaderLabel(sixth)));

                return header;
            }

            Grid CreateButtonsGrid()
            {
                var buttons = new Grid { Margin = new Thickness(10, 0) };
                buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                buttons.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

                var printButton = new Button
                {
                    Text = AppResources.Print,
                    BackgroundColor = Color.FromHex("#3182CE"),
                    TextColor = Color.White
                };
                Grid.SetColumn(printButton, 0);
                buttons.Children.Add(printButton);

                var saveButton = new Button
                {
                    Text = AppResources.Save,
                    BackgroundColor = Color.FromHex("#45BF93"),
                    TextColor = Color.White
                };
                Grid.SetColumn(saveButton, 1);
                buttons.Children.Add(saveButton);

                return buttons;
            }
        }

        /// <summary>
        /// Period columns against the minimum: the template of RemainingLifePage.PeriodTemplate.
        /// </summary>
        private sealed class PeriodsTemplate
        {
            internal object[] parentValues;
            internal RemainingLifePage root;

            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }

        /// <summary>
        /// Period columns against the minimum with safety factor: the template of
        /// RemainingLifePage.PeriodFsTemplate.
        /// </summary>
        private sealed class PeriodsFsTemplate
        {
            /// <summary>
            /// Set in InitializeComponent to the template followed by its ancestors, innermost
            /// first, ending at the page.
            /// </summary>
            internal object[] parentValues;
            internal RemainingLifePage root;

            /// <summary>
            /// Each call runs the template factory afresh, so every period gets its own new column
            /// grid.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadFsDataTemplate().CreateContent();
        }
    }
}
