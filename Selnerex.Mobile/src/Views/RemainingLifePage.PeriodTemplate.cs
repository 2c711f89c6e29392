/*
 * Builds, in code, a fixed-size cell layout: a single 80-unit column of six rows, each a
 * borderless Frame holding one centered Label. Every label's text is bound to a property of
 * whatever BindingContext the returned grid inherits, since no Source is set on any binding. The
 * first row shows the period and the second a formatted date on a fixed grey background. The last
 * four rows each show a value and also bind their frame's background color to a matching property,
 * so each cell's color follows its data.
 */
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class RemainingLifePage : ContentPage
    {
        object LoadDataTemplate()
        {
            

            // Fixed heights give a cell 30+40+30+30+30+30 = 190 units tall and 80 wide, so long
            // text is clipped rather than growing the cell.
            var g = new Grid();

            // Rows are added in order, so their index is what each Grid.SetRow call below refers
            // to; inserting a row shifts every later frame.
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30)});
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });

            

            // Frames set no column, so each stays in column 0, the only one defined.
            var sp0 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) };
            Grid.SetRow(sp0, 0);
            sp0.Content = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            sp0.Content.SetBinding(Label.TextProperty, new Binding { Path = "Period"});
            g.Children.Add(sp0);

            var sp1 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) , BackgroundColor = Color.FromRgb(117, 126, 138) };
            Grid.SetRow(sp1, 1);
            sp1.Content = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            // StringFormat renders the abbreviated month name, a slash and a four-digit year,
            // using the current culture's month names.
            sp1.Content.SetBinding(Label.TextProperty, new Binding { Path = "Date", StringFormat = "{0:MMM / yyyy}" });
            g.Children.Add(sp1);

            var sp2 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) };
            Grid.SetRow(sp2, 2);
            sp2.Content = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            sp2.Content.SetBinding(Label.TextProperty, new Binding { Path = "TccValue" });
            // The color is bound on the Frame, not the Label, so it fills the whole cell, and the
            // bound value must be usable as a Color.
            sp2.SetBinding(Frame.BackgroundColorProperty, new Binding { Path = "TccValueColorMin" });
            g.Children.Add(sp2);

            var sp3 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) };
            Grid.SetRow(sp3, 3);
            sp3.Content = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            sp3.Content.SetBinding(Label.TextProperty, new Binding { Path = "TclValue" });
            sp3.SetBinding(Frame.BackgroundColorProperty, new Binding { Path = "TclValueColorMin" });
            g.Children.Add(sp3);

            var sp4 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) };
            Grid.SetRow(sp4, 4);
            sp4.Content = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            sp4.Content.SetBinding(Label.TextProperty, new Binding { Path = "TccPnValue" });
            sp4.SetBinding(Frame.BackgroundColorProperty, new Binding { Path = "TccPnValueColorMin" });
            g.Children.Add(sp4);

            var sp5 = new Frame { HasShadow = false, Margin = new Thickness(0), Padding = new Thickness(5, 0) };
            Grid.SetRow(sp5, 5);
            sp5.Content = new Label
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            sp5.Content.SetBinding(Label.TextProperty, new Binding { Path = "TclPnValue" });
            sp5.SetBinding(Frame.BackgroundColorProperty, new Binding { Path = "TclPnValueColorMin" });
            g.Children.Add(sp5);

            // The grid is returned as object, so callers must cast it back to a view before using
            // it as one.
            return g;
        }
    }
}
