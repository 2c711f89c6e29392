/*
 * Builds a one-cell view that shows the bound "Lost" value as small white text centred on a gray,
 * shadowless frame, and returns it as an object.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class TrendPage : ContentPage
    {
        private object LoadDataTemplate()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(
                new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            // The single column is fixed at 30 units wide, so the frame and label never grow past
            // that width.
            grid.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(30) });

            Frame boolFrame = new Frame();
            Grid.SetRow(boolFrame, 0);
            boolFrame.HasShadow = false;
            boolFrame.Margin = new Thickness(0);
            boolFrame.Padding = new Thickness(5, 0, 5, 0);
            boolFrame.BackgroundColor = Color.Gray;
            Label lblBool = new Label();
            // The binding resolves "Lost" against the BindingContext the grid inherits when used.
            lblBool.SetBinding(Label.TextProperty, "Lost");
            lblBool.FontSize = 12;
            lblBool.TextColor = Color.White;
            lblBool.HorizontalOptions = LayoutOptions.Center;
            lblBool.VerticalOptions = LayoutOptions.Center;
            boolFrame.Content = lblBool;

            // The frame is the grid's only child.
            grid.Children.Add(boolFrame);
            return grid;
        }
    }
}
