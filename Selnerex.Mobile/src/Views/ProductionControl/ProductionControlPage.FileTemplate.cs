/*
 * Builds the item template for FileList. Each item becomes a 65×65 cell holding a rounded, clipped
 * thumbnail and a small delete button at its left edge. Both taps run commands from FileList's
 * binding context and pass the cell's own item as the parameter.
 */
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.ProductionControl
{
	public partial class ProductionControlPage : ContentPage
	{
		private DataTemplate LoadDataTemplate()
		{
			return new DataTemplate(() =>
			{
				var gridCell = new Grid()
				{
					StyleId = "GridCell",
					WidthRequest = 65,
					HeightRequest = 65,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					ColumnSpacing = 0,
					RowSpacing = 0,
					Margin = new Thickness(10, 4, 0, 0),
				};

				// outer frame
				var FileFrame = new Frame
				{
					Padding = new Thickness(0),
					CornerRadius = 32f,
					HasShadow = false,
					IsClippedToBounds = true,
				};
				var fileTap = new TapGestureRecognizer();
				// The recognizer takes FileList's BindingContext so that "ViewImageCommand"
				// resolves on the list's context rather than on the item the cell is bound to.
				fileTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: FileList));
				fileTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ViewImageCommand"));
				// The parameter is the item shown in this cell, so the command knows which file
				// was tapped.
				fileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridCell));
				FileFrame.GestureRecognizers.Add(fileTap);

				// image
				{
					object converter;
					// Page resources are searched before application resources; if neither holds
					// the key, converter stays null and the binding gets no converter.
					if (!Resources.TryGetValue("BytesToImageSourceConverter", out converter))
						Application.Current.Resources.TryGetValue("BytesToImageSourceConverter", out converter);

					var FileImage = new Image
					{
						HeightRequest = 60,
						WidthRequest = 60,
						Aspect = Aspect.AspectFill,
						BackgroundColor = Color.LightGray,
					};
					// "GetCharArray" is read from the item and passed through the converter to
					// produce the image source.
					FileImage.SetBinding(Image.SourceProperty, new Binding("GetCharArray", converter: converter as IValueConverter));

					var grid1 = new Grid
					{
						Children = { FileImage }
					};
					FileFrame.Content = grid1;
				}

				gridCell.Children.Add(FileFrame);

				// delete button
				{
					var DeleteImageFrame = new Frame()
					{
						VerticalOptions = LayoutOptions.Center,
						HasShadow = false,
						IsClippedToBounds = true,
						BackgroundColor = Color.Transparent,
						HorizontalOptions = LayoutOptions.Start,
						WidthRequest = 25,
						HeightRequest = 25,
						TranslationX = -10,
						Padding = new Thickness(0),
					};
					// Visibility is bound per item, so each cell can show or hide its delete
					// button on its own.
					DeleteImageFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("EditIsVisible"));
					var deleteTap = new TapGestureRecognizer();
					// This follows the same pattern as the file tap: the command comes from the
					// list's context and the parameter from this cell's item.
					deleteTap.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: FileList));
					deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RemovePhotoAttachmentCommand"));
					deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("BindingContext", source: gridCell));
					DeleteImageFrame.GestureRecognizers.Add(deleteTap);

					var DeleteImage = new Controls.SvgImageHelper()
					{
						HorizontalOptions = LayoutOptions.Center,
						Source = "deleteRed.svg",
					};

					DeleteImageFrame.Content = DeleteImage;
					gridCell.Children.Add(DeleteImageFrame);
				}

				return gridCell;
			});
		}
	};
}
