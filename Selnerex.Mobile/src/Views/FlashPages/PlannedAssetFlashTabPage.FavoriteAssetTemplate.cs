/*
 * Builds in code the view tree for one list row: a bordered frame around a three-column grid with
 * an arrow badge, tag and name text, and a right-hand column showing an icon and a progress
 * readout. The visuals bind to properties of the row's item, which reaches them through the
 * inherited binding context. The tap recognizers take their commands from the binding context of
 * PlannedAssetsFavoriteListView and pass the row's item as the parameter. Each call creates a
 * fresh set of controls, so no view is shared between rows.
 */
using Selnerex.Mobile.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    public partial class PlannedAssetFlashTabPage : TabbedPage
    {
        #region ArrowGrid
        /// <summary>
        /// Returns the outer StackLayout typed as object. The application resources must hold Color
        /// values under both looked-up keys, or the casts fail.
        /// </summary>
        private object LoadDataTemplate()
        {
            // A 21x21 white rounded square that sits behind the 20x20 arrow in the same cell with
            // the same 5-unit left margin, so the arrow appears framed by its border.
            var arrowBackground = new Frame
            {
                BorderColor = (Color)Application.Current.Resources["ColorBackgroundArrow"],
                CornerRadius = 10,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 21,
                HeightRequest = 21,
                HasShadow = false
            };
            Grid.SetColumn(arrowBackground, 0);
            Grid.SetRow(arrowBackground, 0);

            var arrow = new SvgImageHelper
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetColumn(arrow, 0);
            Grid.SetRow(arrow, 0);
            // Only the arrow's visibility follows HasPart, so when HasPart is false the empty
            // white badge still shows.
            arrow.SetBinding(SvgImageHelper.SourceProperty, "ArrowIcon");
            arrow.SetBinding(VisualElement.IsVisibleProperty, "HasPart");

            var tagLabel = new Label { FontSize = 14, TextColor = Color.Black };
            tagLabel.SetBinding(Label.TextProperty, "Tag");
            var nameLabel = new Label { FontSize = 16, TextColor = Color.Black, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var textStack = new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 10),
                Children =
                {
                    tagLabel,
                    nameLabel
                }
            };
            // Spanning columns 1 and 2 lets the text run under the right-hand column, which is
            // added later and therefore drawn over it.
            Grid.SetColumn(textStack, 1);
            Grid.SetRow(textStack, 0);
            Grid.SetColumnSpan(textStack, 2);

            var gridCellFavorite = new Grid // GridCellFavorite
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition() { Height = GridLength.Auto },
                    new RowDefinition() { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var oneTap = new TapGestureRecognizer(); // GridCellFavorite - Tap once command
            // The command is resolved against the list view's context rather than the row's item,
            // while the parameter comes from the grid's context, which is the row's item.
            oneTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: PlannedAssetsFavoriteListView));
            oneTap.SetBinding(TapGestureRecognizer.CommandProperty, "OneTapCommand");
            oneTap.NumberOfTapsRequired = 1;
            oneTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridCellFavorite));

            var twoTap = new TapGestureRecognizer(); // GridCellFavorite - Tap twice command
            twoTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: PlannedAssetsFavoriteListView));
            twoTap.SetBinding(TapGestureRecognizer.CommandProperty, "TwoTapCommand");
            // The single-tap and double-tap recognizers sit on the same element and share the same
            // command source and parameter.
            twoTap.NumberOfTapsRequired = 2;
            twoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridCellFavorite));

            // This layout is empty and exists only to receive taps. It spans both rows and columns
            // 0 and 1 and is added after the arrow and text, so it covers them and leaves column 2
            // to the unmark column.
            var tapArea = new StackLayout
            {
                GestureRecognizers =
                {
                    oneTap,
                    twoTap
                }
            };
            Grid.SetRow(tapArea, 0);
            Grid.SetColumn(tapArea, 0);
            Grid.SetRowSpan(tapArea, 2);
            Grid.SetColumnSpan(tapArea, 2);

            // NumberOfTapsRequired is left at its default of one.
            var unMarkFavoriteTap = new TapGestureRecognizer(); // UnMarkFavorite column - Tap once command
            unMarkFavoriteTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: PlannedAssetsFavoriteListView));
            unMarkFavoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, "UnMarkFavoriteCommand");
            unMarkFavoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridCellFavorite));

            var unMarkFavoriteIcon = new SvgImageHelper // UnMarkFavoriteIcon
            {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };
            unMarkFavoriteIcon.SetBinding(SvgImageHelper.SourceProperty, "FavoritesAssetIcon");

            var progressLabel = new Label { FontSize = 14, TextColor = Color.Black, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End };
            progressLabel.SetBinding(Label.TextProperty, "ProgressString");
            var progressBar = new BoxView { WidthRequest = 3, HeightRequest = 20, VerticalOptions = LayoutOptions.Center };
            progressBar.SetBinding(BoxView.ColorProperty, "ProgressColorString");

            // The recognizer is on the whole column, so tapping the progress text or bar also runs
            // UnMarkFavoriteCommand.
            var unMarkFavoriteColumn = new StackLayout // UnMarkFavorite column
            {
                Margin = new Thickness(0, 0, 5, 0),
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                GestureRecognizers =
                {
                    unMarkFavoriteTap
                },
                Children =
                {
                    unMarkFavoriteIcon,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.End,
                        Spacing = 0,
                        Children =
                        {
                            progressLabel,
                            progressBar
                        }
                    }
                }
            };
            // Spanning both rows keeps the icon and progress readout in the right-hand column for
            // the full height of the cell.
            Grid.SetRow(unMarkFavoriteColumn, 0);
            Grid.SetColumn(unMarkFavoriteColumn, 2);
            Grid.SetRowSpan(unMarkFavoriteColumn, 2);

            // The add order sets the drawing order, with later children on top. The badge comes
            // before the arrow, the text before the tap area, and the unmark column last so its
            // taps are not caught by the tap area.
            gridCellFavorite.Children.Add(arrowBackground);
            gridCellFavorite.Children.Add(arrow);
            gridCellFavorite.Children.Add(textStack);
            gridCellFavorite.Children.Add(tapArea);
            gridCellFavorite.Children.Add(unMarkFavoriteColumn);

            return new StackLayout
            {
                Children =
                {
                    new Frame // GridCellFavorite - Background
                    {
                        // Thickness(5, 2) gives 5 units of margin on the left and right and 2 on
                        // the top and bottom, separating adjacent rows.
                        BorderColor = (Color)Application.Current.Resources["ColorBorderFrame"],
                        CornerRadius = 5,
                        Margin = new Thickness(5, 2),
                        Padding = new Thickness(0),
                        HasShadow = false,
                        Content = gridCellFavorite
                    }
                }
            };
        }
        #endregion
    }
}
