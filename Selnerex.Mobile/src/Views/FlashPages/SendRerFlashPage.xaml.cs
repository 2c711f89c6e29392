/*
 * Builds a report form in code for composing and sending an RER report. The form holds a title,
 * five rich-text sections switched by a tab bar, a progress slider, two pickers and a row of photo
 * attachments. The constructor first builds the control tree with binding paths only, then sets
 * SendRerFlashViewModel as BindingContext, so every path resolves against that one view model. The
 * two attach icons each fire a view-model command and also a local animation that slides the
 * camera and gallery icons in or out. The photo template reaches back to FileList so that each
 * item can call a command on the page's view model.
 */
using Syncfusion.XForms.DataGrid;
using Xamarin.Forms;
using System;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Syncfusion.XForms.RichTextEditor;

namespace Selnerex.Mobile.Views.FlashPages
{
    public partial class SendRerFlashPage : ContentPage
    {
        /// <summary>
        /// The same instance is also the page's BindingContext, so every string binding path in the
        /// page resolves against it.
        /// </summary>
        private SendRerFlashViewModel _viewModel;

        /// <summary>
        /// These controls are assigned inside InitializeComponent and read later by the tap
        /// handlers and the photo template, so they are null until that call has run.
        /// </summary>
        private Frame AttachmentFrame;
        private Slider ProgressSlider;
        private StackLayout FileList;
        private StackLayout CameraStackLayout;
        private StackLayout GalleryStackLayout;
        private SfRichTextEditor EditorEvaluation;
        private SfRichTextEditor EditorObservation;
        private SfRichTextEditor EditorComment;
        private SfRichTextEditor EditorConclusion;
        private SfRichTextEditor EditorRecommendation;
        private Grid TabBar;

        public SendRerFlashPage()
        {
            // The bindings are created here before any context exists. Assigning BindingContext
            // afterwards resolves them all at once and passes the context down to every child.
            InitializeComponent();
            // On iOS this insets the content so the header stays clear of the status bar area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            BindingContext = _viewModel = new SendRerFlashViewModel();
        }

        /// <summary>
        /// The hide tap recognizer also runs AttachmentTappedCommand, so this animation runs next
        /// to the command. The two awaits run one after the other, so hiding takes about 1000 ms
        /// before the frame disappears.
        /// </summary>
        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // As on the other send pages: the icons slide back under the attach icon, then the
            // frame hides.
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            // The camera icon sits one slot further from the attach icon than the gallery icon
            // does, so it travels the larger offset.
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // The start offsets are set before the frame becomes visible, so the icons never show
            // at their final spots before sliding out.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }

        /// <summary>
        /// One attached photo in FileList, as the other send pages show it: a round thumbnail and a
        /// delete mark, both tapping RemovePhotoAttachmentCommand with the file.
        /// </summary>
        private object LoadDataTemplate()
        {
            // A corner radius of 28 on a 55-unit cell gives about half the width, which is why the
            // thumbnail comes out round.
            var cell = new Grid
            {
                WidthRequest = 55,
                HeightRequest = 55,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(10, 4, 0, 0)
            };

            // Each call returns a new recognizer, because the photo and the delete mark each need
            // their own. The item's own context is the file, so the command is taken from
            // FileList's context, which is the view model, and the cell's context, the file, is
            // passed as the parameter.
            TapGestureRecognizer RemoveTap()
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: FileList));
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "RemovePhotoAttachmentCommand");
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: cell));
                return tap;
            }

            var image = new Image { Aspect = Aspect.AspectFill };
            // The converter is read from the page's Resources. InitializeComponent adds it there
            // before the template is assigned, so the lookup finds it; a missing key would throw
            // when a cell is built.
            image.SetBinding(Image.SourceProperty, new Binding("BytesImage", converter: (IValueConverter)Resources["BytesToImageSourceConverter"]));
            var photo = new Frame { Padding = 0, CornerRadius = 28, HasShadow = false, IsClippedToBounds = true, Content = image };
            photo.GestureRecognizers.Add(RemoveTap());
            cell.Children.Add(photo);

            // With Start alignment and TranslationX -10, the 16-unit delete mark overlaps the
            // thumbnail's left edge and sticks out past it.
            var delete = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HasShadow = false,
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                WidthRequest = 16,
                HeightRequest = 16,
                TranslationX = -10,
                Padding = 0,
                Content = CreateSvg("deleteRed.svg", 16)
            };
            delete.GestureRecognizers.Add(RemoveTap());
            cell.Children.Add(delete);
            return cell;
        }

        /// <summary>
        /// Builds the whole page in code instead of XAML. Every binding path here is resolved
        /// against the page's BindingContext, so a renamed view-model property fails silently, not
        /// at compile time.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = ResourceColor("ColorBackgroundPage");
            NavigationPage.SetHasNavigationBar(this, false);
            Resources.Add("BytesToImageSourceConverter", new BytesToImageSourceConverter());

            var root = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Navigation header
            var header = new StackLayout
            {
                BackgroundColor = ResourceColor("NavigationPrimary"),
                HeightRequest = 60,
                Spacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            var backImage = CreateSvg("back.svg", 25);
            backImage.VerticalOptions = LayoutOptions.Center;
            backImage.Margin = new Thickness(15, 0);
            backImage.WidthRequest = 25;
            backImage.GestureRecognizers.Add(CreateTap("GoBackCommand"));
            header.Children.Add(backImage);

            var assetLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.RuntimePlatform == Device.iOS
                    ? Device.GetNamedSize(NamedSize.Header, typeof(Label))
                    : Device.GetNamedSize(NamedSize.Body, typeof(Label))
            };
            assetLabel.SetBinding(Label.TextProperty, "AssetName");
            header.Children.Add(assetLabel);
            root.Children.Add(header);

            var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            var body = new StackLayout();

            var banner = new StackLayout
            {
                BackgroundColor = Color.Red,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            banner.Children.Add(new Label
            {
                Text = "RER",
                TextColor = Color.White,
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            body.Children.Add(banner);

            // Title
            var titleFrame = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = ResourceColor("ColorBorderFrame"),
                CornerRadius = 5,
                BackgroundColor = Color.White
            };
            var titleEntry = new CustomEntry
            {
                Placeholder = AppResources.Title,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Entry)),
                Margin = new Thickness(0)
            };
            titleEntry.SetBinding(Entry.TextProperty, "Title");
            titleFrame.Content = titleEntry;
            body.Children.Add(titleFrame);

            // Sections with their tab bar
            var sections = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            sections.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            sections.RowDefinitions.Add(new RowDefinition { Height = new GridLength(9, GridUnitType.Star) });

            var tabFrame = new Frame
            {
                Margin = new Thickness(10, 0),
                Padding = new Thickness(0),
                HasShadow = false,
                BackgroundColor = ResourceColor("ColorBackgroundPage")
            };
            Grid.SetRow(tabFrame, 0);

            TabBar = new Grid { ColumnSpacing = 0 };
            AddTabColumn(TabBar, "EvaluationColumn");
            AddTabColumn(TabBar, "ObservationColumn");
            AddTabColumn(TabBar, "CommentColumn");
            AddTabColumn(TabBar, "ConclusionColumn");
            AddTabColumn(TabBar, "RecommendationColumn");
            TabBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AddTab(TabBar, 0, "EvaluationsTappedCommand", "EvaluationText", "DescriptionEvaluationIsVisible");
            AddTab(TabBar, 1, "ObservationsTappedCommand", "ObservationText", "DescriptionObservationIsVisible");
            AddTab(TabBar, 2, "CommentsTappedCommand", "CommentText", "DescriptionCommentIsVisible");
            AddTab(TabBar, 3, "ConclusionsTappedCommand", "ConclusionText", "DescriptionConclusionIsVisible");
            AddTab(TabBar, 4, "RecommendationsTappedCommand", "RecommendationText", "DescriptionRecommendationIsVisible");
            tabFrame.Content = TabBar;
            sections.Children.Add(tabFrame);

            EditorEvaluation = new SfRichTextEditor();
            sections.Children.Add(CreateEditorFrame(EditorEvaluation, AppResources.EnterEvaluation, "DescriptionEvaluation", "DescriptionEvaluationIsVisible"));
            EditorObservation = new SfRichTextEditor();
            sections.Children.Add(CreateEditorFrame(EditorObservation, AppResources.EnterObservation, "DescriptionObservation", "DescriptionObservationIsVisible"));
            EditorComment = new SfRichTextEditor();
            sections.Children.Add(CreateEditorFrame(EditorComment, AppResources.EnterComment, "DescriptionComment", "DescriptionCommentIsVisible"));
            EditorConclusion = new SfRichTextEditor();
            sections.Children.Add(CreateEditorFrame(EditorConclusion, AppResources.EnterConclusion, "DescriptionConclusion", "DescriptionConclusionIsVisible"));
            EditorRecommendation = new SfRichTextEditor();
            sections.Children.Add(CreateEditorFrame(EditorRecommendation, AppResources.EnterRecommendation, "DescriptionRecommendation", "DescriptionRecommendationIsVisible"));
            body.Children.Add(sections);

            // Progress
            var progressFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                Padding = new Thickness(10),
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = ResourceColor("ColorBorderFrame")
            };
            var progressStack = new StackLayout { Spacing = 0 };
            progressStack.Children.Add(new Label
            {
                Text = AppResources.Progress,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            });

            var progressRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            ProgressSlider = new Slider
            {
                Minimum = 0,
                Maximum = 100,
                HeightRequest = 50,
                MinimumTrackColor = Color.FromHex("#1BE091"),
                MaximumTrackColor = Color.FromHex("#BDBDBD"),
                ThumbColor = Color.FromHex("#1BE091"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            ProgressSlider.SetBinding(Slider.ValueProperty, "Progress");
            progressRow.Children.Add(ProgressSlider);

            var progressValue = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            progressValue.SetBinding(Label.TextProperty, new Binding("Value", source: ProgressSlider, stringFormat: "{0:N0}"));
            progressRow.Children.Add(progressValue);

            progressRow.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Text = "%"
            });
            progressStack.Children.Add(progressRow);
            progressFrame.Content = progressStack;
            body.Children.Add(progressFrame);

            // Pickers
            body.Children.Add(CreatePickerFrame(AppResources.InspectionMethods, "SelectedInspectionMethod", "InspectionMethods", "FullName"));
            body.Children.Add(CreatePickerFrame(AppResources.Activities, "SelectedActivity", "Activities", "PriorityName"));

            // Attachments
            var attachments = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 0)
            };
            attachments.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            attachments.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            attachments.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            attachments.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var fileColumn = new StackLayout();
            Grid.SetColumn(fileColumn, 0);
            var fileScroll = new ScrollView { Orientation = Xamarin.Forms.ScrollOrientation.Horizontal };
            FileList = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsClippedToBounds = true
            };
            FileList.SetBinding(BindableLayout.ItemsSourceProperty, "Files");
            BindableLayout.SetItemTemplate(FileList, new DataTemplate(LoadDataTemplate));
            fileScroll.Content = FileList;
            fileColumn.Children.Add(fileScroll);
            attachments.Children.Add(fileColumn);

            var showFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 30,
                Padding = AttachmentPadding(),
                HasShadow = false,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(showFrame, 2);
            var showTap = CreateTap("AttachmentTappedCommand");
            showTap.Tapped += ShowFrame_OnTapped;
            showFrame.GestureRecognizers.Add(showTap);
            showFrame.Content = CreateSvg("attach.svg", 55);
            attachments.Children.Add(showFrame);

            AttachmentFrame = new Frame
            {
                Padding = AttachmentPadding(),
                HasShadow = false,
                Margin = new Thickness(0),
                BorderColor = ResourceColor("ColorBorderFrame"),
                BackgroundColor = Color.White,
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(AttachmentFrame, 0);
            Grid.SetColumnSpan(AttachmentFrame, 3);
            AttachmentFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowAttachmentButtons");

            var attachmentButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            CameraStackLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center };
            CameraStackLayout.GestureRecognizers.Add(CreateTap("CameraTappedCommand"));
            var cameraImage = CreateSvg("camara.svg", 55);
            cameraImage.VerticalOptions = LayoutOptions.Center;
            CameraStackLayout.Children.Add(cameraImage);
            attachmentButtons.Children.Add(CameraStackLayout);

            GalleryStackLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center };
            GalleryStackLayout.GestureRecognizers.Add(CreateTap("GalleryTappedCommand"));
            var galleryImage = CreateSvg("galleria.svg", 55);
            galleryImage.VerticalOptions = LayoutOptions.Center;
            GalleryStackLayout.Children.Add(galleryImage);
            attachmentButtons.Children.Add(GalleryStackLayout);

            var hideFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = 10,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            var hideTap = CreateTap("AttachmentTappedCommand");
            hideTap.Tapped += HidenFrame_OnTapped;
            hideFrame.GestureRecognizers.Add(hideTap);
            hideFrame.Content = CreateSvg("attach.svg", 55);
            attachmentButtons.Children.Add(hideFrame);

            AttachmentFrame.Content = attachmentButtons;
            attachments.Children.Add(AttachmentFrame);
            body.Children.Add(attachments);

            scroll.Content = body;
            root.Children.Add(scroll);

            // Send button
            var footer = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 60
            };
            var sendButton = new Button
            {
                Text = AppResources.Send,
                TextColor = Color.White,
                BackgroundColor = ResourceColor("ButtonColorGreen"),
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 10)
            };
            sendButton.SetBinding(Button.CommandProperty, "SendRerCommand");
            sendButton.SetBinding(VisualElement.IsEnabledProperty, "ButtonIsEnabled");
            footer.Children.Add(sendButton);

            var sendingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Color = Color.White,
                HeightRequest = 30,
                Margin = new Thickness(10, 0, 10, 10)
            };
            sendingIndicator.SetBinding(VisualElement.IsVisibleProperty, "SendingFlash");
            sendingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "SendingFlash", BindingMode.TwoWay);
            footer.Children.Add(sendingIndicator);
            root.Children.Add(footer);

            Content = root;
        }

        private static Color ResourceColor(string key)
        {
            // This throws if the key is missing from the application resources or does not hold a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        private static Thickness AttachmentPadding()
        {
            // iOS gets 5 units of padding and other platforms 2, so the 55-unit attach icons keep
            // the same outer frame on both.
            return Device.RuntimePlatform == Device.iOS ? new Thickness(5) : new Thickness(2);
        }

        private static SvgImageHelper CreateSvg(string source, double height)
        {
            var image = new SvgImageHelper { HeightRequest = height };
            // The source is set as a bindable property value, so it is a fixed file name rather
            // than a binding.
            image.SetValue(SvgImageHelper.SourceProperty, source);
            return image;
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            // The path has no source, so it resolves against the BindingContext that the
            // recognizer inherits from the view it is added to.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static void AddTabColumn(Grid tabBar, string widthPath)
        {
            var column = new ColumnDefinition();
            // Tab widths are bound, not fixed, so the view model can resize a tab, for example to
            // widen the selected section.
            column.SetBinding(ColumnDefinition.WidthProperty, widthPath);
            tabBar.ColumnDefinitions.Add(column);
        }

        private static void AddTab(Grid tabBar, int column, string commandPath, string textPath, string visiblePath)
        {
            var tab = new Frame
            {
                Padding = new Thickness(10),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BorderColor = ResourceColor("ColorBorderFrame")
            };
            // No row is set, so the tab stays in row 0 and its marker takes row 1 below it.
            Grid.SetColumn(tab, column);
            // Tapping the tab runs the view-model command, which is expected to flip the
            // visibility flags that this tab's marker and editor bind to.
            tab.GestureRecognizers.Add(CreateTap(commandPath));
            var text = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Gray
            };
            text.SetBinding(Label.TextProperty, textPath);
            tab.Content = text;
            tabBar.Children.Add(tab);

            // The marker is a 4-unit strip drawn in an accent colour to show which tab is active.
            var marker = new BoxView
            {
                Margin = new Thickness(1, 0),
                TranslationY = -7,
                HeightRequest = 4,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Color = Color.FromHex("#E84E1B")
            };
            // The marker sits in row 1 under its tab, and TranslationY -7 pulls it up onto the
            // tab's bottom edge. It shares the visibility path with its section editor, so it only
            // underlines the section on screen.
            Grid.SetRow(marker, 1);
            Grid.SetColumn(marker, column);
            marker.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            tabBar.Children.Add(marker);
        }

        private static Frame CreateEditorFrame(SfRichTextEditor editor, string placeholder, string textPath, string visiblePath)
        {
            var frame = new Frame
            {
                Margin = new Thickness(10, 0),
                Padding = new Thickness(10),
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = ResourceColor("ColorBorderFrame"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // All five editor frames share row 1 of the sections grid and are stacked on top of
            // each other. Only the frame whose visibility path is true shows, which turns the tab
            // bar into a switch.
            Grid.SetRow(frame, 1);
            frame.SetBinding(VisualElement.IsVisibleProperty, visiblePath);

            editor.VerticalOptions = LayoutOptions.FillAndExpand;
            // With AutoSize set to TextChanges, the editor grows as text is added. Vertical
            // scrolling handles content taller than the frame.
            editor.SetValue(SfRichTextEditor.ScrollOrientationProperty, Syncfusion.XForms.RichTextEditor.ScrollOrientation.Vertical);
            editor.SetValue(SfRichTextEditor.AutoSizeProperty, AutoSizeOption.TextChanges);
            editor.SetValue(SfRichTextEditor.PlaceHolderProperty, placeholder);
            // TwoWay makes the editor's HTML flow back into the view model. Without it, typed text
            // would never reach the report.
            editor.SetBinding(SfRichTextEditor.HtmlTextProperty, textPath, BindingMode.TwoWay);
            // Only bold and italic are offered in the toolbar, so formatting entered from the
            // toolbar into the bound HTML is limited to those two.
            editor.SetValue(SfRichTextEditor.ToolbarOptionsProperty, ToolbarOptions.Bold | ToolbarOptions.Italic);
            frame.Content = editor;
            return frame;
        }

        private static Frame CreatePickerFrame(string title, string selectedPath, string itemsPath, string displayPath)
        {
            var frame = new Frame
            {
                Margin = new Thickness(10, 0),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = ResourceColor("ColorBorderFrame"),
                CornerRadius = 5,
                BackgroundColor = Color.White
            };
            // The arrow and the picker share the grid's single cell. The picker is added after the
            // arrow, so it is layered above it.
            var grid = new Grid();
            var arrow = CreateSvg("picker_arrow.svg", 25);
            arrow.Margin = new Thickness(0);
            arrow.HorizontalOptions = LayoutOptions.End;
            grid.Children.Add(arrow);

            // ItemDisplayBinding reads displayPath on each item. For example, inspection methods
            // show their FullName and activities show their PriorityName.
            var picker = new CustomPicker
            {
                Title = title,
                FontSize = 18,
                ItemDisplayBinding = new Binding(displayPath)
            };
            // ItemsSource is bound before SelectedItem, as on the other pages' pickers, so a
            // selection the view model already holds is not reset when the items are bound. The
            // selection must be one of the bound items for the picker to show it.
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath);
            grid.Children.Add(picker);

            frame.Content = grid;
            return frame;
        }
    }
}
