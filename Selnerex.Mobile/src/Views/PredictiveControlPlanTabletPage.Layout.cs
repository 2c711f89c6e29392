/*
 * Builds the whole tablet layout of the predictive control plan page in code: a header with
 * project and equipment pickers beside a summary card (pie chart plus plan figures), a bar of
 * column titles, and a selectable, pull-to-refresh list of plan rows. Every value shown comes from
 * bindings by path name on the page's binding context, and no event handlers are attached here.
 * Selection, loading flags and data therefore all flow through the bound object. List rows come
 * from a DataTemplate whose loader is cf.LoadDataTemplate, which is handed the page and several of
 * these views through parentValues.
 */
namespace Selnerex.Mobile.Views
{
    using System;
    using System.Linq;
    using Selnerex.Mobile.Controls;
    using Selnerex.Mobile.Converters;
    using Selnerex.Mobile.Resources;
    using Syncfusion.SfChart.XForms;
    using Xamarin.Forms;

    public partial class PredictiveControlPlanTabletPage : ContentPage
    {
        /// <summary>
        /// These four views are kept in fields, unlike the other views built below, so they stay
        /// reachable after InitializeComponent returns; all four are assigned only inside
        /// InitializeComponent.
        /// </summary>
        private Frame ChartFrame;
        private SfChart Chart;
        private PieSeries pieSeries;
        private CollectionView collectionView;

        /// <summary>
        /// Creates every view, resource and binding of the page and only at the end assigns the
        /// finished tree to Content, so the page shows nothing until this method has run.
        /// </summary>
        private void InitializeComponent ()
        {
            // One platform-dependent micro size is shared by every label on the page, so the
            // summary card and the column titles scale together.
            double microFontSize = Device.GetNamedSize (NamedSize.Micro, typeof (Label));
            // The same border colour is reused by both picker frames and by ChartFrame so the
            // header boxes look alike.
            Color borderColor = Color.FromHex ("#E6E8EE");

            // This single collection is used twice: once as the "ChartColors" resource and once as
            // the pie series palette, so both always hold the same two colours.
            var chartColors = new ChartColorCollection
            {
                Color.FromHex ("#0069B4"),
                Color.FromHex ("#F0E94D")
            };

            // The converters are registered under keys so that resources looked up by key from
            // within the page can find them; the list rows are the likely consumers, since no code
            // here reads these keys.
            var pageResources = new ResourceDictionary
            {
                { "ChartColors", chartColors },
                { "CollectionViewToIndex", new CollectionViewToIndex () },
                { "CellRerStyle", new CellRerStyleConverter () },
                { "CellTextColorStyle", new CellStyleTextConverter () }
            };

            Title = AppResources.PredictiveControlPlanTitle;
            BackgroundColor = Color.White;
            // Adding a ResourceDictionary to Resources merges it into the page's dictionaries
            // instead of storing it under a key.
            Resources.Add (pageResources);

            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add (new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add (new VisualState { Name = "Normal" });
            commonStates.States.Add (selectedState);
            // A Style with no key added to Resources is an implicit style, so it applies to every
            // Grid inside the page that has no explicit Style, including header, summary,
            // column-title and row grids alike.
            var gridStyle = new Style (typeof (Grid));
            gridStyle.Setters.Add (new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } });
            Resources.Add (gridStyle);

            var mainLayout = new StackLayout { Margin = new Thickness (20), Spacing = 20 };

            // Two 5* columns split the width equally: on a 1000-unit-wide header, the pickers and
            // the summary card each get 500.
            var headerGrid = new Grid ();
            headerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (5, GridUnitType.Star) });

            // Both picker frames sit side by side in this horizontal stack; each uses
            // FillAndExpand, so they share the left half of the header.
            var pickersLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            // The grid has a single cell, so picker, arrow and activity indicator all overlap in
            // it; arrow and indicator are aligned to the end, which places them over the picker's
            // right edge.
            var projectGrid = new Grid ();
            projectGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            var projectPicker = new CustomPicker { Title = AppResources.SelectAProject, HorizontalOptions = LayoutOptions.FillAndExpand };
            // The picker lists the bound Projects, shows each item's ProjectName, and writes the
            // choice back to SelectedProject.
            projectPicker.SetBinding (Picker.ItemsSourceProperty, new Binding ("Projects", BindingMode.TwoWay));
            projectPicker.ItemDisplayBinding = new Binding ("ProjectName");
            projectPicker.SetBinding (Picker.SelectedItemProperty, new Binding ("SelectedProject"));
            projectGrid.Children.Add (projectPicker);
            var projectArrow = new SvgImageHelper { Margin = new Thickness (0), HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            projectArrow.SetValue (SvgImageHelper.SourceProperty, "picker_arrow.svg");
            projectGrid.Children.Add (projectArrow);
            var projectsIndicator = new ActivityIndicator { HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            // The indicator spins only while LoadingProjects is true; it occupies the same spot as
            // the arrow.
            projectsIndicator.SetBinding (ActivityIndicator.IsRunningProperty, new Binding ("LoadingProjects", BindingMode.TwoWay));
            projectGrid.Children.Add (projectsIndicator);
            var projectFrame = new Frame
            {
                Margin = new Thickness (0),
                Padding = new Thickness (5),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = projectGrid
            };
            pickersLayout.Children.Add (projectFrame);

            // Mirrors the project picker, but lists PlannedEquipmentsToShow by Name, writes to
            // SelectedEquipment and shows LoadingPlannedEquipments in its spinner.
            var equipmentGrid = new Grid ();
            equipmentGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            var equipmentPicker = new CustomPicker { Title = AppResources.SelectAEquipment, HorizontalOptions = LayoutOptions.FillAndExpand };
            equipmentPicker.SetBinding (Picker.ItemsSourceProperty, new Binding ("PlannedEquipmentsToShow", BindingMode.TwoWay));
            equipmentPicker.ItemDisplayBinding = new Binding ("Name");
            equipmentPicker.SetBinding (Picker.SelectedItemProperty, new Binding ("SelectedEquipment"));
            equipmentGrid.Children.Add (equipmentPicker);
            var equipmentArrow = new SvgImageHelper { Margin = new Thickness (0), HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            equipmentArrow.SetValue (SvgImageHelper.SourceProperty, "picker_arrow.svg");
            equipmentGrid.Children.Add (equipmentArrow);
            var equipmentsIndicator = new ActivityIndicator { HeightRequest = 25, WidthRequest = 25, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            equipmentsIndicator.SetBinding (ActivityIndicator.IsRunningProperty, new Binding ("LoadingPlannedEquipments", BindingMode.TwoWay));
            equipmentGrid.Children.Add (equipmentsIndicator);
            var equipmentFrame = new Frame
            {
                Margin = new Thickness (0),
                Padding = new Thickness (5),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = equipmentGrid
            };
            pickersLayout.Children.Add (equipmentFrame);

            headerGrid.Children.Add (pickersLayout, 0, 0);

            // Summary card grid: one 70-unit row and seven auto-width columns, used as 0 chart, 1
            // and 2 amount titles and values, 3 and 4 progress titles and values, 5 and 6 pending
            // titles and values.
            var summaryGrid = new Grid { IsClippedToBounds = true, VerticalOptions = LayoutOptions.Center, ColumnSpacing = 15 };
            for (int i = 0; i < 7; i++)
                summaryGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
            summaryGrid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (70) });

            var chartLayout = new StackLayout ();
            // Each slice takes its label from an item's Name and its size from Value in
            // PieSeriesData; touching a slice pulls it out from the pie.
            pieSeries = new PieSeries
            {
                EnableAnimation = true,
                ExplodeOnTouch = true,
                XBindingPath = "Name",
                GroupMode = PieGroupMode.Value,
                YBindingPath = "Value",
                ColorModel = new ChartColorModel { Palette = ChartColorPalette.Custom, CustomBrushes = chartColors }
            };
            pieSeries.SetBinding (ChartSeries.ItemsSourceProperty, new Binding ("PieSeriesData"));
            // The 70 by 70 size request matches the 70-unit row height of the summary grid.
            Chart = new SfChart
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 70,
                WidthRequest = 70
            };
            Chart.Series.Add (pieSeries);
            chartLayout.Children.Add (Chart);
            summaryGrid.Children.Add (chartLayout, 0, 0);

            var amountTitlesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            amountTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanTMLAmount, LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            amountTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanENDAmount, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            amountTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanGeneralProgress, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            summaryGrid.Children.Add (amountTitlesLayout, 1, 0);

            // Values are stacked in the same order as the titles to their left, so title and value
            // of each line share the same vertical position.
            var amountValuesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            var pointPlannedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointPlannedLabel.SetBinding (Label.TextProperty, "Plan.PointPlanned");
            amountValuesLayout.Children.Add (pointPlannedLabel);
            var endPlannedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endPlannedLabel.SetBinding (Label.TextProperty, "Plan.ENDPlanned");
            amountValuesLayout.Children.Add (endPlannedLabel);
            var percentageAdvanceLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            // The percentage is shown with one decimal and a percent sign: a PercentageAdvance of
            // 42.56 is displayed as "42.6%".
            percentageAdvanceLabel.SetBinding (Label.TextProperty, "Plan.PercentageAdvance", stringFormat: "{0:F1}%");
            amountValuesLayout.Children.Add (percentageAdvanceLabel);
            summaryGrid.Children.Add (amountValuesLayout, 2, 0);

            var progressTitlesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, Margin = new Thickness (0), Padding = new Thickness (0), HorizontalOptions = LayoutOptions.Start };
            progressTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanProgress, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            progressTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanProgress, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            progressTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanPendings, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            summaryGrid.Children.Add (progressTitlesLayout, 3, 0);

            var progressValuesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            var pointMeasuredLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointMeasuredLabel.SetBinding (Label.TextProperty, "Plan.PointMeasured");
            progressValuesLayout.Children.Add (pointMeasuredLabel);
            var endClosedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endClosedLabel.SetBinding (Label.TextProperty, "Plan.ENDClosed");
            progressValuesLayout.Children.Add (endClosedLabel);
            var generalPendingLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            generalPendingLabel.SetBinding (Label.TextProperty, "Plan.GeneralPending");
            progressValuesLayout.Children.Add (generalPendingLabel);
            summaryGrid.Children.Add (progressValuesLayout, 4, 0);

            // Only two bound values exist in this pair, so the third entry of each stack is an
            // empty label, giving these stacks three children like the other columns.
            var pendingTitlesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            pendingTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanPendings, LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            pendingTitlesLayout.Children.Add (new Label { Text = AppResources.PredictiveControlPlanPendings, LineBreakMode = LineBreakMode.WordWrap, FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            pendingTitlesLayout.Children.Add (new Label { Text = "", FontAttributes = FontAttributes.Bold, FontSize = microFontSize });
            summaryGrid.Children.Add (pendingTitlesLayout, 5, 0);

            var pendingValuesLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start };
            var pointPendingsLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointPendingsLabel.SetBinding (Label.TextProperty, "Plan.PointPendings");
            pendingValuesLayout.Children.Add (pointPendingsLabel);
            var endPendingLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endPendingLabel.SetBinding (Label.TextProperty, "Plan.ENDPercentedPending");
            pendingValuesLayout.Children.Add (endPendingLabel);
            pendingValuesLayout.Children.Add (new Label { HorizontalTextAlignment = TextAlignment.Start, Text = "", FontSize = microFontSize });
            summaryGrid.Children.Add (pendingValuesLayout, 6, 0);

            // The summary card is right-aligned in the header's second half and clips its content
            // to the frame's rounded corners.
            ChartFrame = new Frame
            {
                Padding = new Thickness (2),
                Margin = new Thickness (0),
                BorderColor = borderColor,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                CornerRadius = 7,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.End,
                Content = summaryGrid
            };
            headerGrid.Children.Add (ChartFrame, 1, 0);

            mainLayout.Children.Add (headerGrid);

            // The header columns must keep the same widths as the row layout in the row loader cf
            // (40, 2*, 50, 1*, 1*, 1*) or the titles drift away from the row values.
            var columnsGrid = new Grid ();
            // Column 0 is a fixed 40 units and column 2 a fixed 50; the remaining width is split
            // 2:1:1:1, so at 640 units wide the star columns get 220, 110, 110 and 110.
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (40) });
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) });
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (50) });
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
            columnsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
            // Each of the six labels fills one column in order; the first column's title is left
            // empty.
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Text = "" }, 0, 0);
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, Text = AppResources.Component }, 1, 0);
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Text = "RER" }, 2, 0);
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Text = AppResources.Activity }, 3, 0);
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Text = AppResources.Amount }, 4, 0);
            columnsGrid.Children.Add (new Label { FontSize = microFontSize, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, Text = "%" }, 5, 0);

            // The colour is read from the application's resources and cast, so the app dictionary
            // must contain "BackgroundCard" as a Color, or this line throws when the page is
            // built.
            var columnsFrame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["BackgroundCard"],
                CornerRadius = 7,
                Padding = new Thickness (8, 0),
                HasShadow = false,
                Margin = new Thickness (0),
                HeightRequest = 50,
                Content = columnsGrid
            };
            mainLayout.Children.Add (columnsFrame);

            // Rows are laid out vertically with 10 units between them.
            collectionView = new CollectionView
            {
                BackgroundColor = Color.Transparent,
                SelectionMode = Xamarin.Forms.SelectionMode.Single,
                ItemsLayout = new LinearItemsLayout (ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 }
            };
            // Single selection is pushed to SelectedPlannedActivity; with the Selected state
            // above, the selection itself is not shown visually.
            // The rows' x:Reference to collectionView resolves through the page's name scope.
            Xamarin.Forms.Internals.INameScope pageScope = new Xamarin.Forms.Internals.NameScope ();
            // A fresh name scope is attached to the page and collectionView is registered in it
            // before any row can be built, since the item template is only assigned further down.
            Xamarin.Forms.Internals.NameScope.SetNameScope (this, pageScope);
            pageScope.RegisterName ("collectionView", collectionView);
            collectionView.StyleId = "collectionView";
            // The chosen row is written to SelectedPlannedActivity, and the rows themselves come
            // from PlanList.
            collectionView.SetBinding (SelectableItemsView.SelectedItemProperty, "SelectedPlannedActivity");
            collectionView.SetBinding (ItemsView.ItemsSourceProperty, "PlanList");

            var refreshView = new RefreshView { Content = collectionView };
            // The refresh spinner follows IsBusy on the binding context; no refresh command is
            // bound here.
            refreshView.SetBinding (RefreshView.IsRefreshingProperty, "IsBusy");

            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness (0), Content = refreshView };

            // The template helper is given the page as root when it is created.
            var planItemTemplate = new cf { root = this };
            // DataTemplate calls LoadDataTemplate each time it needs new row content, so the
            // helper object outlives this method through the template.
            var itemTemplate = new DataTemplate (planItemTemplate.LoadDataTemplate);
            // The array has to be filled after itemTemplate exists because it contains it, and
            // before the template is assigned to collectionView, so parentValues is already set
            // when the view first asks for a row.
            planItemTemplate.parentValues = new object[] { itemTemplate, collectionView, refreshView, scrollView, mainLayout, this };
            collectionView.ItemTemplate = itemTemplate;

            // The scroll view takes all remaining vertical space under the header and the
            // column-title bar.
            mainLayout.Children.Add (scrollView);

            Content = mainLayout;
        }
    }
}
