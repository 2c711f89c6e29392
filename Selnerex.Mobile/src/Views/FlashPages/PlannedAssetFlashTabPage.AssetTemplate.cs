/*
 * Builds, in code, the item template for a list of planned assets. Each item is a bordered card
 * whose grid shows an optional arrow icon, a tag and a name, and a favorite icon above a progress
 * text with a colored bar. Visual elements bind to the item's own properties. The tap recognizers
 * instead take the list view's binding context as their own and pass the item as their command
 * parameter. Single and double taps reach the page's tap handlers, while the favorite tap runs a
 * FavoriteCommand resolved on the list's context.
 */
using Selnerex.Mobile.Controls;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.FlashPages
{
    public partial class PlannedAssetFlashTabPage
    {
        /// <summary>
        /// The factory lambda runs once for each cell the template creates, so every view and
        /// recognizer below is new for each item and none is shared between cells.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid itemLayout = new Grid()
                {
                    StyleId = "GridCell",
                    Margin = 0,
                    Padding = 0
                };

                // Outer card that becomes the grid's parent at the end. The cast throws if the
                // resource key is missing or does not hold a Color.
                var border = new Frame
                {
                    BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                    Margin = new Thickness(5, 2),
                    CornerRadius = 5,
                    Padding = new Thickness(0),
                    HasShadow = false
                };

                // Defines two auto-height rows and three columns: auto for the arrow, star for the
                // text, and auto for the favorite area. The converter turns "Auto" into
                // GridLength.Auto and "*" into one star.
                itemLayout.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                itemLayout.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                itemLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                itemLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                itemLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                // White circle behind the arrow in cell 0,0. A size of 21 with a corner radius of
                // 10 makes it nearly round. It stays visible even when the arrow is hidden.
                var frame = new Frame
                {
                    BorderColor = (Color)Application.Current.Resources["ColorBackgroundArrow"],
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 21,
                    HeightRequest = 21,
                    Margin = new Thickness(5, 0, 0, 0),
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    BackgroundColor = Color.White,
                    HasShadow = false
                };
                Grid.SetColumn(frame, 0);
                Grid.SetRow(frame, 0);

                // A child added later in the same cell draws above earlier ones, so the arrow
                // added next overlays this circle.
                itemLayout.Children.Add(frame);

                var arrow = new SvgImageHelper()
                {
                    StyleId = "arrow",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    Margin = new Thickness(5, 0, 0, 0)
                };
                Grid.SetColumn(arrow, 0);
                Grid.SetRow(arrow, 0);
                arrow.SetBinding(SvgImageHelper.SourceProperty, new Binding { Path = "ArrowIcon" });
                // Hides the arrow whenever the item's HasPart is false.
                arrow.SetBinding(IsVisibleProperty, new Binding { Path = "HasPart" });

                itemLayout.Children.Add(arrow);

                var tagLabel = new Label
                {
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"),
                    TextColor = Color.Black
                };
                tagLabel.SetBinding(Label.TextProperty, "Tag");

                var nameLabel = new Label
                {
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16"),
                    TextColor = Color.Black,
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var stackParent = new StackLayout
                {
                    Margin = new Thickness(0, 15, 0, 10),
                    Children =
                    {
                        tagLabel,
                        nameLabel
                    }
                };
                // The text spans columns 1 and 2, so it shares column 2 with the favorite area
                // added below.
                Grid.SetColumn(stackParent, 1);
                Grid.SetRow(stackParent, 0);
                Grid.SetColumnSpan(stackParent, 2);

                itemLayout.Children.Add(stackParent);

                var doubleTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 2
                };
                doubleTap.Tapped += TapGestureRecognizer_OnTappedTwo;
                // With the recognizer's context set to the list's context and its CommandParameter
                // bound to the grid's context, which is the item, the handler can reach both the
                // list's context and the tapped item.
                doubleTap.SetBinding(BindableObject.BindingContextProperty, new Binding { Source = PlannedAssetsListView, Path = "BindingContext" });
                doubleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = itemLayout, Path = "BindingContext" });

                var singleTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                singleTap.Tapped += TapGestureRecognizer_OnTappedOne;
                singleTap.SetBinding(BindableObject.BindingContextProperty, new Binding { Source = PlannedAssetsListView, Path = "BindingContext" });
                singleTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = itemLayout, Path = "BindingContext" });

                // Empty layer that only catches taps. It spans both rows and columns 0 to 1,
                // covering the arrow and the text. Column 2 is left free so taps there reach the
                // favorite tap instead.
                var vm = new StackLayout
                {
                    GestureRecognizers =
                    {
                        doubleTap,
                        singleTap
                    }
                };
                Grid.SetRow(vm, 0);
                Grid.SetColumn(vm, 0);
                Grid.SetRowSpan(vm, 2);
                Grid.SetColumnSpan(vm, 2);

                // Added after the text so it lies above it and receives the taps.
                itemLayout.Children.Add(vm);

                var favoriteTap = new TapGestureRecognizer();
                favoriteTap.SetBinding(BindableObject.BindingContextProperty, new Binding { Source = PlannedAssetsListView, Path = "BindingContext" });
                // This binding has no explicit source, so it resolves FavoriteCommand against the
                // recognizer's own context, which is the list's context bound on the line before.
                favoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("FavoriteCommand"));
                favoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Source = itemLayout, Path = "BindingContext" });

                var favoriteIcon = new SvgImageHelper
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.End,
                };
                favoriteIcon.SetBinding(SvgImageHelper.SourceProperty, "FavoritesAssetIcon");

                // Right-aligned stack at the end of the grid's last column, pushed toward the
                // bottom of its two-row span by EndAndExpand.
                var veFav = new StackLayout
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    GestureRecognizers =
                    {
                        favoriteTap
                    },
                    Children =
                    {
                        favoriteIcon
                    }
                };
                // Spans both rows but only column 2, so it stays to the right of the tap layer.
                Grid.SetRow(veFav, 0);
                Grid.SetColumn(veFav, 2);
                Grid.SetRowSpan(veFav, 2);

                var progressLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14"),
                    TextColor = Color.Black,
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"),
                };
                progressLabel.SetBinding(Label.TextProperty, "ProgressString");

                // A thin 3 by 20 bar beside the progress text, colored through the
                // ProgressColorString binding.
                var progressBar = new BoxView
                {
                    WidthRequest = 3,
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center
                };
                progressBar.SetBinding(BoxView.ColorProperty, "ProgressColorString");

                var stackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children =
                    {
                        progressLabel,
                        progressBar
                    }
                };

                // Added after the icon, so the progress row appears below it in the vertical
                // stack.
                veFav.Children.Add(stackLayout);

                itemLayout.Children.Add(veFav);

                border.Content = itemLayout;

                // A plain StackLayout wraps the card and serves as the template's root view.
                var cardContent = new StackLayout();
                cardContent.Children.Add(border);

                return cardContent;
            });
        }
    }
}
