/*
 * Builds the notification form in code: status picker, SLA and GI options, observations, progress
 * slider or switch, photo attachments and a send button, with values and visibility bound to the
 * view model that ViewModelLocator auto-wires.
 */
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class NotifyPage : ContentPage
    {
        // The views the code-behind moves or focuses; built below in place of XAML fields.
        private CustomPicker SlaPicker;
        private Slider ProgressSlider;
        private StackLayout CameraStackLayout;
        private StackLayout GalleryStackLayout;
        private Frame AttachmentFrame;

        /// <summary>
        /// Builds the whole page in code; resources must be registered before bindings that look
        /// them up, or the converter lookup throws.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            var titleLabel = new Label
            {
                TextColor = Color.White,
                Text = AppResources.SelectStatus,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.RuntimePlatform == Device.iOS
                    ? Device.GetNamedSize(NamedSize.Header, typeof(Label))
                    : Device.GetNamedSize(NamedSize.Body, typeof(Label))
            };
            var titleLayout = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["NavigationPrimary"],
                Spacing = 0,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };
            titleLayout.Children.Add(titleLabel);
            NavigationPage.SetTitleView(this, new ContentView { Content = titleLayout });
            var reportsItem = new ToolbarItem { Text = AppResources.HistoricalReports };
            reportsItem.SetBinding(MenuItem.CommandProperty, "OpenReportsCommand");
            ToolbarItems.Add(reportsItem);

            Resources.Add("BytesToImageSourceConverter", new BytesToImageSourceConverter());

            // Activity summary
            var tagLabel = new Label();
            tagLabel.SetBinding(Label.TextProperty, "Activity.TagToShow");
            var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
            nameLabel.SetBinding(Label.TextProperty, "Activity.Name");
            var plannedStartTitle = new Label { Text = AppResources.PlannedStart, FontAttributes = FontAttributes.Bold };
            var plannedEndTitle = new Label { Text = AppResources.PlannedEnd, FontAttributes = FontAttributes.Bold };
            var activityInfo = new StackLayout();
            Grid.SetColumn(activityInfo, 0);
            activityInfo.Children.Add(tagLabel);
            activityInfo.Children.Add(nameLabel);
            activityInfo.Children.Add(plannedStartTitle);
            activityInfo.Children.Add(plannedEndTitle);

            var scopeTitle = new Label { Text = AppResources.Scope, FontAttributes = FontAttributes.Bold };
            var scopeLabel = new Label();
            scopeLabel.SetBinding(Label.TextProperty, "SelectedScope.Name");
            var plannedStartLabel = new Label();
            plannedStartLabel.SetBinding(Label.TextProperty, "Activity.PlannedStartDate");
            var plannedEndLabel = new Label();
            plannedEndLabel.SetBinding(Label.TextProperty, "Activity.PlannedEndDate");
            var scopeInfo = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            Grid.SetColumn(scopeInfo, 1);
            scopeInfo.Children.Add(scopeTitle);
            scopeInfo.Children.Add(scopeLabel);
            scopeInfo.Children.Add(plannedStartLabel);
            scopeInfo.Children.Add(plannedEndLabel);

            var activityGrid = new Grid { RowSpacing = 0 };
            activityGrid.ColumnDefinitions.Add(new ColumnDefinition());
            activityGrid.ColumnDefinitions.Add(new ColumnDefinition());
            activityGrid.Children.Add(activityInfo);
            activityGrid.Children.Add(scopeInfo);
            var activityFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 5,
                Content = activityGrid
            };

            // Status
            var statusTitle = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                TextColor = Color.Black,
                FontSize = 14,
                Text = AppResources.Status,
                FontAttributes = FontAttributes.Bold
            };
            var statusArrow = new SvgImageHelper
            {
                Margin = new Thickness(5, 0),
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End
            };
            statusArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            var statusPicker = new CustomPicker
            {
                Title = AppResources.SelectStatus,
                FontSize = 18,
                ItemDisplayBinding = new Binding("Name")
            };
            statusPicker.SetBinding(Picker.SelectedItemProperty, "SelectedStatus");
            statusPicker.SetBinding(Picker.ItemsSourceProperty, "Statuses");
            var statusLoading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 15,
                WidthRequest = 15,
                Margin = new Thickness(25, 0)
            };
            statusLoading.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingStatuses");
            statusLoading.SetBinding(VisualElement.IsVisibleProperty, "LoadingStatuses");
            var statusGrid = new Grid();
            statusGrid.Children.Add(statusArrow);
            statusGrid.Children.Add(statusPicker);
            statusGrid.Children.Add(statusLoading);
            var statusFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = statusGrid
            };
            var statusLayout = new StackLayout { Spacing = 5 };
            statusLayout.Children.Add(statusTitle);
            statusLayout.Children.Add(statusFrame);

            // Notification options
            var notificationLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            notificationLabel.SetBinding(Label.TextProperty, "NotificationLabel");

            var slaButton = new Button
            {
                Text = "SLA",
                BackgroundColor = (Color)Application.Current.Resources["SlaColor"],
                CornerRadius = 5,
                TextColor = Color.White
            };
            slaButton.SetBinding(VisualElement.IsVisibleProperty, "CanSendSla");
            slaButton.SetBinding(VisualElement.IsEnabledProperty, "UserCanNotify");
            slaButton.SetBinding(Button.CommandProperty, "OpenSLAModalCommand");
            slaButton.Clicked += Button_Clicked;

            var giButton = new Button
            {
                Text = "GI",
                BackgroundColor = (Color)Application.Current.Resources["GIColor"],
                CornerRadius = 5,
                TextColor = Color.White
            };
            giButton.SetBinding(VisualElement.IsEnabledProperty, "UserCanNotify");
            giButton.SetBinding(VisualElement.IsVisibleProperty, "CanSendGi");
            giButton.SetBinding(Button.CommandProperty, "OpenGICommand");

            var flashButtons = new StackLayout { Spacing = 10 };
            flashButtons.SetBinding(VisualElement.IsVisibleProperty, "IsFlashOptionVisible");
            flashButtons.Children.Add(slaButton);
            flashButtons.Children.Add(giButton);

            var slaArrow = new SvgImageHelper
            {
                Margin = new Thickness(5, 0),
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End
            };
            slaArrow.SetValue(SvgImageHelper.SourceProperty, "picker_arrow.svg");
            SlaPicker = new CustomPicker
            {
                StyleId = nameof(SlaPicker),
                Title = AppResources.SelectStatus,
                FontSize = 18,
                ItemDisplayBinding = new Binding("Name")
            };
            SlaPicker.SetBinding(Picker.SelectedItemProperty, "SelectedSLA");
            SlaPicker.SetBinding(Picker.ItemsSourceProperty, "SLATypes");
            var slaLoading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 15,
                WidthRequest = 15,
                Margin = new Thickness(25, 0)
            };
            slaLoading.SetBinding(ActivityIndicator.IsRunningProperty, "LoadingStatuses");
            slaLoading.SetBinding(VisualElement.IsVisibleProperty, "LoadingStatuses");
            var slaGrid = new Grid();
            slaGrid.Children.Add(slaArrow);
            slaGrid.Children.Add(SlaPicker);
            slaGrid.Children.Add(slaLoading);
            var slaPickerFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = slaGrid
            };
            var slaCommentsEditor = new CustomEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = AppResources.SlaComments_
            };
            slaCommentsEditor.SetBinding(Editor.TextProperty, "FlashComments");
            var slaCommentsFrame = new Frame { CornerRadius = 5, Content = slaCommentsEditor };
            var slaContent = new StackLayout();
            slaContent.Children.Add(slaPickerFrame);
            slaContent.Children.Add(slaCommentsFrame);
            var slaFrame = new Frame
            {
                Padding = new Thickness(3, 5),
                BackgroundColor = (Color)Application.Current.Resources["SlaColor"],
                CornerRadius = 5,
                Content = slaContent
            };
            slaFrame.SetBinding(VisualElement.IsVisibleProperty, "IsSLATypeVisible");

            var giCommentsEditor = new CustomEditor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = AppResources.GiComments_
            };
            giCommentsEditor.SetBinding(Editor.TextProperty, "FlashComments");
            var giCommentsFrame = new Frame { CornerRadius = 5, Content = giCommentsEditor };
            var giContent = new StackLayout();
            giContent.Children.Add(giCommentsFrame);
            var giFrame = new Frame
            {
                Padding = new Thickness(3, 5),
                BackgroundColor = (Color)Application.Current.Resources["GIColor"],
                CornerRadius = 5,
                Content = giContent
            };
            giFrame.SetBinding(VisualElement.IsVisibleProperty, "IsGIVisible");

            var notificationLayout = new StackLayout { Margin = new Thickness(0, 5) };
            notificationLayout.Children.Add(notificationLabel);
            notificationLayout.Children.Add(flashButtons);
            notificationLayout.Children.Add(slaFrame);
            notificationLayout.Children.Add(giFrame);

            // Observations
            var observationsTitle = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                TextColor = Color.Black,
                FontSize = 14,
                Text = AppResources.Observations,
                FontAttributes = FontAttributes.Bold
            };
            var observationsEditor = new CustomEditor
            {
                FontSize = 18,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = AppResources.WriteYourObservationsHere
            };
            observationsEditor.SetBinding(Editor.TextProperty, "Observations");
            var observationsFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : new Thickness(5, 8),
                HasShadow = false,
                BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = observationsEditor
            };
            var observationsLayout = new StackLayout { Spacing = 5 };
            observationsLayout.Children.Add(observationsTitle);
            observationsLayout.Children.Add(observationsFrame);

            // Progress
            var progressTitle = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                TextColor = Color.Black,
                FontSize = 14,
                Text = AppResources.Advancement,
                FontAttributes = FontAttributes.Bold
            };
            ProgressSlider = new Slider
            {
                Minimum = 0,
                Maximum = 100,
                MinimumTrackColor = (Color)Application.Current.Resources["NavigationPrimary"],
                MaximumTrackColor = Color.Blue,
                HeightRequest = 50,
                BackgroundColor = Color.Transparent
            };
            ProgressSlider.SetBinding(VisualElement.IsEnabledProperty, "UserCanNotify");
            ProgressSlider.SetBinding(Slider.ValueProperty, "Progress");
            var progressValueLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            Grid.SetColumn(progressValueLabel, 1);
            progressValueLabel.SetBinding(Label.TextProperty, new Binding("Value", source: ProgressSlider, stringFormat: "{0:N0}"));
            var percentLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                Text = "%"
            };
            Grid.SetColumn(percentLabel, 2);
            var progressGrid = new Grid();
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            progressGrid.Children.Add(ProgressSlider);
            progressGrid.Children.Add(progressValueLabel);
            progressGrid.Children.Add(percentLabel);
            var progressFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = progressGrid
            };
            var progressLayout = new StackLayout { Spacing = 0 };
            progressLayout.SetBinding(VisualElement.IsVisibleProperty, "ProgressIsVisible");
            progressLayout.Children.Add(progressTitle);
            progressLayout.Children.Add(progressFrame);

            // Progress as a switch
            var checkProgressTitle = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                TextColor = Color.Black,
                FontSize = 14,
                Text = AppResources.Advancement,
                FontAttributes = FontAttributes.Bold
            };
            var pendingLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(4, 0, 0, 0),
                FontSize = 14,
                TextColor = Color.Black,
                Text = AppResources.Pending
            };
            Grid.SetColumn(pendingLabel, 0);
            var checkProgressSwitch = new Switch();
            Grid.SetColumn(checkProgressSwitch, 1);
            checkProgressSwitch.SetBinding(Switch.IsToggledProperty, "CheckProgress");
            checkProgressSwitch.SetBinding(VisualElement.IsEnabledProperty, "UserCanNotify");
            var setLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0),
                FontSize = 14,
                TextColor = Color.Black,
                Text = AppResources.Set
            };
            Grid.SetColumn(setLabel, 2);
            var checkProgressGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            checkProgressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            checkProgressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            checkProgressGrid.Children.Add(pendingLabel);
            checkProgressGrid.Children.Add(checkProgressSwitch);
            checkProgressGrid.Children.Add(setLabel);
            var checkProgressFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                HasShadow = false,
                BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                CornerRadius = 5,
                BackgroundColor = Color.White,
                Content = checkProgressGrid
            };
            var checkProgressLayout = new StackLayout { Spacing = 10 };
            checkProgressLayout.SetBinding(VisualElement.IsVisibleProperty, "CheckProgressIsVisible");
            checkProgressLayout.Children.Add(checkProgressTitle);
            checkProgressLayout.Children.Add(checkProgressFrame);

            // Attachments
            var attachmentsGrid = new Grid
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(attachmentsGrid, 4);
            Grid.SetColumn(attachmentsGrid, 0);
            Grid.SetColumnSpan(attachmentsGrid, 2);
            attachmentsGrid.SetBinding(VisualElement.IsVisibleProperty, "UserCanNotify");
            attachmentsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            attachmentsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            attachmentsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var imagePreview = new Image { Aspect = Aspect.AspectFill };
            imagePreview.SetBinding(Image.SourceProperty, new Binding("BytesImage", converter: (IValueConverter)Resources["BytesToImageSourceConverter"]));
            var imageFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 28,
                HeightRequest = 60,
                WidthRequest = 60,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start,
                IsClippedToBounds = true,
                Content = imagePreview
            };
            imageFrame.SetBinding(VisualElement.IsVisibleProperty, "IsImage");
            var deleteIcon = new SvgImageHelper
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 16,
                HeightRequest = 16,
                TranslationX = -10
            };
            deleteIcon.SetValue(SvgImageHelper.SourceProperty, "deleteRed.svg");
            var imageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(10, 4, 0, 0)
            };
            imageGrid.Children.Add(imageFrame);
            imageGrid.Children.Add(deleteIcon);
            var removeImageTap = new TapGestureRecognizer();
            removeImageTap.SetBinding(TapGestureRecognizer.CommandProperty, "RemovePhotoAttachmentCommand");
            var imageLayout = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            imageLayout.SetBinding(VisualElement.IsVisibleProperty, "HasImage");
            imageLayout.GestureRecognizers.Add(removeImageTap);
            imageLayout.Children.Add(imageGrid);

            var attachIcon = new SvgImageHelper
            {
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.Center
            };
            attachIcon.SetValue(SvgImageHelper.SourceProperty, "attach.svg");
            var showAttachmentTap = new TapGestureRecognizer();
            showAttachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "AttachmentTappedCommand");
            showAttachmentTap.Tapped += ShowFrame_OnTapped;
            var attachButtonFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 30,
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(5) : new Thickness(2),
                HasShadow = false,
                Margin = new Thickness(0),
                Content = attachIcon
            };
            Grid.SetColumn(attachButtonFrame, 1);
            attachButtonFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SelectedBackgroundColor");
            attachButtonFrame.GestureRecognizers.Add(showAttachmentTap);

            var cameraTap = new TapGestureRecognizer();
            cameraTap.SetBinding(TapGestureRecognizer.CommandProperty, "CameraTappedCommand");
            var cameraIcon = new SvgImageHelper
            {
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.Center
            };
            cameraIcon.SetValue(SvgImageHelper.SourceProperty, "camara.svg");
            CameraStackLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            CameraStackLayout.GestureRecognizers.Add(cameraTap);
            CameraStackLayout.Children.Add(cameraIcon);

            var galleryTap = new TapGestureRecognizer();
            galleryTap.SetBinding(TapGestureRecognizer.CommandProperty, "GalleryTappedCommand");
            var galleryIcon = new SvgImageHelper
            {
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.Center
            };
            galleryIcon.SetValue(SvgImageHelper.SourceProperty, "galleria.svg");
            GalleryStackLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            GalleryStackLayout.GestureRecognizers.Add(galleryTap);
            GalleryStackLayout.Children.Add(galleryIcon);

            var hideAttachmentTap = new TapGestureRecognizer();
            hideAttachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "AttachmentTappedCommand");
            hideAttachmentTap.Tapped += HidenFrame_OnTapped;
            var hideAttachmentIcon = new SvgImageHelper { HeightRequest = 55 };
            hideAttachmentIcon.SetValue(SvgImageHelper.SourceProperty, "attach.svg");
            var hideAttachmentLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            hideAttachmentLayout.GestureRecognizers.Add(hideAttachmentTap);
            hideAttachmentLayout.Children.Add(hideAttachmentIcon);

            var attachmentButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            attachmentButtons.Children.Add(CameraStackLayout);
            attachmentButtons.Children.Add(GalleryStackLayout);
            attachmentButtons.Children.Add(hideAttachmentLayout);

            AttachmentFrame = new Frame
            {
                Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(5) : new Thickness(2),
                Margin = new Thickness(0),
                HasShadow = false,
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Content = attachmentButtons
            };
            Grid.SetColumn(AttachmentFrame, 0);
            Grid.SetColumnSpan(AttachmentFrame, 2);
            AttachmentFrame.SetDynamicResource(Frame.BorderColorProperty, "ColorBorderFrame");
            AttachmentFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SelectedBackgroundColor");
            AttachmentFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowAttachmentButtons");

            attachmentsGrid.Children.Add(imageLayout);
            attachmentsGrid.Children.Add(attachButtonFrame);
            attachmentsGrid.Children.Add(AttachmentFrame);

            var formLayout = new StackLayout
            {
                Padding = new Thickness(10),
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            formLayout.Children.Add(activityFrame);
            formLayout.Children.Add(statusLayout);
            formLayout.Children.Add(notificationLayout);
            formLayout.Children.Add(observationsLayout);
            formLayout.Children.Add(progressLayout);
            formLayout.Children.Add(checkProgressLayout);
            formLayout.Children.Add(attachmentsGrid);

            var scrollView = new ScrollView { Content = formLayout };
            Grid.SetRow(scrollView, 0);

            // Send area
            var messageLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.DodgerBlue
            };
            messageLabel.SetBinding(Label.TextProperty, "UserMessage");
            messageLabel.SetBinding(VisualElement.IsVisibleProperty, "MessageVisibility");

            var sendButton = new Button
            {
                HeightRequest = 45,
                Text = AppResources.Send,
                TextColor = Color.White,
                BackgroundColor = (Color)Application.Current.Resources["ButtonColorGreen"],
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 10)
            };
            sendButton.SetBinding(VisualElement.IsVisibleProperty, "UserCanNotify");
            sendButton.SetBinding(Button.CommandProperty, "SendCommand");
            sendButton.SetBinding(VisualElement.IsEnabledProperty, "ButtonIsEnabled");

            var sendingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Color = Color.White,
                HeightRequest = 30,
                Margin = new Thickness(10, 0, 10, 10)
            };
            sendingIndicator.SetBinding(VisualElement.IsVisibleProperty, "SendingNotification");
            sendingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "SendingNotification", BindingMode.TwoWay);

            var sendGrid = new Grid();
            sendGrid.Children.Add(sendButton);
            sendGrid.Children.Add(sendingIndicator);

            var bottomLayout = new StackLayout { Margin = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(bottomLayout, 1);
            bottomLayout.Children.Add(messageLabel);
            bottomLayout.Children.Add(sendGrid);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(scrollView);
            rootGrid.Children.Add(bottomLayout);

            Content = rootGrid;
        }
    }
}
