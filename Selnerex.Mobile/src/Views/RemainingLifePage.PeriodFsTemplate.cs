/*
 * Builds the data template that draws one period as a single narrow column of six stacked cells: a
 * bold period heading, a month and year date, and four value cells. Each cell is a flat Frame with
 * a centred Label inside it. The labels take their text from bindings, and the four value frames
 * also take their background colour from bindings, so each bound item supplies both its numbers
 * and their colours. The template is built in code by a factory, so every rendered item gets its
 * own views, bound against whatever binding context the host assigns.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views {

	public partial class RemainingLifePage : ContentPage {
        /// <summary>
        /// Each call creates a new template and nothing is cached, so a caller that wants one
        /// shared template must keep the result itself.
        /// </summary>
        private DataTemplate LoadFsDataTemplate()
        {
            // The factory runs once for each rendered item, so the labels and frames created below
            // are never shared between items.
            return new DataTemplate(() =>
            {
                var periodLabel = new Label()
                {
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binding paths are plain strings, checked only at run time and not by the
                // compiler, so a renamed property on the bound item breaks silently.
                periodLabel.SetBinding(Label.TextProperty, "Period");

                // Unlike the other labels, this one uses text alignment instead of layout options,
                // so it fills its frame and centres the text inside it.
                var dateLabel = new Label()
                {
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The string format gives the abbreviated month name and the four-digit year,
                // separated by " / ".
                dateLabel.SetBinding(Label.TextProperty, "Date", stringFormat: "{0:MMM / yyyy}");

                var tccLabel = new Label()
                {
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                tccLabel.SetBinding(Label.TextProperty, "TccValueFs");

                // Padding is 5 on the left and right and 0 on the top and bottom, so the colour
                // block keeps the text off the sides but fills the full 30-unit row height.
                var tccFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 0),
                    Content = tccLabel
                };
                // The bound item, not the template, chooses each value cell's background, while
                // the text stays black whatever colour arrives.
                tccFrame.SetBinding(VisualElement.BackgroundColorProperty, "TccValueColorMinWithFs");

                // The other three value cells repeat this label-in-frame pattern, each with its
                // own text and colour paths.
                var tclLabel = new Label()
                {
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                tclLabel.SetBinding(Label.TextProperty, "TclValueFs");

                var tclFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 0),
                    Content = tclLabel
                };
                tclFrame.SetBinding(VisualElement.BackgroundColorProperty, "TclValueColorMinWithFs");

                var tccPnLabel = new Label()
                {
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                tccPnLabel.SetBinding(Label.TextProperty, "TccPnValueFs");

                var tccPnFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 0),
                    Content = tccPnLabel
                };
                tccPnFrame.SetBinding(VisualElement.BackgroundColorProperty, "TccPnValueColorMinWithFs");

                var tclPnLabel = new Label()
                {
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                tclPnLabel.SetBinding(Label.TextProperty, "TclPnValueFs");

                var tclPnFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(5, 0),
                    Content = tclPnLabel
                };
                tclPnFrame.SetBinding(VisualElement.BackgroundColorProperty, "TclPnValueColorMinWithFs");

                // The rows add up to 30 + 40 + 30 × 4 = 190 units, in one column 80 units wide, so
                // every item takes the same 80 by 190 block and the cells do not grow with their
                // text.
                return new Grid()
                {
                    RowDefinitions =
                    {
                        new RowDefinition(){Height = new GridLength(30)},
                        new RowDefinition(){Height = new GridLength(40)},
                        new RowDefinition(){Height = new GridLength(30)},
                        new RowDefinition(){Height = new GridLength(30)},
                        new RowDefinition(){Height = new GridLength(30)},
                        new RowDefinition(){Height = new GridLength(30)}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(80) },
                    },
                    Children = {
                        {
                            new Frame
                            {
                                // Each child entry is (view, column, row), so all cells sit in
                                // column 0 from row 0 down to row 5. This heading frame sets no
                                // background of its own.
                                HasShadow = false,
                                Margin = new Thickness(0, 0, 0, 0),
                                Padding = new Thickness(5, 0),
                                Content = periodLabel
                            }, 0, 0
                        },
                        {
                            new Frame
                            {
                                // The date frame's background is a fixed hex colour rather than a
                                // bound one, so it looks the same for every item. It sits in row
                                // 1, the only 40-unit row.
                                HasShadow = false,
                                Margin = new Thickness(0, 0, 0, 0),
                                Padding = new Thickness(5, 0),
                                BackgroundColor = Color.FromHex("#757e8a"),
                                Content = dateLabel
                            }, 0, 1
                        },
                        { tccFrame, 0, 2 },
                        { tclFrame, 0, 3 },
                        { tccPnFrame, 0, 4 },
                        { tclPnFrame, 0, 5 }
                    }
                };
            });
        }
    }
}
