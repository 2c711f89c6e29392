/*
 * Builds the item templates for inspection methods and advance values on the predictive control
 * plan page, each a small grid whose controls bind to the item's properties, and resolves the
 * marker colour from page resources before application resources.
 */
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views;

public partial class PredictiveControlPlanPage : ContentPage
{
	private DataTemplate CreateInspectionMethodTemplate()
	{
		// The factory runs once per displayed item, so every cell gets its own controls, bound to
		// the item's Color, Abbreviation and HasAttachmends.
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				Margin = new Thickness(0.0),
				Padding = new Thickness(1.0),
				RowSpacing = 0.0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var frame = new Frame
			{
				Padding = new Thickness(4.0, 0.0),
				Margin = new Thickness(1.0),
				CornerRadius = 5f,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HasShadow = false
			};
			Grid.SetColumn(frame, 0);
			frame.SetBinding(VisualElement.BackgroundColorProperty, "Color");

			var label = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 8.0,
				FontAttributes = FontAttributes.Bold
			};
			label.SetBinding(Label.TextProperty, "Abbreviation");

			frame.Content = label;
			grid.Children.Add(frame);

			// TranslationX applies after layout, so the centred 5×5 dot is drawn 15 units right of
			// the badge without resizing the grid.
			var attachmentMarker = new BoxView
			{
				BackgroundColor = (Color)GetStaticResource("NavigationPrimary"),
				TranslationX = 15.0,
				HeightRequest = 5.0,
				WidthRequest = 5.0,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				CornerRadius = new CornerRadius(3.0)
			};
			attachmentMarker.SetBinding(VisualElement.IsVisibleProperty, "HasAttachmends");

			grid.Children.Add(attachmentMarker);
			return grid;
		});
	}

	private DataTemplate CreateAdvanceTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				Margin = new Thickness(0.0),
				Padding = new Thickness(1.0),
				RowSpacing = 0.0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var frame = new Frame
			{
				Padding = new Thickness(0.0),
				Margin = new Thickness(0.0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HasShadow = false
			};
			Grid.SetColumn(frame, 0);

			var label = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				FontAttributes = FontAttributes.Bold
			};
			// OneWay keeps the label display-only.
			label.SetBinding(Label.TextProperty, "AdvanceString", BindingMode.OneWay);

			frame.Content = label;
			grid.Children.Add(frame);
			return grid;
		});
	}

	/// <summary>
	/// A page resource wins over an application resource with the same key.
	/// </summary>
	private object GetStaticResource(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out var value))
		{
			return value;
		}
		// The application dictionary is indexed directly, so a key absent there too is not caught
		// here.
		return Application.Current.Resources[key];
	}
}
