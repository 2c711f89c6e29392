/*
 * Registers three named DataTemplates in the page's resources. Each one builds a vertical stack of
 * 45-unit square framed labels bound to properties of the item it is applied to. Two templates
 * show a single value cell (TccValue or TclValue), and both the background and the text colour of
 * that cell come from the same value through the cellStyleConverter and cellTextConverter
 * resources. The third template stacks a period, a formatted date and a TccValue cell into one
 * column. The converters are looked up only when a template builds its views, so they must already
 * be in Resources at that point rather than at registration.
 */
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class RemainingLifeMonthResultTabletPage : ContentPage
    {
        /// <summary>
        /// The body of the parameterless constructor in RemainingLifeMonthResultTabletPage.PeriodTemplates.
        /// </summary>
        private void AddResourceTemplates()
        {
            // ResourceDictionary.Add throws when a key is already present, so this method can run
            // only once per page instance. A second call would fail at this first key.
            Resources.Add("ParamsTemplate", new DataTemplate(() =>
            {
                // Every cell in all three templates uses this same 45-unit width and height.
                const int SIZE = 45;

                var padding = new Thickness(4);

                var columnStack = new StackLayout();

                var paramsFrame = new Frame()
                {
                    WidthRequest = SIZE,
                    HeightRequest = SIZE,
                    Padding = padding,
                    BackgroundColor = Color.Transparent,
                    HasShadow = false
                };

                // Once the binding context is set, this binding replaces the Transparent
                // background set above. If the resource is not an IValueConverter, the as cast
                // yields null and the binding runs with no converter.
                paramsFrame.SetBinding(Frame.BackgroundColorProperty, "TccValue", converter: Resources["cellStyleConverter"] as IValueConverter);

                paramsFrame.Content = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }; 
                
                // Content is typed as View, so the Label-specific properties are bound through
                // SetBinding on it.
                paramsFrame.Content.SetBinding(Label.TextProperty, "TccValue");
                paramsFrame.Content.SetBinding(Label.TextColorProperty, "TccValue", converter: Resources["cellTextConverter"] as IValueConverter);

                columnStack.Children.Add(paramsFrame);
                // The lambda returns a new StackLayout each time the template is applied, so each
                // item gets its own views.
                return columnStack;
            }));

            Resources.Add("LimitionparamsTemplate", new DataTemplate(() =>
            {
                 const int SIZE = 45;

                // The Spacing of 10 has no visible effect while the stack holds only one frame.
                var columnStack = new StackLayout() { Spacing = 10 };

                var paramsFrame = new Frame()
                {
                    Padding = new Thickness(4),
                    WidthRequest = SIZE,
                    HeightRequest = SIZE
                };

                // This uses the same colour scheme as ParamsTemplate but is keyed on TclValue.
                // Unlike ParamsTemplate, the frame below also gets a light grey rounded border.
                paramsFrame.SetBinding(Frame.BackgroundColorProperty, "TclValue", converter: Resources["cellStyleConverter"] as IValueConverter);

                paramsFrame.HasShadow = false;
                paramsFrame.BorderColor = Color.LightGray;
                paramsFrame.CornerRadius = 6;
                paramsFrame.Content = new Label() { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                paramsFrame.Content.SetBinding(Label.TextProperty, "TclValue");
                paramsFrame.Content.SetBinding(Label.TextColorProperty, "TclValue", converter: Resources["cellTextConverter"] as IValueConverter);

                columnStack.Children.Add(paramsFrame);

                return columnStack;
            }));

            Resources.Add("TimerListTemplate", new DataTemplate(() =>
            {
                const int SIZE = 45;

                // The date cell gets the tighter 2-unit padding, while the period and value cells
                // get 4.
                var paddingFrame = new Thickness(2);
                var paddingColumn = new Thickness(4);

                var columnStack = new StackLayout();

                var firstFrame = new Frame()
                {
                    Padding = paddingColumn,
                    HasShadow = false,
                    WidthRequest = SIZE,
                    HeightRequest = SIZE,
                    BackgroundColor = Color.Transparent
                };

                firstFrame.Content = new Label() { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                // The period cell has no border and a transparent background, so only its text
                // shows.
                firstFrame.Content.SetBinding(Label.TextProperty, "Period");

                columnStack.Children.Add(firstFrame);

                var dateValueFrame = new Frame()
                {
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6,
                    Padding = paddingFrame,
                    WidthRequest = SIZE,
                    HeightRequest = SIZE,
                    BackgroundColor = Color.Transparent
                };

                dateValueFrame.Content = new Label() { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                // The format " MM/yy" keeps its leading space as literal text, so a Date of 15
                // March 2024 is shown as " 03/24".
                dateValueFrame.Content.SetBinding(Label.TextProperty, "Date", stringFormat: "{0: MM/yy}");

                columnStack.Children.Add(dateValueFrame);

                var secondFrame = new Frame()
                {
                    Padding = paddingColumn,
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6,
                    WidthRequest = SIZE,
                    HeightRequest = SIZE
                };

                // The bottom cell repeats the TccValue colouring from ParamsTemplate, but inside a
                // bordered frame.
                secondFrame.SetBinding(Frame.BackgroundColorProperty, "TccValue", converter: Resources["cellStyleConverter"] as IValueConverter);

                secondFrame.Content = new Label() { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                secondFrame.Content.SetBinding(Label.TextProperty, "TccValue");
                secondFrame.Content.SetBinding(Label.TextColorProperty, "TccValue", converter: Resources["cellTextConverter"] as IValueConverter);

                columnStack.Children.Add(secondFrame);

                return columnStack;
            }));
        }
    }

}
