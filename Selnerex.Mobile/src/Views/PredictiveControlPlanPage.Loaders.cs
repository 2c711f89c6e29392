/*
 * Builds, in code, the row template for the plan list. Each row is a rounded frame holding a
 * six-column grid: the row's index, the part name, the RER count, two columns of per-method items,
 * and the percentage advance. A visual state group on that frame turns it and four named inner
 * frames green when the row is selected. Because the template reads `root.Converter` and
 * `root.collectionView` while it builds, `root` must be set, and the converters must be in the
 * page resources, before the first row is created.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanPage
    {
        /// <summary>
        /// Fields the page's layout code fills; `collectionView` is captured as a converter
        /// parameter each time a row is built.
        /// </summary>
        private Frame ChartFrame;
        private SfChart Chart;
        private PieSeries pieSeries;
        private CollectionView collectionView;

        /// <summary>
        /// A converter InitializeComponent (.Layout) put in the page's resources.
        /// </summary>
        private IValueConverter Converter(string key) => (IValueConverter)Resources[key];

        /// <summary>
        /// Loader of a plan row, set by InitializeComponent (.Layout): its number in the list, the part, its RER count,
        /// its methods' badges and advances (.MethodTemplates) and its progress; a selected row turns its frames green.
        /// </summary>
        private sealed class PlanItemTemplateLoader
        {
            internal PredictiveControlPlanPage root;

            internal object LoadDataTemplate()
            {
                // The outer grid with a fixed 60-unit row gives every row the same height.
                var rootGrid = new Grid { MinimumHeightRequest = 40 };
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = 60 });
                INameScope nameScope = new NameScope();
                // The name scope lets the Selected setters' `TargetName` values be resolved
                // against the frames registered below.
                NameScope.SetNameScope(rootGrid, nameScope);
                var cell = new Frame { Padding = 0, BorderColor = Color.LightGray, CornerRadius = 8, HasShadow = false };

                var green = Color.FromHex("#00FF99");
                var selected = new VisualState { Name = "Selected" };
                selected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = green });
                // Each named frame also gets the green background, so the Selected state covers
                // the inner frames as well as the cell itself.
                foreach (var name in new[] { "frame1", "frame2", "frame3", "frame4" })
                {
                    selected.Setters.Add(new Setter { TargetName = name, Property = VisualElement.BackgroundColorProperty, Value = green });
                }
                // The Normal state resets only the cell, not the named frames.
                var normal = new VisualState { Name = "Normal" };
                normal.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
                var states = new VisualStateGroup { Name = "CommonStates" };
                states.States.Add(selected);
                states.States.Add(normal);
                VisualStateManager.GetVisualStateGroups(cell).Add(states);

                var grid = new Grid { ColumnSpacing = 0 };
                // Widths are 20, 2*, 30, *, *, *, so the star columns share whatever the two fixed
                // columns leave. For example, 370 units wide leaves 320 of star space: 128 for the
                // part name and 64 for each of the last three columns.
                foreach (var width in new[] { new GridLength(20), new GridLength(2, GridUnitType.Star), new GridLength(30), GridLength.Star, GridLength.Star, GridLength.Star })
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
                }
                var index = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, Margin = 0 };
                // Binding to "." passes the whole row item, and the list itself is the parameter,
                // so the converter computes the row's number from the item and the list.
                index.SetBinding(Label.TextProperty, new Binding(".", converter: root.Converter("CollectionViewToIndex"), converterParameter: root.collectionView));
                grid.Children.Add(index, 0, 0);

                var partName = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = 12, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(5, 0) };
                partName.SetBinding(Label.TextProperty, "PartName");
                var frame1 = new Frame { Padding = 0, CornerRadius = 0, BorderColor = Color.LightGray, HasShadow = false, Content = partName };
                grid.Children.Add(frame1, 1, 0);

                var rer = new Label { HorizontalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
                rer.SetBinding(Label.TextProperty, "AmountRer");
                // The text colour and, below, `frame2`'s background come from converters that get
                // the whole item plus this row's outer frame as their parameter.
                rer.SetBinding(Label.TextColorProperty, new Binding(".", converter: root.Converter("CellTextColorStyle"), converterParameter: cell));
                var frame2 = new Frame
                {
                    CornerRadius = 0, BorderColor = Color.LightGray, VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(-1, 0),
                    Padding = 0, HorizontalOptions = LayoutOptions.FillAndExpand, HasShadow = false, Content = rer
                };
                frame2.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: root.Converter("CellRerStyle"), converterParameter: cell));
                grid.Children.Add(frame2, 2, 0);

                // Column 3 shows each method through the inspection-method template, and column 4
                // shows the same list through the advance template.
                var frame3 = new Frame { Padding = 0, CornerRadius = 0, Margin = 1, HasShadow = false, Content = Methods(root.CreateInspectionMethodTemplate()) };
                grid.Children.Add(frame3, 3, 0);
                grid.Children.Add(new Frame { Padding = 0, CornerRadius = 0, Margin = 0, BorderColor = Color.LightGray, HasShadow = false, Content = Methods(root.CreateAdvanceTemplate()) }, 4, 0);

                var advance = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, FontSize = 12 };
                // F1 keeps one decimal place, so 42.37 shows as "42.4".
                advance.SetBinding(Label.TextProperty, "PercentageAdvance", stringFormat: "{0:F1}");
                var frame4 = new Frame { Padding = 0, CornerRadius = 0, Margin = 3, HasShadow = false, Content = advance };
                grid.Children.Add(frame4, 5, 0);

                // The names must match the strings in the loop above; a misspelt name leaves that
                // frame's setter with no target.
                nameScope.RegisterName("frame1", frame1);
                nameScope.RegisterName("frame2", frame2);
                nameScope.RegisterName("frame3", frame3);
                nameScope.RegisterName("frame4", frame4);
                cell.Content = grid;
                rootGrid.Children.Add(cell);
                return rootGrid;
            }

            /// <summary>
            /// The row's methods, one item of the template each.
            /// </summary>
            private static StackLayout Methods(DataTemplate template)
            {
                var methods = new StackLayout { VerticalOptions = LayoutOptions.Center, Spacing = 0, HorizontalOptions = LayoutOptions.Center };
                // `Methods` is read from the row item, and the layout creates one child per entry,
                // all at once.
                methods.SetBinding(BindableLayout.ItemsSourceProperty, "Methods");
                BindableLayout.SetItemTemplate(methods, template);
                return methods;
            }
        }
    }
}
