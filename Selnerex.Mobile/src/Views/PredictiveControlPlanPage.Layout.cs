/*
 * Builds the page's controls in code and binds them to view-model property paths.
 */
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Converters;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanPage : ContentPage
    {
        /// <summary>
        /// The chart, series and list fields are only assigned once the whole tree is built.
        /// </summary>
        private void InitializeComponent()
        {
            var chartColors = new Syncfusion.SfChart.XForms.ChartColorCollection();
            chartColors.Add(Color.FromHex("#0069B4"));
            chartColors.Add(Color.FromHex("#F0E94D"));

            var pageResources = new ResourceDictionary();
            pageResources.Add("ChartColors", chartColors);
            pageResources.Add("CollectionViewToIndex", new CollectionViewToIndex());
            pageResources.Add("CellRerStyle", new CellRerStyleConverter());
            pageResources.Add("CellTextColorStyle", new CellStyleTextConverter());

            Title = AppResources.PredictiveControlPlanTitle;
            this.BackgroundColor = Color.White;
            Resources.Add(pageResources);

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            commonStates.States.Add(selectedState);
            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList { commonStates }
            });
            Resources.Add(gridStyle);

            var borderColor = Color.FromHex("#E6E8EE");
            double microFontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            var rootLayout = new StackLayout { Margin = new Thickness(10) };

            // Project picker
            var projectFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                CornerRadius = 5
            };
            var projectGrid = new Grid();
            projectGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var projectPicker = new CustomPicker
            {
                Title = AppResources.SelectAProject,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 12,
                ItemDisplayBinding = new Binding("ProjectName")
            };
            projectPicker.SetBinding(Picker.ItemsSourceProperty, "Projects", BindingMode.TwoWay);
            projectPicker.SetBinding(Picker.SelectedItemProperty, "SelectedProject");
            projectGrid.Children.Add(projectPicker);
            var projectArrow = new SvgImageHelper
            {
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            projectArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            projectGrid.Children.Add(projectArrow);
            var projectsIndicator = new ActivityIndicator
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            projectsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingProjects", BindingMode.TwoWay);
            projectGrid.Children.Add(projectsIndicator);
            projectFrame.Content = projectGrid;
            rootLayout.Children.Add(projectFrame);

            // Equipment picker
            var equipmentFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                CornerRadius = 5
            };
            var equipmentGrid = new Grid();
            equipmentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var equipmentPicker = new CustomPicker
            {
                Title = AppResources.SelectAEquipment,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 12,
                ItemDisplayBinding = new Binding("Name")
            };
            equipmentPicker.SetBinding(Picker.ItemsSourceProperty, "PlannedEquipmentsToShow", BindingMode.TwoWay);
            equipmentPicker.SetBinding(Picker.SelectedItemProperty, "SelectedEquipment");
            equipmentGrid.Children.Add(equipmentPicker);
            var equipmentArrow = new SvgImageHelper
            {
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            equipmentArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            equipmentGrid.Children.Add(equipmentArrow);
            var equipmentsIndicator = new ActivityIndicator
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            equipmentsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingPlannedEquipments", BindingMode.TwoWay);
            equipmentGrid.Children.Add(equipmentsIndicator);
            equipmentFrame.Content = equipmentGrid;
            rootLayout.Children.Add(equipmentFrame);

            // Chart and summary
            var chartFrame = new Frame
            {
                Padding = new Thickness(2),
                Margin = new Thickness(0),
                BorderColor = borderColor,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                CornerRadius = 7,
                IsClippedToBounds = true
            };
            var summaryGrid = new Grid
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Center,
                ColumnSpacing = 5
            };
            for (int column = 0; column < 7; column++)
            {
                summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
            summaryGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });

            var chartLayout = new StackLayout();
            Grid.SetColumn(chartLayout, 0);
            Grid.SetRow(chartLayout, 0);
            var chart = new Syncfusion.SfChart.XForms.SfChart
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 70,
                WidthRequest = 70
            };
            var series = new Syncfusion.SfChart.XForms.PieSeries
            {
                EnableAnimation = true,
                ExplodeOnTouch = true,
                XBindingPath = "Name",
                GroupMode = Syncfusion.SfChart.XForms.PieGroupMode.Value,
                YBindingPath = "Value",
                ColorModel = new Syncfusion.SfChart.XForms.ChartColorModel
                {
                    Palette = Syncfusion.SfChart.XForms.ChartColorPalette.Custom,
                    CustomBrushes = chartColors
                }
            };
            series.SetBinding(Syncfusion.SfChart.XForms.ChartSeries.ItemsSourceProperty, "PieSeriesData");
            chart.Series.Add(series);
            chartLayout.Children.Add(chart);
            summaryGrid.Children.Add(chartLayout);

            var amountTitles = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(amountTitles, 1);
            Grid.SetRow(amountTitles, 0);
            amountTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanTMLAmount,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            amountTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanENDAmount,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            amountTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanGeneralProgress,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            summaryGrid.Children.Add(amountTitles);

            var amountValues = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(amountValues, 2);
            Grid.SetRow(amountValues, 0);
            var pointPlannedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointPlannedLabel.SetBinding(Label.TextProperty, "Plan.PointPlanned");
            amountValues.Children.Add(pointPlannedLabel);
            var endPlannedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endPlannedLabel.SetBinding(Label.TextProperty, "Plan.ENDPlanned");
            amountValues.Children.Add(endPlannedLabel);
            var percentageAdvanceLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            percentageAdvanceLabel.SetBinding(Label.TextProperty, "Plan.PercentageAdvance", stringFormat: "{0:F1}%");
            amountValues.Children.Add(percentageAdvanceLabel);
            summaryGrid.Children.Add(amountValues);

            var progressTitles = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(progressTitles, 3);
            Grid.SetRow(progressTitles, 0);
            progressTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanProgress,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            progressTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanProgress,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            progressTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanPendings,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            summaryGrid.Children.Add(progressTitles);

            var progressValues = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(progressValues, 4);
            Grid.SetRow(progressValues, 0);
            var pointMeasuredLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointMeasuredLabel.SetBinding(Label.TextProperty, "Plan.PointMeasured");
            progressValues.Children.Add(pointMeasuredLabel);
            var endClosedLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endClosedLabel.SetBinding(Label.TextProperty, "Plan.ENDClosed");
            progressValues.Children.Add(endClosedLabel);
            var generalPendingLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            generalPendingLabel.SetBinding(Label.TextProperty, "Plan.GeneralPending");
            progressValues.Children.Add(generalPendingLabel);
            summaryGrid.Children.Add(progressValues);

            var pendingTitles = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(pendingTitles, 5);
            Grid.SetRow(pendingTitles, 0);
            pendingTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanPendings,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            pendingTitles.Children.Add(new Label
            {
                Text = AppResources.PredictiveControlPlanPendings,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            pendingTitles.Children.Add(new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = microFontSize
            });
            summaryGrid.Children.Add(pendingTitles);

            var pendingValues = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(pendingValues, 6);
            Grid.SetRow(pendingValues, 0);
            var pointPendingsLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize, TextColor = Color.Red };
            pointPendingsLabel.SetBinding(Label.TextProperty, "Plan.PointPendings");
            pendingValues.Children.Add(pointPendingsLabel);
            var endPercentedPendingLabel = new Label { HorizontalTextAlignment = TextAlignment.Start, FontSize = microFontSize };
            endPercentedPendingLabel.SetBinding(Label.TextProperty, "Plan.ENDPercentedPending");
            pendingValues.Children.Add(endPercentedPendingLabel);
            pendingValues.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "",
                FontSize = microFontSize
            });
            summaryGrid.Children.Add(pendingValues);

            chartFrame.Content = summaryGrid;
            rootLayout.Children.Add(chartFrame);

            // Toggle arrow
            var arrowFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0),
                HasShadow = false
            };
            var arrowTap = new TapGestureRecognizer();
            arrowTap.Tapped += TapGestureRecognizer_Tapped;
            arrowFrame.GestureRecognizers.Add(arrowTap);
            var toggleArrow = new SvgImageHelper { HeightRequest = 25 };
            toggleArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            arrowFrame.Content = toggleArrow;
            rootLayout.Children.Add(arrowFrame);

            // List header
            var headerFrame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["BackgroundCard"],
                CornerRadius = 7,
                Padding = new Thickness(8, 0),
                HasShadow = false,
                Margin = new Thickness(0),
                HeightRequest = 90
            };
            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var indexHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = ""
            };
            Grid.SetColumn(indexHeader, 0);
            headerGrid.Children.Add(indexHeader);
            var componentHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = AppResources.Component
            };
            Grid.SetColumn(componentHeader, 1);
            headerGrid.Children.Add(componentHeader);
            var rerHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "RER"
            };
            Grid.SetColumn(rerHeader, 2);
            headerGrid.Children.Add(rerHeader);
            var activityHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = AppResources.Activity
            };
            Grid.SetColumn(activityHeader, 3);
            headerGrid.Children.Add(activityHeader);
            var amountHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = AppResources.Amount
            };
            Grid.SetColumn(amountHeader, 4);
            headerGrid.Children.Add(amountHeader);
            var percentHeader = new Label
            {
                FontSize = microFontSize,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "%"
            };
            Grid.SetColumn(percentHeader, 5);
            headerGrid.Children.Add(percentHeader);
            headerFrame.Content = headerGrid;
            rootLayout.Children.Add(headerFrame);

            // Planned activities
            var listScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            var planList = new CollectionView
            {
                BackgroundColor = Color.Transparent,
                SelectionMode = SelectionMode.Single,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 }
            };
            planList.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedPlannedActivity");
            planList.SetBinding(ItemsView.ItemsSourceProperty, "PlanList");
            var planItemTemplateLoader = new PlanItemTemplateLoader();
            planItemTemplateLoader.root = this;
            planList.ItemTemplate = new DataTemplate(planItemTemplateLoader.LoadDataTemplate);
            refreshView.Content = planList;
            listScroll.Content = refreshView;
            rootLayout.Children.Add(listScroll);

            ChartFrame = chartFrame;
            Chart = chart;
            pieSeries = series;
            collectionView = planList;

            Content = rootLayout;
        }
    }
}
