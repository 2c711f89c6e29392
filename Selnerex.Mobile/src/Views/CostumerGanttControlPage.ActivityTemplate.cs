/*
 * Builds in code the visual tree for one activity row: a root Grid holding a rounded, clipped
 * Frame whose inner seven-column Grid shows index, name, tag, start, end, status and NTF, each as
 * a Label inside its own Frame. Each label or frame binds either to a property path of the item or
 * to the whole item run through a converter that GetConverter finds by key, first in the page's
 * resources and then in the application's. A name scope attached to the root lets the cell's
 * "Selected" visual state recolor inner frames by name. Every call returns a new, unshared tree
 * typed as object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Views
{
    public partial class CostumerGanttControlPage : ContentPage
    {
        private object LoadDataTemplate()
        {
            // Resolved once per call and reused for every label, so all seven columns share the
            // platform's Micro size.
            double microFontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            var root = new Grid();
            var rowGrid = new Grid();
            var cell = new Frame();
            var indexFrame = new Frame();
            var indexLabel = new Label();
            var nameFrame = new Frame();
            var nameLabel = new Label();
            var tagFrame = new Frame();
            var tagLabel = new Label();
            var startFrame = new Frame();
            var startLabel = new Label();
            var endFrame = new Frame();
            var endLabel = new Label();
            var statusFrame = new Frame();
            var statusLabel = new Label();
            var ntfFrame = new Frame();
            var ntfLabel = new Label();

            // Setters that have a TargetName look the target up through this scope, so it is
            // attached to the root and the frames are registered under the names the Selected
            // state uses. The index and end frames are not registered, so no setter can reach
            // them.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);
            RegisterName(nameScope, "cell", cell);
            RegisterName(nameScope, "frame1", nameFrame);
            RegisterName(nameScope, "frame2", tagFrame);
            RegisterName(nameScope, "frame3", startFrame);
            RegisterName(nameScope, "frame4", statusFrame);
            RegisterName(nameScope, "frame5", ntfFrame);

            // Zero padding lets the row grid fill the cell. Clipping makes children respect the
            // 5-unit rounded corners. HeightRequest fixes each row at 50 units.
            cell.Padding = new Thickness(0);
            cell.BorderColor = Color.LightGray;
            cell.CornerRadius = 5f;
            cell.HasShadow = false;
            cell.HeightRequest = 50;
            cell.IsClippedToBounds = true;

            // The setter without a TargetName colors the cell itself. The four targeted setters
            // color the frames registered as frame1 to frame4 (name, tag, start, status) with the
            // same green.
            var selectedColor = Color.FromHex("#00FF99");
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = selectedColor });
            selectedState.Setters.Add(new Setter { TargetName = "frame1", Property = VisualElement.BackgroundColorProperty, Value = selectedColor });
            selectedState.Setters.Add(new Setter { TargetName = "frame2", Property = VisualElement.BackgroundColorProperty, Value = selectedColor });
            selectedState.Setters.Add(new Setter { TargetName = "frame3", Property = VisualElement.BackgroundColorProperty, Value = selectedColor });
            selectedState.Setters.Add(new Setter { TargetName = "frame4", Property = VisualElement.BackgroundColorProperty, Value = selectedColor });

            // Normal sets only the cell's own background, to Transparent. It has no targeted
            // setters.
            var normalState = new VisualState { Name = "Normal" };
            normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });

            // States are switched by group and state name, so "CommonStates", "Selected" and
            // "Normal" must match exactly what the caller asks for.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(selectedState);
            commonStates.States.Add(normalState);
            VisualStateManager.GetVisualStateGroups(cell).Add(commonStates);

            // Columns are 20, 2*, 50, 1*, 1*, 1*, 30. For a 370-wide row, the fixed columns take
            // 100, and the remaining 270 splits into five shares of 54: name gets 108, and start,
            // end and status get 54 each. Zero spacing makes neighbouring frames touch.
            rowGrid.ColumnSpacing = 0;
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            // Position in the list
            Grid.SetColumn(indexFrame, 0);
            // Path "." passes the whole item to the converter, so the color can depend on any of
            // its fields.
            indexFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            indexFrame.Padding = new Thickness(0);
            indexFrame.Margin = new Thickness(0);
            indexFrame.BorderColor = Color.LightGray;
            indexLabel.HorizontalTextAlignment = TextAlignment.Center;
            indexLabel.FontSize = microFontSize;
            indexLabel.VerticalTextAlignment = TextAlignment.Center;
            indexLabel.Margin = new Thickness(0);
            indexLabel.TextColor = Color.Black;
            // The converter gets the item plus collectionView as its parameter. That reference is
            // captured when this method runs, so collectionView must already be assigned before
            // the template is built.
            indexLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("CollectionViewToIndex"), converterParameter: collectionView));
            indexFrame.Content = indexLabel;
            rowGrid.Children.Add(indexFrame);

            // Name
            Grid.SetColumn(nameFrame, 1);
            nameFrame.Padding = new Thickness(0);
            nameFrame.CornerRadius = 0f;
            // A -1 horizontal margin pulls the frame one unit over each neighbour, so adjacent
            // borders overlap into one line instead of doubling.
            nameFrame.Margin = new Thickness(-1, 0);
            nameFrame.BorderColor = Color.LightGray;
            nameFrame.HasShadow = false;
            nameFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            nameLabel.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel.FontSize = microFontSize;
            nameLabel.VerticalOptions = LayoutOptions.Center;
            nameLabel.Margin = new Thickness(5, 0);
            nameLabel.TextColor = Color.Black;
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameFrame.Content = nameLabel;
            rowGrid.Children.Add(nameFrame);

            // Tag
            Grid.SetColumn(tagFrame, 2);
            tagFrame.CornerRadius = 0f;
            // The tag, index, name and NTF frames use the row-level color converter. Start and end
            // use the cell-level one instead.
            tagFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            tagFrame.Margin = new Thickness(1);
            tagFrame.Padding = new Thickness(0);
            tagFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            tagFrame.HasShadow = false;
            tagLabel.HorizontalTextAlignment = TextAlignment.Center;
            tagLabel.VerticalOptions = LayoutOptions.Center;
            tagLabel.TextColor = Color.Black;
            tagLabel.SetBinding(Label.TextProperty, new Binding("Tag"));
            tagLabel.FontSize = microFontSize;
            // The tag column is fixed at 50 units, so long tags wrap onto more lines within the
            // 50-high cell rather than widening the column.
            tagLabel.LineBreakMode = LineBreakMode.WordWrap;
            tagFrame.Content = tagLabel;
            rowGrid.Children.Add(tagFrame);

            // Start
            Grid.SetColumn(startFrame, 3);
            startFrame.HasShadow = false;
            startFrame.BorderColor = Color.LightGray;
            startFrame.Padding = new Thickness(0);
            startFrame.Margin = new Thickness(0);
            startFrame.CornerRadius = 0f;
            // CellActivityColorConverter colors the start and end cells separately from the row
            // color used by the other columns.
            startFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellActivityColorConverter")));
            Grid.SetColumn(startLabel, 3);
            startLabel.TextColor = Color.Black;
            startLabel.Padding = new Thickness(0);
            // No StringFormat is given, so the bound value is shown in its default string form.
            startLabel.SetBinding(Label.TextProperty, new Binding("RealStartDateTimeLocal"));
            startLabel.FontSize = microFontSize;
            startLabel.HorizontalOptions = LayoutOptions.Center;
            startLabel.HorizontalTextAlignment = TextAlignment.Center;
            startLabel.VerticalTextAlignment = TextAlignment.Center;
            startFrame.Content = startLabel;
            rowGrid.Children.Add(startFrame);

            // End
            Grid.SetColumn(endFrame, 4);
            endFrame.Margin = new Thickness(1);
            endFrame.Padding = new Thickness(0);
            endFrame.HasShadow = false;
            endFrame.CornerRadius = 0f;
            endFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellActivityColorConverter")));
            endLabel.HorizontalTextAlignment = TextAlignment.Center;
            endLabel.TextColor = Color.Black;
            endLabel.VerticalOptions = LayoutOptions.Center;
            endLabel.FontSize = microFontSize;
            endLabel.SetBinding(Label.TextProperty, new Binding("RealEndDateTimeLocal"));
            endLabel.VerticalTextAlignment = TextAlignment.Center;
            endFrame.Content = endLabel;
            rowGrid.Children.Add(endFrame);

            // Status
            Grid.SetColumn(statusFrame, 5);
            statusFrame.Padding = new Thickness(0);
            statusFrame.CornerRadius = 0f;
            // Status takes both its background and, below, its text color from converters over the
            // whole item, while its text comes from the nested path Status.Name.
            statusFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellStatusStyleConverter")));
            statusFrame.BorderColor = Color.LightGray;
            statusFrame.HasShadow = false;
            statusLabel.HorizontalTextAlignment = TextAlignment.Center;
            statusLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: GetConverter("CellTextStatusStyleConverter")));
            statusLabel.VerticalOptions = LayoutOptions.Center;
            statusLabel.FontSize = microFontSize;
            statusLabel.SetBinding(Label.TextProperty, new Binding("Status.Name"));
            statusFrame.Content = statusLabel;
            rowGrid.Children.Add(statusFrame);

            // NTF
            Grid.SetColumn(ntfFrame, 6);
            ntfFrame.Padding = new Thickness(0);
            ntfFrame.CornerRadius = 0f;
            // The margin is one unit on top and bottom and two on the right, insetting the last
            // column from the cell's rounded right edge.
            ntfFrame.Margin = new Thickness(0, 1, 2, 1);
            ntfFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            ntfFrame.HasShadow = false;
            ntfLabel.HorizontalTextAlignment = TextAlignment.Center;
            ntfLabel.TextColor = Color.Black;
            ntfLabel.VerticalOptions = LayoutOptions.Center;
            ntfLabel.FontSize = microFontSize;
            ntfLabel.SetBinding(Label.TextProperty, new Binding("NTF"));
            ntfFrame.Content = ntfLabel;
            rowGrid.Children.Add(ntfFrame);

            // The named frames sit below root, where the name scope is attached, so the Selected
            // state's targets resolve from the cell.
            cell.Content = rowGrid;
            root.Children.Add(cell);
            return root;
        }

        /// <summary>
        /// Each call to LoadDataTemplate creates a new scope, so the same names are registered
        /// again for every row without clashing. An existing StyleId is kept; only a null one is
        /// filled with the registered name.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
                element.StyleId = name;
        }

        /// <summary>
        /// Page resources win over application resources. A key defined only in App-level resources
        /// resolves through the second lookup. A key missing from both makes the application
        /// dictionary's indexer throw. A resource that is not an IValueConverter makes the cast
        /// throw.
        /// </summary>
        private IValueConverter GetConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (IValueConverter)value;
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
