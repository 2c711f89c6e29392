/*
 * Builds the 3D page in code: selectors, tool columns, layer buttons and an options overlay sit
 * over a central web view, bound by path to the binding context.
 */
namespace Selnerex.Mobile.Views.View3d
{
    using Selnerex.Mobile.Controls;
    using Selnerex.Mobile.Converters;
    using Selnerex.Mobile.Resources;
    using Syncfusion.SfChart.XForms;
    using Syncfusion.XForms.Buttons;
    using System;
    using Xamarin.Forms;
    using TouchEffect;

    public partial class View3dPage : ContentPage
    {
        /// <summary>
        /// Its EvaluateJavascript binding is OneWayToSource, so the view pushes that value into the
        /// binding context.
        /// </summary>
        private HybridWebView WebViewControl;
        private Label sliderText;
        private SfButton planButton;
        private SfButton tmlButton;
        private SfButton changesButton;
        private SfButton rerButton;
        /// <summary>
        /// Starts hidden in the bottom row.
        /// </summary>
        private StackLayout RangeBar;
        private global::Xamarin.RangeSlider.Forms.RangeSlider RangeSlider;

        /// <summary>
        /// Builds the whole page in code and registers named elements so the code-behind and
        /// bindings can find them; layouts appear in child order.
        /// </summary>
        private void InitializeComponent()
        {
            WebViewControl = new HybridWebView();
            sliderText = new Label();
            planButton = new SfButton();
            tmlButton = new SfButton();
            changesButton = new SfButton();
            rerButton = new SfButton();
            RangeBar = new StackLayout();
            RangeSlider = new global::Xamarin.RangeSlider.Forms.RangeSlider();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);

            void RegisterName(string name, Element element)
            {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Color AppColor(string key) => (Color)Application.Current.Resources[key];

            SvgImageHelper SvgIcon(string source)
            {
                var icon = new SvgImageHelper();
                icon.SetValue(SvgImageHelper.SourceProperty, source);
                return icon;
            }

            TapGestureRecognizer CommandTap(string path)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, path);
                return tap;
            }

            RegisterName("WebViewControl", WebViewControl);
            RegisterName("sliderText", sliderText);
            RegisterName("planButton", planButton);
            RegisterName("tmlButton", tmlButton);
            RegisterName("changesButton", changesButton);
            RegisterName("rerButton", rerButton);
            RegisterName("RangeBar", RangeBar);
            RegisterName("RangeSlider", RangeSlider);

            var emptyListConverter = new BoolListEmptyYesNoConverter();
            Resources = new ResourceDictionary { { "EmptyListConverter", emptyListConverter } };

            NavigationPage.SetHasNavigationBar(this, true);
            BackgroundColor = AppColor("ColorBackgroundPage");

            // Title bar
            var titleLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(Device.RuntimePlatform == Device.iOS ? NamedSize.Header : NamedSize.Body, typeof(Label))
            };
            titleLabel.SetBinding(Label.TextProperty, "ParentName");

            var settingsIcon = SvgIcon("settings.svg");
            settingsIcon.HeightRequest = 30;
            settingsIcon.Margin = new Thickness(10, 0);
            settingsIcon.HorizontalOptions = LayoutOptions.EndAndExpand;
            settingsIcon.GestureRecognizers.Add(CommandTap("ShowOptionsCommand"));

            NavigationPage.SetTitleView(this, new ContentView
            {
                Content = new StackLayout
                {
                    BackgroundColor = AppColor("NavigationPrimary"),
                    Spacing = 0,
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Children = { titleLabel, settingsIcon }
                }
            });

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // 3D view
            WebViewControl.BackgroundColor = Color.Blue;
            Grid.SetRow(WebViewControl, 1);
            Grid.SetColumn(WebViewControl, 0);
            Grid.SetColumnSpan(WebViewControl, 2);
            WebViewControl.SetBinding(HybridWebView.EvaluateJavascriptProperty, new Binding("EvaluateJavascript", BindingMode.OneWayToSource));
            var webViewTap = new TapGestureRecognizer();
            webViewTap.Tapped += TapGestureRecognizer_Tapped;
            WebViewControl.GestureRecognizers.Add(webViewTap);
            mainGrid.Children.Add(WebViewControl);

            // Components selector and welding filter
            var componentsArrow = SvgIcon("picker_arrow.svg");
            componentsArrow.Margin = new Thickness(5, 0);
            componentsArrow.HeightRequest = 25;
            componentsArrow.HorizontalOptions = LayoutOptions.End;

            var componentsIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 15,
                WidthRequest = 15,
                Margin = new Thickness(25, 0)
            };
            componentsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingInspectionMethod");
            componentsIndicator.SetBinding(VisualElement.IsVisibleProperty, "LoadingInspectionMethod");

            var componentsFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 10,
                Padding = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                BorderColor = Color.Gray,
                HasShadow = false,
                BackgroundColor = Color.White,
                Content = new Grid
                {
                    Children =
                    {
                        componentsArrow,
                        new Label { Text = AppResources.Components, VerticalTextAlignment = TextAlignment.Center },
                        componentsIndicator
                    }
                }
            };
            componentsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsComponentVisible");
            var componentsTap = new TapGestureRecognizer();
            componentsTap.Tapped += OnComponentListTapped;
            componentsFrame.GestureRecognizers.Add(componentsTap);

            var filterIcon = SvgIcon("filter.svg");
            filterIcon.Margin = new Thickness(5, 0);
            filterIcon.HorizontalOptions = LayoutOptions.End;
            filterIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("WeldingModel3d", converter: emptyListConverter));
            filterIcon.WidthRequest = 20;
            filterIcon.GestureRecognizers.Add(CommandTap("OpenWeldingFilterCommand"));

            var topBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 15),
                Children = { componentsFrame, filterIcon }
            };
            Grid.SetRow(topBar, 0);
            Grid.SetColumn(topBar, 0);
            Grid.SetColumnSpan(topBar, 2);
            mainGrid.Children.Add(topBar);

            // Events selector
            var eventsArrow = SvgIcon("picker_arrow.svg");
            eventsArrow.Margin = new Thickness(5, 0);
            eventsArrow.HeightRequest = 25;
            eventsArrow.HorizontalOptions = LayoutOptions.End;

            var projectPicker = new CustomPicker
            {
                Title = AppResources.Events,
                FontSize = 18,
                ItemDisplayBinding = new Binding("GetDateToString")
            };
            projectPicker.SetBinding(Picker.ItemsSourceProperty, "Projects");
            projectPicker.SetBinding(Picker.SelectedItemProperty, "SelectedProject");

            var projectsIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 15,
                WidthRequest = 15,
                Margin = new Thickness(25, 0)
            };
            projectsIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingProjects");
            projectsIndicator.SetBinding(VisualElement.IsVisibleProperty, "LoadingProjects");

            var eventsFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(10, 15),
                CornerRadius = 10,
                Padding = new Thickness(5, 0),
                HeightRequest = 40,
                BorderColor = Color.Gray,
                HasShadow = false,
                BackgroundColor = Color.White,
                Content = new Grid { Children = { eventsArrow, projectPicker, projectsIndicator } }
            };
            Grid.SetRow(eventsFrame, 0);
            Grid.SetColumn(eventsFrame, 0);
            Grid.SetColumnSpan(eventsFrame, 2);
            eventsFrame.SetBinding(VisualElement.IsVisibleProperty, "IsEventsVisible");
            mainGrid.Children.Add(eventsFrame);

            // Point size slider
            sliderText.Text = "0.2";
            sliderText.HorizontalTextAlignment = TextAlignment.Center;
            sliderText.FontAttributes = FontAttributes.Bold;
            sliderText.VerticalTextAlignment = TextAlignment.Center;
            AbsoluteLayout.SetLayoutBounds(sliderText, new Rectangle(0.5, 0.25, 300, 50));
            AbsoluteLayout.SetLayoutFlags(sliderText, AbsoluteLayoutFlags.PositionProportional);

            var pointSizeSlider = new Slider
            {
                Rotation = -90,
                Minimum = 0,
                Value = 0.2,
                MaximumTrackColor = Color.Blue,
                MinimumTrackColor = Color.FromHex("#CCCCCC")
            };
            pointSizeSlider.DragCompleted += Slider_PointSize;
            AbsoluteLayout.SetLayoutBounds(pointSizeSlider, new Rectangle(0.5, 0.5, 250, 30));
            AbsoluteLayout.SetLayoutFlags(pointSizeSlider, AbsoluteLayoutFlags.PositionProportional);

            var pointSizeLayout = new AbsoluteLayout
            {
                HeightRequest = 300,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80,
                Children = { sliderText, pointSizeSlider }
            };
            Grid.SetRow(pointSizeLayout, 1);
            mainGrid.Children.Add(pointSizeLayout);

            // Left tools
            var weldingIcon = SvgIcon("welding.svg");
            weldingIcon.Margin = new Thickness(0);
            weldingIcon.HeightRequest = 20;
            var weldingTap = new TapGestureRecognizer();
            weldingTap.Tapped += onLoadWeldingModels;
            weldingIcon.GestureRecognizers.Add(weldingTap);

            var weldingIndicator = new ActivityIndicator
            {
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = AppColor("NavigationPrimary")
            };
            weldingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingWeldingModels");

            var weldingFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(1),
                BackgroundColor = Color.Transparent,
                CornerRadius = 20,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                Content = new Grid { Children = { weldingIcon, weldingIndicator } }
            };
            Grid.SetColumn(weldingFrame, 0);
            Grid.SetRow(weldingFrame, 0);

            var viewsIcon = SvgIcon("views3d_white.svg");
            viewsIcon.Margin = new Thickness(10);
            viewsIcon.HeightRequest = 20;
            var viewsTap = new TapGestureRecognizer();
            viewsTap.Tapped += SfButton_Clicked;
            viewsIcon.GestureRecognizers.Add(viewsTap);

            var viewsFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(1),
                BackgroundColor = Color.FromHex("#45BF93"),
                CornerRadius = 20,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                Content = viewsIcon
            };
            Grid.SetColumn(viewsFrame, 0);
            Grid.SetRow(viewsFrame, 1);

            var centerIcon = SvgIcon("tres_d_center.svg");
            Grid.SetColumn(centerIcon, 0);
            Grid.SetRow(centerIcon, 2);
            centerIcon.Margin = new Thickness(1);
            centerIcon.HeightRequest = 40;
            centerIcon.GestureRecognizers.Add(CommandTap("ChangePositionCommand"));

            var progressLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(progressLabel, 0);
            Grid.SetRow(progressLabel, 3);
            progressLabel.SetBinding(Label.TextProperty, new Binding("LoadingProgress", stringFormat: "{0} %"));

            var leftToolsGrid = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 5,
                Margin = new Thickness(5, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(40) },
                    new RowDefinition { Height = new GridLength(40) },
                    new RowDefinition { Height = new GridLength(40) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } },
                Children = { weldingFrame, viewsFrame, centerIcon, progressLabel }
            };

            var leftTools = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { leftToolsGrid }
            };
            Grid.SetRow(leftTools, 1);
            Grid.SetColumn(leftTools, 0);
            mainGrid.Children.Add(leftTools);

            // Layer buttons
            Grid.SetColumn(planButton, 1);
            planButton.VerticalOptions = LayoutOptions.Center;
            planButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            planButton.Clicked += planButton_Clicked;
            planButton.FontAttributes = FontAttributes.Bold;
            planButton.BackgroundColor = Color.FromHex("#B5B5B5");
            planButton.PressedBackgroundColor = Color.FromHex("#1DA198");
            planButton.IsCheckable = true;
            planButton.Text = "Plan";
            planButton.FontSize = 11;
            planButton.Margin = new Thickness(0);
            planButton.IsChecked = false;
            planButton.CornerRadius = new Thickness(10);

            Grid.SetColumn(tmlButton, 2);
            tmlButton.VerticalOptions = LayoutOptions.Center;
            tmlButton.Text = "TML";
            tmlButton.FontSize = 11;
            tmlButton.TextColor = Color.White;
            tmlButton.FontAttributes = FontAttributes.Bold;
            tmlButton.IsCheckable = true;
            tmlButton.CornerRadius = new Thickness(10);
            tmlButton.BackgroundColor = Color.FromHex("#B5B5B5");
            tmlButton.PressedBackgroundColor = AppColor("SlaColor");
            tmlButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            tmlButton.IsChecked = false;
            tmlButton.Margin = new Thickness(0, 5);
            tmlButton.Clicked += medButton_Clicked;

            Grid.SetColumn(changesButton, 3);
            changesButton.VerticalOptions = LayoutOptions.Center;
            changesButton.Text = AppResources.Changes;
            changesButton.IsCheckable = true;
            changesButton.TextColor = Color.White;
            changesButton.FontAttributes = FontAttributes.Bold;
            changesButton.Clicked += changesButton_Clicked;
            changesButton.BackgroundColor = Color.FromHex("#B5B5B5");
            changesButton.PressedBackgroundColor = Color.FromHex("#6672AF");
            changesButton.FontSize = 11;
            changesButton.Padding = new Thickness(0);
            changesButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            changesButton.IsChecked = false;
            changesButton.CornerRadius = new Thickness(10);
            changesButton.Margin = new Thickness(0, 5);

            Grid.SetColumn(rerButton, 4);
            rerButton.VerticalOptions = LayoutOptions.Center;
            rerButton.Text = "RER";
            rerButton.FontSize = 11;
            rerButton.TextColor = Color.White;
            rerButton.FontAttributes = FontAttributes.Bold;
            rerButton.IsCheckable = true;
            rerButton.CornerRadius = new Thickness(10);
            rerButton.BackgroundColor = Color.FromHex("#B5B5B5");
            rerButton.PressedBackgroundColor = AppColor("RerColor");
            rerButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            rerButton.IsChecked = false;
            rerButton.Clicked += rerButton_Clicked_1;
            rerButton.Margin = new Thickness(0, 5);

            var simulateFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 45,
                WidthRequest = 45,
                CornerRadius = 20,
                Margin = new Thickness(0, 5, 10, 5),
                BackgroundColor = Color.FromHex("#474A4B"),
                Content = new Label
                {
                    Text = "S",
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };
            Grid.SetColumn(simulateFrame, 5);
            simulateFrame.GestureRecognizers.Add(CommandTap("SimulateCommand"));

            var layerButtonsGrid = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 5,
                Margin = new Thickness(5, 0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { planButton, tmlButton, changesButton, rerButton, simulateFrame }
            };

            var layerButtons = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { layerButtonsGrid }
            };
            Grid.SetRow(layerButtons, 1);
            Grid.SetColumn(layerButtons, 1);
            mainGrid.Children.Add(layerButtons);

            // Range bar
            RangeBar.BackgroundColor = Color.White;
            Grid.SetRow(RangeBar, 2);
            RangeBar.IsVisible = false;
            Grid.SetColumn(RangeBar, 0);
            Grid.SetColumnSpan(RangeBar, 2);
            RangeBar.HeightRequest = 80;

            Grid.SetColumn(RangeSlider, 0);
            Grid.SetColumnSpan(RangeSlider, 4);
            RangeSlider.MinimumValue = 1f;
            RangeSlider.MaximumValue = 100f;
            RangeSlider.LowerValue = 1f;
            RangeSlider.UpperValue = 100f;
            RangeSlider.StepValue = 10f;
            RangeSlider.StepValueContinuously = true;
            RangeSlider.VerticalOptions = LayoutOptions.Center;
            RangeSlider.TextSize = 14;
            RangeSlider.TextColor = Color.Purple;

            var lowBox = new BoxView { Margin = new Thickness(0), HeightRequest = 20, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.FromHex("#E05757"), CornerRadius = new CornerRadius(10, 0, 10, 0) };
            Grid.SetColumn(lowBox, 0);
            Grid.SetRow(lowBox, 1);
            var mediumBox = new BoxView { Margin = new Thickness(0), HeightRequest = 20, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.FromHex("#F2BF38") };
            Grid.SetColumn(mediumBox, 1);
            Grid.SetRow(mediumBox, 1);
            var goodBox = new BoxView { Margin = new Thickness(0), HeightRequest = 20, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.FromHex("#3CCC9D") };
            Grid.SetColumn(goodBox, 2);
            Grid.SetRow(goodBox, 1);
            var highBox = new BoxView { Margin = new Thickness(0), HeightRequest = 20, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.FromHex("#4AA1EB"), CornerRadius = new CornerRadius(0, 10, 0, 10) };
            Grid.SetColumn(highBox, 3);
            Grid.SetRow(highBox, 1);

            var opacityIcon = SvgIcon("tres_d_opacity.svg");
            Grid.SetColumn(opacityIcon, 4);
            Grid.SetRow(opacityIcon, 0);
            Grid.SetRowSpan(opacityIcon, 2);
            opacityIcon.Margin = new Thickness(10);
            opacityIcon.HeightRequest = 30;
            opacityIcon.VerticalOptions = LayoutOptions.Center;
            opacityIcon.HorizontalOptions = LayoutOptions.Center;
            opacityIcon.GestureRecognizers.Add(CommandTap("ChangeSliderCommand"));

            var rangeGrid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { RangeSlider, lowBox, mediumBox, goodBox, highBox, opacityIcon }
            };
            rangeGrid.SetBinding(VisualElement.IsVisibleProperty, "IsRangeSliderVisible");

            var levelsIcon = SvgIcon("tres_d_levels.svg");
            Grid.SetColumn(levelsIcon, 1);
            Grid.SetRow(levelsIcon, 0);
            Grid.SetRowSpan(levelsIcon, 2);
            levelsIcon.Margin = new Thickness(10);
            levelsIcon.HeightRequest = 30;
            levelsIcon.VerticalOptions = LayoutOptions.Center;
            levelsIcon.HorizontalOptions = LayoutOptions.Center;
            levelsIcon.GestureRecognizers.Add(CommandTap("ChangeSliderCommand"));

            var levelSlider = new Slider { Minimum = 0, Value = 1, Maximum = 1 };
            Grid.SetRow(levelSlider, 0);
            Grid.SetColumn(levelSlider, 0);
            levelSlider.DragCompleted += Slider_DragCompleted;

            var levelScale = new Grid
            {
                Margin = new Thickness(5, 0),
                ColumnSpacing = 3,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRow(levelScale, 1);
            Grid.SetColumn(levelScale, 0);
            string[] levelColors = { "#CFCFCF", "#C7C7C7", "#BEBEBE", "#B6B6B6", "#ADADAD", "#A5A5A5", "#9D9D9D", "#949494", "#8C8C8C", "#838383", "#7B7B7B", "#727272", "#6A6A6A" };
            for (int column = 0; column < levelColors.Length; column++)
            {
                levelScale.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var levelBox = new BoxView { BackgroundColor = Color.FromHex(levelColors[column]) };
                Grid.SetColumn(levelBox, column);
                levelScale.Children.Add(levelBox);
            }

            var levelsGrid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { levelsIcon, levelSlider, levelScale }
            };
            levelsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSliderVisible");

            RangeBar.Children.Add(new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                Margin = new Thickness(10, 0),
                BackgroundColor = Color.FromHex("#E9E9E9"),
                Content = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { rangeGrid, levelsGrid }
                }
            });
            mainGrid.Children.Add(RangeBar);

            // Options panel
            float optionCornerRadius = Device.RuntimePlatform == Device.Android ? 35f : 25f;

            Frame OptionFrame(int row, string regularColor, string pressedColor)
            {
                var frame = new Frame
                {
                    CornerRadius = optionCornerRadius,
                    Padding = new Thickness(0, 15),
                    HasShadow = false
                };
                Grid.SetRow(frame, row);
                frame.SetValue(TouchEff.RegularBackgroundColorProperty, Color.FromHex(regularColor));
                frame.SetValue(TouchEff.PressedBackgroundColorProperty, Color.FromHex(pressedColor));
                return frame;
            }

            StackLayout OptionContent(string iconSource, string text)
            {
                var icon = SvgIcon(iconSource);
                icon.HeightRequest = 20;
                icon.VerticalOptions = LayoutOptions.Center;
                icon.HorizontalOptions = LayoutOptions.End;
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children = { icon, new Label { TextColor = Color.White, Text = text } }
                };
            }

            var optionsGrid = new Grid();
            for (int row = 0; row < 8; row++)
                optionsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var optionsLabel = new Label
            {
                Text = AppResources.Options,
                Margin = new Thickness(0, 0, 0, 10),
                TextColor = Color.FromHex("#AEAEAE"),
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(optionsLabel, 0);
            optionsGrid.Children.Add(optionsLabel);

            var touchPointSwitch = new Switch();
            touchPointSwitch.Toggled += Switch_Toggled;
            var touchPointFrame = new Frame
            {
                CornerRadius = optionCornerRadius,
                Padding = new Thickness(0, 15),
                HasShadow = false,
                BackgroundColor = Color.FromHex("#FFB198"),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        touchPointSwitch,
                        new Label { TextColor = Color.White, Text = "Enabled touch point", VerticalTextAlignment = TextAlignment.Center }
                    }
                }
            };
            Grid.SetRow(touchPointFrame, 1);
            optionsGrid.Children.Add(touchPointFrame);

            var fitFrame = OptionFrame(2, "#FC8B66", "#F97C52");
            var fitTouch = new TouchEff();
            fitTouch.Completed += FitInWindowsFrame_OnTapped;
            fitFrame.Effects.Add(fitTouch);
            fitFrame.Content = OptionContent("tres_d_ajustar.svg", AppResources.Adjust);
            optionsGrid.Children.Add(fitFrame);

            var sketchFrame = OptionFrame(3, "#E56237", "#E0592C");
            var sketchTouch = new TouchEff();
            sketchTouch.Completed += ShowScketchFrame_OnTapped;
            sketchFrame.Effects.Add(sketchTouch);
            sketchFrame.Content = OptionContent("tres_d_ver_sketch.svg", AppResources.SeeSketch);
            optionsGrid.Children.Add(sketchFrame);

            var screenShotFrame = OptionFrame(4, "#E84B1B", "#E83D09");
            var screenShotTouch = new TouchEff();
            screenShotTouch.Completed += ScreenShotFrame_OnTapped;
            screenShotFrame.Effects.Add(screenShotTouch);
            screenShotFrame.Content = OptionContent("tres_d_screenshot.svg", "ScreenShot");
            optionsGrid.Children.Add(screenShotFrame);

            var pointsFrame = OptionFrame(5, "#CE4214", "#C9390A");
            var pointsTouch = new TouchEff();
            pointsTouch.Completed += Show3DPointsFrame_OnTapped;
            pointsFrame.Effects.Add(pointsTouch);
            pointsFrame.Content = OptionContent("tres_d_agregar_puntos.svg", AppResources.SelectPoint);
            optionsGrid.Children.Add(pointsFrame);

            var vrFrame = OptionFrame(6, "#297851", "#216141");
            vrFrame.IsVisible = false;
            var vrTouch = new TouchEff();
            vrTouch.Completed += ShowVR_OnTapped;
            vrFrame.Effects.Add(vrTouch);
            vrFrame.Content = OptionContent("tres_d_screenshot.svg", AppResources.ShowVR);
            optionsGrid.Children.Add(vrFrame);

            var closeFrame = OptionFrame(7, "#929292", "#787878");
            closeFrame.HorizontalOptions = LayoutOptions.End;
            var closeTouch = new TouchEff();
            closeTouch.Completed += CloseOptionFrame_OnTapped;
            closeFrame.Effects.Add(closeTouch);
            closeFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(30, 0),
                Children = { new Label { TextColor = Color.White, Text = AppResources.Close } }
            };
            optionsGrid.Children.Add(closeFrame);

            var optionsOverlay = new StackLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 170),
                Children =
                {
                    new Frame
                    {
                        Margin = new Thickness(20, 0),
                        BackgroundColor = Color.FromHex("#FAFAFA"),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Content = optionsGrid
                    }
                }
            };
            Grid.SetColumn(optionsOverlay, 0);
            Grid.SetColumnSpan(optionsOverlay, 2);
            Grid.SetRow(optionsOverlay, 0);
            Grid.SetRowSpan(optionsOverlay, 3);
            optionsOverlay.SetBinding(VisualElement.IsVisibleProperty, "OptionsIsVisible");
            mainGrid.Children.Add(optionsOverlay);

            var busyIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(busyIndicator, 1);
            Grid.SetRowSpan(busyIndicator, 2);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            mainGrid.Children.Add(busyIndicator);

            Content = mainGrid;
        }
    }
}
