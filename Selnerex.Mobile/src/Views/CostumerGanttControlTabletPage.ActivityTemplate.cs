/*
 * Builds, in code, the row view for one activity in a tablet Gantt-style list. LoadDataTemplate
 * creates a fresh element tree on each call: a root grid owning a name scope, a bordered cell
 * frame, and a seven-column inner grid of frames and labels bound to the item's properties.
 * Background and text colours come from value converters that GetConverter resolves by key, first
 * from the page's resources and then from the application's. A CommonStates visual state group on
 * the root grid recolours the named frames when the row is selected and restores them when it
 * returns to Normal.
 */
namespace Selnerex.Mobile.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    
    
    [XamlFilePath("Views/CostumerGanttControlTabletPage.xaml")]
    public partial class CostumerGanttControlTabletPage : ContentPage {

        /// <summary>
        /// Resolves a converter by resource key, so a key defined on the page takes precedence over
        /// the same key in the application resources. Returns null when the key is found in neither
        /// dictionary.
        /// </summary>
        private IValueConverter GetConverter(string key) {
            object value;
            // The `as` cast means a page resource stored under this key that is not an
            // IValueConverter yields null here, and the application resources are not consulted
            // for that key.
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value as IValueConverter;
            }
            // Reached only when the page has no resources or lacks the key, so application-wide
            // converters act as the fallback.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value as IValueConverter;
            }
            // A null result is passed on as the binding's converter, leaving that binding with no
            // conversion step.
            return null;
        }

        /// <summary>
        /// Each call returns a new root grid with its own name scope. Two rows therefore never
        /// share elements, and each row's names stay unique within that row. Only cell and frame1
        /// to frame4 are registered by name. The index, end and NTF frames have no name, so the
        /// visual state setters cannot reach them.
        /// </summary>
        internal object LoadDataTemplate() {
            var rootGrid = new Grid();
            var nameScope = new NameScope();
            // The name scope has to be attached to the element that will own the visual state
            // group. Setters with a TargetName resolve their target through the scope, so without
            // it the Selected and Normal setters would find no frame.
            NameScope.SetNameScope(rootGrid, nameScope);
            var cell = new Frame();
            ((INameScope)nameScope).RegisterName("cell", cell);
            // StyleId defaults to the registered name only when nothing has already set it.
            if ((cell.StyleId == null)) {
                cell.StyleId = "cell";
            }
            var frame1 = new Frame();
            ((INameScope)nameScope).RegisterName("frame1", frame1);
            if ((frame1.StyleId == null)) {
                frame1.StyleId = "frame1";
            }
            var frame2 = new Frame();
            ((INameScope)nameScope).RegisterName("frame2", frame2);
            if ((frame2.StyleId == null)) {
                frame2.StyleId = "frame2";
            }
            var frame3 = new Frame();
            ((INameScope)nameScope).RegisterName("frame3", frame3);
            if ((frame3.StyleId == null)) {
                frame3.StyleId = "frame3";
            }
            var frame4 = new Frame();
            ((INameScope)nameScope).RegisterName("frame4", frame4);
            if ((frame4.StyleId == null)) {
                frame4.StyleId = "frame4";
            }
            // The cell is a fixed 50-unit-high rounded frame with no padding. Its inner grid
            // therefore starts at the frame's edge, and the row height does not depend on label
            // text.
            cell.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            cell.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            cell.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 5f);
            cell.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            cell.SetValue(Xamarin.Forms.VisualElement.HeightRequestProperty, 50d);
            // Clipping keeps content drawn beyond the cell, such as the inner frames pushed
            // outward by negative margins, inside the cell's bounds.
            cell.SetValue(Xamarin.Forms.Layout.IsClippedToBoundsProperty, true);
            // The group is named CommonStates, which is the group in which the visual state
            // manager applies the Selected and Normal states.
            var commonStates = new VisualStateGroup();
            commonStates.Name = "CommonStates";
            var selectedState = new VisualState();
            selectedState.Name = "Selected";
            // The first setter targets the cell frame itself. The four targeted
            // setters below colour frame1 to frame4 as well, because those frames paint their own
            // backgrounds from converters and would otherwise hide the cell's green.
            var setter = new Setter();
            setter.TargetName = "cell";
            setter.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter.Value = new Color(0, 1, 0.6000000238418579, 1);
            selectedState.Setters.Add(setter);
            var setter1 = new Setter();
            setter1.TargetName = "frame1";
            setter1.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter1.Value = new Color(0, 1, 0.6000000238418579, 1);
            selectedState.Setters.Add(setter1);
            var setter2 = new Setter();
            setter2.TargetName = "frame2";
            setter2.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter2.Value = new Color(0, 1, 0.6000000238418579, 1);
            selectedState.Setters.Add(setter2);
            var setter3 = new Setter();
            setter3.TargetName = "frame3";
            setter3.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter3.Value = new Color(0, 1, 0.6000000238418579, 1);
            selectedState.Setters.Add(setter3);
            var setter4 = new Setter();
            setter4.TargetName = "frame4";
            setter4.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter4.Value = new Color(0, 1, 0.6000000238418579, 1);
            selectedState.Setters.Add(setter4);
            // Selected is added before Normal, and both belong to the same group, so entering one
            // state removes the setters of the other.
            commonStates.States.Add(selectedState);
            var normalState = new VisualState();
            normalState.Name = "Normal";
            // Normal only returns the cell background to transparent. It has no setters for frame1
            // to frame4, so once the Selected setters are removed, frame1 to frame4 show their bound
            // converter colours again.
            var setter5 = new Setter();
            setter5.TargetName = "cell";
            setter5.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter5.Value = Xamarin.Forms.Color.Transparent;
            normalState.Setters.Add(setter5);
            // This setter has no TargetName, so it applies to the element that owns the group, the
            // root grid. Normal therefore leaves both the root grid and the cell transparent.
            var setter6 = new Setter();
            setter6.Property = Xamarin.Forms.VisualElement.BackgroundColorProperty;
            setter6.Value = Xamarin.Forms.Color.Transparent;
            normalState.Setters.Add(setter6);
            commonStates.States.Add(normalState);
            // The group is attached to the root grid rather than to the cell. It is the root grid
            // whose state changes, and its targeted setters then reach into the named children.
            VisualStateManager.GetVisualStateGroups(rootGrid).Add(commonStates);
            // Zero column spacing makes neighbouring frames touch, so their borders form
            // continuous grid lines.
            var rowGrid = new Grid();
            rowGrid.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, 0d);
            var column0 = new ColumnDefinition();
            // The columns mix fixed and star widths: 40, 4*, 100, 2*, 2*, 2*, 60. For an
            // 800-unit-wide row, 200 units go to the fixed columns. The remaining 600 are split by
            // 4+2+2+2 = 10 stars into 240, 120, 120 and 120.
            column0.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("40"));
            rowGrid.ColumnDefinitions.Add(column0);
            var column1 = new ColumnDefinition();
            column1.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("4*"));
            rowGrid.ColumnDefinitions.Add(column1);
            var column2 = new ColumnDefinition();
            column2.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("100"));
            rowGrid.ColumnDefinitions.Add(column2);
            var column3 = new ColumnDefinition();
            column3.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("2*"));
            rowGrid.ColumnDefinitions.Add(column3);
            var column4 = new ColumnDefinition();
            column4.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("2*"));
            rowGrid.ColumnDefinitions.Add(column4);
            var column5 = new ColumnDefinition();
            column5.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("2*"));
            rowGrid.ColumnDefinitions.Add(column5);
            var column6 = new ColumnDefinition();
            column6.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("60"));
            rowGrid.ColumnDefinitions.Add(column6);
            // Column 0 holds the row number. It has no name, so selection does not recolour it.
            var indexFrame = new Frame();
            indexFrame.SetValue(Xamarin.Forms.Grid.ColumnProperty, 0);
            indexFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            indexFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            indexFrame.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            indexFrame.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            // The binding path "." hands the whole item to the converter, which decides the colour
            // from the item rather than from one property.
            indexFrame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            var label = new Label();
            label.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            label.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(0));
            label.TextColor = Xamarin.Forms.Color.Black;
            // The number comes from the item together with the page's collectionView member, which
            // is passed as the converter parameter. It is not taken from a property on the item.
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(".", converter: GetConverter("CollectionViewToIndex"), converterParameter: collectionView));
            indexFrame.SetValue(Xamarin.Forms.ContentView.ContentProperty, label);
            rowGrid.Children.Add(indexFrame);
            // Column 1 shows the activity's Name in the widest star column.
            frame1.SetValue(Xamarin.Forms.Grid.ColumnProperty, 1);
            frame1.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            frame1.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            // A horizontal margin of -3 pulls this frame 3 units into each neighbouring column, so
            // adjacent borders overlap instead of doubling.
            frame1.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(-3, 0));
            frame1.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            frame1.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            // frame1 paints its own background from the converter, which is why the Selected state
            // has to override it by name.
            frame1.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            var label1 = new Label();
            label1.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));
            label1.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            label1.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            label1.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(5, 0));
            label1.TextColor = Xamarin.Forms.Color.Black;
            label1.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Name"));
            frame1.SetValue(Xamarin.Forms.ContentView.ContentProperty, label1);
            rowGrid.Children.Add(frame1);
            // Column 2, 100 units wide, shows Tag with word wrap. Long text breaks onto more lines
            // within the fixed 50-unit cell height rather than widening the column.
            frame2.SetValue(Xamarin.Forms.Grid.ColumnProperty, 2);
            frame2.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            frame2.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            frame2.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(-3, 0));
            frame2.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            frame2.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.FillAndExpand);
            frame2.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            frame2.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            var label2 = new Label();
            label2.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label2.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            label2.TextColor = Xamarin.Forms.Color.Black;
            label2.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Tag"));
            label2.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            label2.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, Xamarin.Forms.LineBreakMode.WordWrap);
            frame2.SetValue(Xamarin.Forms.ContentView.ContentProperty, label2);
            rowGrid.Children.Add(frame2);
            // Column 3 shows the real start time. frame3 sets no margin, unlike frame1 and frame2.
            frame3.SetValue(Xamarin.Forms.Grid.ColumnProperty, 3);
            frame3.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            frame3.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            frame3.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            // The start and end frames use CellActivityColorConverter instead of the row
            // converter, so these two cells can be coloured differently from the rest of the row.
            frame3.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellActivityColorConverter")));
            var startLabel = new Label();
            startLabel.SetValue(Xamarin.Forms.Grid.ColumnProperty, 3);
            startLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, Xamarin.Forms.Color.Black);
            startLabel.SetValue(Xamarin.Forms.Label.PaddingProperty, new Thickness(0));
            startLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("RealStartDateTimeLocal"));
            startLabel.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            startLabel.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            startLabel.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            startLabel.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            frame3.SetValue(Xamarin.Forms.ContentView.ContentProperty, startLabel);
            rowGrid.Children.Add(frame3);
            // The end-time frame has no name and no border colour. It keeps its converter colour
            // while the row is selected, and its vertical margin of 2 makes it 4 units shorter
            // than its neighbours.
            var endFrame = new Frame();
            endFrame.SetValue(Xamarin.Forms.Grid.ColumnProperty, 4);
            endFrame.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(0, 2));
            endFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            endFrame.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            endFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            endFrame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellActivityColorConverter")));
            var label3 = new Label();
            label3.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label3.SetValue(Xamarin.Forms.Label.TextColorProperty, Xamarin.Forms.Color.Black);
            label3.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            // The named size "Micro" is used here, where every other label in the row uses 12.
            label3.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("Micro")));
            label3.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("RealEndDateTimeLocal"));
            label3.SetValue(Xamarin.Forms.Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            endFrame.SetValue(Xamarin.Forms.ContentView.ContentProperty, label3);
            rowGrid.Children.Add(endFrame);
            // Column 5 shows Status.Name. Its frame has no margin and is registered by name, so
            // selection recolours it too.
            frame4.SetValue(Xamarin.Forms.Grid.ColumnProperty, 5);
            frame4.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            frame4.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            // The background and the label's text colour come from two different converters, both
            // given the whole item, so the status cell's fill and text colour can be set
            // separately.
            frame4.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("CellStatusStyleConverter")));
            frame4.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            frame4.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            var label4 = new Label();
            label4.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label4.SetBinding(Xamarin.Forms.Label.TextColorProperty, new Binding(".", converter: GetConverter("CellTextStatusStyleConverter")));
            label4.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            label4.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            // The path runs through Status. If Status is null the binding cannot resolve Name, and
            // the label keeps its default text.
            label4.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Status.Name"));
            frame4.SetValue(Xamarin.Forms.ContentView.ContentProperty, label4);
            rowGrid.Children.Add(frame4);
            // Column 6, fixed at 60 units, shows NTF. Its frame has no name, so it keeps its row
            // colour when selected.
            var ntfFrame = new Frame();
            ntfFrame.SetValue(Xamarin.Forms.Grid.ColumnProperty, 6);
            ntfFrame.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            ntfFrame.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
            // Only the left margin is negative, so this last frame overlaps column 5's border but
            // not the cell's right edge.
            ntfFrame.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(-3, 0, 0, 0));
            ntfFrame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Binding(".", converter: GetConverter("RowActivityColorConverter")));
            ntfFrame.SetValue(Xamarin.Forms.Frame.BorderColorProperty, new Color(0.886274516582489, 0.9019607901573181, 0.9137254953384399, 1));
            ntfFrame.SetValue(Xamarin.Forms.Frame.HasShadowProperty, false);
            var ntfLabel = new Label();
            ntfLabel.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            ntfLabel.SetValue(Xamarin.Forms.Label.TextColorProperty, Xamarin.Forms.Color.Black);
            ntfLabel.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, Xamarin.Forms.LayoutOptions.Center);
            ntfLabel.FontSize = ((double)(new FontSizeConverter().ConvertFromInvariantString("12")));
            ntfLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("NTF"));
            ntfFrame.SetValue(Xamarin.Forms.ContentView.ContentProperty, ntfLabel);
            rowGrid.Children.Add(ntfFrame);
            // Everything is nested in the order root grid, cell, inner grid, column frames,
            // labels. The visual state group on the root grid reaches the frames through the name
            // scope set at the start.
            cell.SetValue(Xamarin.Forms.ContentView.ContentProperty, rowGrid);
            rootGrid.Children.Add(cell);
            // The tree is returned as a plain object. The caller receives the root grid, with its
            // name scope and visual states already attached.
            return rootGrid;
        }
    }
}
