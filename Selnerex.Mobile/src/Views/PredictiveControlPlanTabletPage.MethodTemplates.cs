/*
 * Builds in code the small cell views for inspection-method items. One view shows a rounded badge,
 * tinted and labelled from the item, with a dot that appears when the item has attachments. The
 * other shows only a bold advance text. Each returns a Grid whose children bind by
 * InspectionMethod property names, so whoever hosts the view must set its binding context to such
 * an item. FindStaticResource resolves a resource key, looking at the page first and then at the
 * application.
 */
namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanTabletPage : Xamarin.Forms.ContentPage
    {
        internal object LoadInspectionMethodTemplate()
        {
            // The grid has no row or column definitions, so the badge and the dot both sit in the
            // single cell at 0,0 and overlap.
            Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
            grid.Margin = new Xamarin.Forms.Thickness(0.0);
            grid.Padding = new Xamarin.Forms.Thickness(1.0);
            grid.RowSpacing = 0.0;
            grid.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

            Xamarin.Forms.Frame frame = new Xamarin.Forms.Frame();
            frame.Padding = new Xamarin.Forms.Thickness(4.0, 0.0);
            frame.Margin = new Xamarin.Forms.Thickness(1.0);
            Xamarin.Forms.Grid.SetColumn(frame, 0);
            frame.CornerRadius = 5f;
            // The badge colour comes from the item's Color property, so each item can show a
            // different tint.
            frame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Xamarin.Forms.Binding(nameof(Selnerex.Mobile.Core.Models.InspectionMethod.Color)));
            frame.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
            frame.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            frame.HasShadow = false;

            Xamarin.Forms.Label label = new Xamarin.Forms.Label();
            label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            label.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            label.FontSize = 10.0;
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(nameof(Selnerex.Mobile.Core.Models.InspectionMethod.Abbreviation)));
            label.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            frame.Content = label;
            grid.Children.Add(frame);

            Xamarin.Forms.BoxView boxView = new Xamarin.Forms.BoxView();
            // The dot is visible only while HasAttachmends is true; otherwise it takes no space.
            boxView.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Xamarin.Forms.Binding(nameof(Selnerex.Mobile.Core.Models.InspectionMethod.HasAttachmends)));
            // If neither dictionary holds this key, FindStaticResource returns null, and this
            // unboxing cast to the Color struct then throws.
            boxView.BackgroundColor = (Xamarin.Forms.Color)FindStaticResource("NavigationPrimary");
            // Both children are centred in the same cell, so this 15-unit shift moves the dot off
            // the badge's centre and towards its right edge.
            boxView.TranslationX = 15.0;
            boxView.HeightRequest = 5.0;
            boxView.WidthRequest = 5.0;
            boxView.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            boxView.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
            boxView.CornerRadius = new Xamarin.Forms.CornerRadius(3.0);
            grid.Children.Add(boxView);
            return grid;
        }

        internal object LoadAdvanceTemplate()
        {
            Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
            grid.Margin = new Xamarin.Forms.Thickness(0.0);
            grid.Padding = new Xamarin.Forms.Thickness(1.0);
            grid.RowSpacing = 0.0;
            grid.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

            Xamarin.Forms.Frame frame = new Xamarin.Forms.Frame();
            frame.Padding = new Xamarin.Forms.Thickness(0.0);
            frame.Margin = new Xamarin.Forms.Thickness(0.0);
            Xamarin.Forms.Grid.SetColumn(frame, 0);
            frame.HorizontalOptions = Xamarin.Forms.LayoutOptions.Center;
            frame.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            frame.HasShadow = false;

            Xamarin.Forms.Label label = new Xamarin.Forms.Label();
            label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            label.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            label.FontSize = 10.0;
            // OneWay pushes AdvanceString changes into the label, and the label never writes back
            // to the item.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(nameof(Selnerex.Mobile.Core.Models.InspectionMethod.AdvanceString), Xamarin.Forms.BindingMode.OneWay));
            label.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            frame.Content = label;
            grid.Children.Add(frame);
            return grid;
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Checking the page first lets a page-level entry override an application entry with
            // the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            Xamarin.Forms.Application application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // A key missing from both dictionaries yields null rather than an exception.
            return null;
        }
    }
}
