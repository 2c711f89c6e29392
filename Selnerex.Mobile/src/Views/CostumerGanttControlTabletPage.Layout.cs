/*
 * Builds the tablet Gantt page in code: project picker, dashboard pie chart and counts,
 * refreshable activity list and a row of filter tabs, all bound by path to the BindingContext.
 */
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Converters;
using Selnerex.Mobile.Resources;
using Syncfusion.SfChart.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelectionMode = Xamarin.Forms.SelectionMode;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Selnerex.Mobile.Views
{
    public partial class CostumerGanttControlTabletPage : ContentPage
    {
        Frame ChartFrame;
        SfChart Chart;
        PieSeries pieSeries;
        CollectionView collectionView;

        void InitializeComponent()
        {
            double micro = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            Color borderColor = Color.FromHex("#E6E8EE");

            var chartColors = new ChartColorCollection
            {
                Color.FromHex("#0069B4"),
                Color.FromHex("#F0E94D")
            };
            var textSelectedColorConverter = new SelectedTabColorConverter();

            var pageResources = new ResourceDictionary
            {
                { "ChartColors", chartColors },
                { "CollectionViewToIndex", new CollectionViewToIndex() },
                { "CellRerStyle", new CellRerStyleConverter() },
                { "CellTextColorStyle", new CellStyleTextConverter() },
                { "TextSelectedColorConverter", textSelectedColorConverter },
                { "CellStatusStyleConverter", new CellStatusStyleConverter() },
                { "CellTextStatusStyleConverter", new CellTextStatusStyleConverter() },
                { "CellActivityColorConverter", new ActivityRealStartColorConverter() },
                { "RowActivityColorConverter", new RowStatusStyleConverter() }
            };

            BackgroundColor = Color.FromHex("#F9F9F9");
            Title = AppResources.GanttControlTitle;
            Resources.Add(pageResources);

            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList
                {
                    new VisualStateGroup
                    {
                        Name = "CommonStates",
                        States =
                        {
                            new VisualState { Name = "Normal" },
                            new VisualState
                            {
                                Name = "Selected",
                                Setters =
                                {
                                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White }
                                }
                            }
                        }
                    }
                }
            });
            Resources.Add(gridStyle);

            Label CreateCaption(string text)
            {
                return new Label { Text = text, FontAttributes = FontAttributes.Bold, FontSize = micro };
            }

            Label CreateValue(string path, TextAlignment alignment, string stringFormat = null)
            {
                var label = new Label { HorizontalTextAlignment = alignment, FontSize = micro };
                label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
                return label;
            }

            Label CreateHeader(string text, TextAlignment alignment, int column)
            {
                var label = new Label
                {
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = alignment,
                    Text = text
                };
                Grid.SetColumn(label, column);
                return label;
            }

            StackLayout CreateFilterTab(int column, string icon, string selectedPath, string text, EventHandler tapped)
            {
                var tab = new StackLayout();
                Grid.SetColumn(tab, column);
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                tab.GestureRecognizers.Add(tap);

                var tabIcon = new SvgImageHelper { HeightRequest = 20 };
                tabIcon.SetValue(SvgImageHelper.SourceProperty, icon);
                tabIcon.SetBinding(SvgImageHelper.IsSelectedProperty, selectedPath);
                tab.Children.Add(tabIcon);

                var tabLabel = new Label
                {
                    Text = text,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = micro
                };
                tabLabel.SetBinding(Label.TextColorProperty, selectedPath, converter: textSelectedColorConverter);
                tab.Children.Add(tabLabel);
                return tab;
            }

            var pageLayout = new StackLayout();
            var contentLayout = new StackLayout
            {
                Margin = new Thickness(20),
                Padding = new Thickness(20, 20, 20, 0),
                Spacing = 20,
                BackgroundColor = Color.White
            };

            var summaryGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var projectGrid = new Grid();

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

            var pickerArrow = new SvgImageHelper
            {
                Margin = new Thickness(0),
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            pickerArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            projectGrid.Children.Add(pickerArrow);

            var projectsIndicator = new ActivityIndicator
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            projectsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingProjects", BindingMode.TwoWay);
            projectGrid.Children.Add(projectsIndicator);

            var projectFrame = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(5),
                HasShadow = false,
                BackgroundColor = Color.White,
                BorderColor = borderColor,
                CornerRadius = 5,
                Content = projectGrid
            };
            Grid.SetColumn(projectFrame, 0);
            summaryGrid.Children.Add(projectFrame);

            ChartFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(2),
                Margin = new Thickness(10, 0),
                BorderColor = borderColor,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                CornerRadius = 7,
                IsClippedToBounds = true,
                BackgroundColor = Color.FromHex("#FAFAFA")
            };
            Grid.SetColumn(ChartFrame, 1);

            var dashboardGrid = new Grid
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Center,
                ColumnSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(75) }
                }
            };

            var dashboardIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            dashboardIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingDashboard");
            dashboardIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "NavigationPrimary");
            dashboardGrid.Children.Add(dashboardIndicator);

            var chartLayout = new StackLayout();
            Grid.SetColumn(chartLayout, 0);
            Grid.SetRow(chartLayout, 0);

            Chart = new SfChart
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 70,
                WidthRequest = 70
            };
            pieSeries = new PieSeries
            {
                EnableAnimation = true,
                ExplodeOnTouch = true,
                XBindingPath = "Name",
                GroupMode = PieGroupMode.Value,
                YBindingPath = "Value",
                ColorModel = new ChartColorModel
                {
                    Palette = ChartColorPalette.Custom,
                    CustomBrushes = chartColors
                }
            };
            pieSeries.SetBinding(ChartSeries.ItemsSourceProperty, "PieSeriesData");
            Chart.Series.Add(pieSeries);
            chartLayout.Children.Add(Chart);
            dashboardGrid.Children.Add(chartLayout);

            var statusCaptions = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(statusCaptions, 1);
            Grid.SetRow(statusCaptions, 0);
            var programmedCaption = CreateCaption(AppResources.Programmed);
            programmedCaption.LineBreakMode = LineBreakMode.WordWrap;
            statusCaptions.Children.Add(programmedCaption);
            statusCaptions.Children.Add(CreateCaption(AppResources.Released));
            statusCaptions.Children.Add(CreateCaption(AppResources.Pending));
            statusCaptions.Children.Add(CreateCaption(AppResources.InspectionProgress));
            dashboardGrid.Children.Add(statusCaptions);

            var statusValues = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(statusValues, 2);
            Grid.SetRow(statusValues, 0);
            statusValues.Children.Add(CreateValue("Dashboard.Scheduled", TextAlignment.Start));
            statusValues.Children.Add(CreateValue("Dashboard.Released", TextAlignment.Start));
            statusValues.Children.Add(CreateValue("Dashboard.Pending", TextAlignment.Start));
            var inProgressValue = CreateValue("Dashboard.InProgress", TextAlignment.Start, "{0:F1} %");
            inProgressValue.TextColor = Color.Blue;
            statusValues.Children.Add(inProgressValue);
            dashboardGrid.Children.Add(statusValues);

            var rerFrame = new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(4),
                Padding = new Thickness(4, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5
            };
            Grid.SetColumn(rerFrame, 3);
            Grid.SetRow(rerFrame, 0);
            Grid.SetColumnSpan(rerFrame, 2);
            rerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "RerColor");

            var rerLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            var rerCaptions = new StackLayout { Spacing = 0 };
            foreach (var caption in new[] { AppResources.Repairs, AppResources.RerReported, AppResources.Pending, AppResources.RerReleased })
            {
                var captionLabel = CreateCaption(caption);
                captionLabel.TextColor = Color.White;
                rerCaptions.Children.Add(captionLabel);
            }
            rerLayout.Children.Add(rerCaptions);

            var rerValues = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var rerRepairedValue = CreateValue("Dashboard.RerRepaired", TextAlignment.End);
            var rerInformedValue = CreateValue("Dashboard.RerInformed", TextAlignment.Start);
            var rerPendingValue = CreateValue("Dashboard.RerInformed", TextAlignment.Start);
            var rerReleasedValue = CreateValue("Dashboard.RerReleased", TextAlignment.Start);
            foreach (var valueLabel in new[] { rerRepairedValue, rerInformedValue, rerPendingValue, rerReleasedValue })
            {
                valueLabel.TextColor = Color.Gold;
                valueLabel.FontAttributes = FontAttributes.Bold;
                rerValues.Children.Add(valueLabel);
            }
            rerLayout.Children.Add(rerValues);

            rerFrame.Content = rerLayout;
            dashboardGrid.Children.Add(rerFrame);

            ChartFrame.Content = dashboardGrid;
            summaryGrid.Children.Add(ChartFrame);
            contentLayout.Children.Add(summaryGrid);

            var headerFrame = new Frame
            {
                CornerRadius = 7,
                Padding = new Thickness(8, 0),
                HasShadow = false,
                Margin = new Thickness(10, 0),
                HeightRequest = 90
            };
            headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundCard");

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(100) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(60) }
                }
            };
            headerGrid.Children.Add(CreateHeader("", TextAlignment.Center, 0));
            headerGrid.Children.Add(CreateHeader(AppResources.Equipments, TextAlignment.Start, 1));
            headerGrid.Children.Add(CreateHeader("TAG", TextAlignment.Center, 2));
            headerGrid.Children.Add(CreateHeader(AppResources.RealStart, TextAlignment.Center, 3));
            headerGrid.Children.Add(CreateHeader(AppResources.RealEnd, TextAlignment.Center, 4));
            headerGrid.Children.Add(CreateHeader(AppResources.Status, TextAlignment.Center, 5));
            headerGrid.Children.Add(CreateHeader("NTF", TextAlignment.Center, 6));
            headerFrame.Content = headerGrid;
            contentLayout.Children.Add(headerFrame);

            var activitiesScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0)
            };

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshListCommand");

            collectionView = new CollectionView
            {
                BackgroundColor = Color.Transparent,
                SelectionMode = SelectionMode.Single,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 10 }
            };
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "Activities");

            var emptyLayout = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            emptyLayout.Children.Add(new Label
            {
                Text = AppResources.EmptyList,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            collectionView.EmptyView = emptyLayout;

            var activityItemTemplate = new ActivityItemTemplate();
            var activityTemplate = new DataTemplate(activityItemTemplate.LoadDataTemplate);
            activityItemTemplate.parentValues = new object[] { activityTemplate, collectionView, refreshView, activitiesScroll, contentLayout, pageLayout, this };
            activityItemTemplate.root = this;
            collectionView.ItemTemplate = activityTemplate;

            refreshView.Content = collectionView;
            activitiesScroll.Content = refreshView;
            contentLayout.Children.Add(activitiesScroll);
            pageLayout.Children.Add(contentLayout);

            var filterBar = new Grid
            {
                BackgroundColor = Color.FromHex("#F9F9F9"),
                Padding = new Thickness(0, 10),
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            filterBar.Children.Add(CreateFilterTab(0, "bottombar_home_gray.svg", "HomeSelected", AppResources.All, TapGestureRecognizer_Tapped_2));
            filterBar.Children.Add(CreateFilterTab(1, "ic_flag.svg", "EndedSelected", AppResources.Finished, TapGestureRecognizer_Tapped_1));
            filterBar.Children.Add(CreateFilterTab(2, "progress.svg", "InProgressSelected", AppResources.InProcess, TapGestureRecognizer_Tapped_3));
            filterBar.Children.Add(CreateFilterTab(3, "flash_gray.svg", "NTFSelected", "NTF", TapGestureRecognizer_Tapped_4));
            filterBar.Children.Add(CreateFilterTab(4, "ic_timer_off.svg", "NotStartedSelected", AppResources.NotStarted, TapGestureRecognizer_Tapped_5));
            pageLayout.Children.Add(filterBar);

            Content = pageLayout;
        }
    }
}
