/*
 * Builds, on each call, one row of a tabular list: an outer Grid holding a rounded Frame named
 * cell, whose inner six-column Grid shows an index, a part name, a coloured amount, two nested
 * lists bound to Methods and a one-decimal percentage. The named frames are created and registered
 * in a fresh name scope before anything refers to them. Later ReferenceExtension and
 * StaticResourceExtension lookups receive a service provider from CreateServiceProvider. That
 * provider is given an ancestor chain built by WithParents from the local elements plus the
 * inherited parentValues. The two nested item templates are handed to loader objects that get the
 * same chain, extended by their own ancestors, and the shared root.
 */
namespace Selnerex.Mobile.Views {
	using global::System;
	using global::System.Reflection;
	using global::Xamarin.Forms;
	using global::Xamarin.Forms.Xaml;
	
	public partial class PredictiveControlPlanTabletPage : global::Xamarin.Forms.ContentPage {
		
		private sealed partial class cf {
			/// <summary>
			/// Returns a new element tree on every call, so each bound item gets its own controls
			/// and its own name scope, and the names cell and frame1 to frame4 never clash between
			/// rows; parentValues must already be assigned, or WithParents throws on its Length.
			/// </summary>
			internal object LoadDataTemplate() {
				global::Xamarin.Forms.Grid __rootgrid__ = new global::Xamarin.Forms.Grid();
				// The scope is attached to the outer grid rather than to cell, so that the
				// Reference lookups for "cell" below can find it through the ancestor chain that
				// ends at __rootgrid__.
				global::Xamarin.Forms.Internals.INameScope __nameScope = new global::Xamarin.Forms.Internals.NameScope();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(__rootgrid__, __nameScope);
				// All named frames are created and registered up front, before any property is
				// set, because the bindings further down point at cell by name and the visual
				// state setters target frame1 to frame4 by name.
				global::Xamarin.Forms.Frame cell = new global::Xamarin.Forms.Frame();
				__nameScope.RegisterName("cell", cell);
				// StyleId is filled with the element name only when nothing has set it yet, so an
				// existing value is kept.
				if (cell.StyleId == null)
					cell.StyleId = "cell";
				global::Xamarin.Forms.Frame frame1 = new global::Xamarin.Forms.Frame();
				__nameScope.RegisterName("frame1", frame1);
				if (frame1.StyleId == null)
					frame1.StyleId = "frame1";
				global::Xamarin.Forms.Frame frame2 = new global::Xamarin.Forms.Frame();
				__nameScope.RegisterName("frame2", frame2);
				if (frame2.StyleId == null)
					frame2.StyleId = "frame2";
				global::Xamarin.Forms.Frame frame3 = new global::Xamarin.Forms.Frame();
				__nameScope.RegisterName("frame3", frame3);
				if (frame3.StyleId == null)
					frame3.StyleId = "frame3";
				global::Xamarin.Forms.Frame frame4 = new global::Xamarin.Forms.Frame();
				__nameScope.RegisterName("frame4", frame4);
				if (frame4.StyleId == null)
					frame4.StyleId = "frame4";
				// Outer cell look: no padding, light-gray border, corner radius 8, no shadow and a
				// fixed height request of 70 for every row.
				cell.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				cell.SetValue(global::Xamarin.Forms.Frame.BorderColorProperty, global::Xamarin.Forms.Color.LightGray);
				cell.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 8f);
				cell.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				cell.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, 70.0);
				// Visual states are attached to cell, so Selected and Normal switch on the cell
				// and not on the inner frames directly.
				global::Xamarin.Forms.VisualStateGroup __VisualStateGroup = new global::Xamarin.Forms.VisualStateGroup();
				__VisualStateGroup.Name = "CommonStates";
				global::Xamarin.Forms.VisualState __VisualState = new global::Xamarin.Forms.VisualState();
				__VisualState.Name = "Selected";
				// A setter without TargetName applies to the element that owns the state group,
				// here the cell itself.
				global::Xamarin.Forms.Setter __Setter = new global::Xamarin.Forms.Setter();
				__Setter.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter.Value = "#00FF99";
				// The final value is this Color; the hex channels map as 00→0.0, FF→1.0 and
				// 99→153/255=0.6, with alpha 1.0.
				__Setter.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter);
				global::Xamarin.Forms.Setter __Setter1 = new global::Xamarin.Forms.Setter();
				// TargetName is resolved through the name scope registered above, which is why
				// frame1 must be registered before the state is applied.
				__Setter1.TargetName = "frame1";
				__Setter1.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter1.Value = "#00FF99";
				__Setter1.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter1);
				global::Xamarin.Forms.Setter __Setter2 = new global::Xamarin.Forms.Setter();
				__Setter2.TargetName = "frame2";
				__Setter2.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter2.Value = "#00FF99";
				__Setter2.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter2);
				global::Xamarin.Forms.Setter __Setter3 = new global::Xamarin.Forms.Setter();
				__Setter3.TargetName = "frame3";
				__Setter3.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter3.Value = "#00FF99";
				__Setter3.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter3);
				global::Xamarin.Forms.Setter __Setter4 = new global::Xamarin.Forms.Setter();
				__Setter4.TargetName = "frame4";
				__Setter4.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter4.Value = "#00FF99";
				__Setter4.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter4);
				global::Xamarin.Forms.Setter __Setter5 = new global::Xamarin.Forms.Setter();
				__Setter5.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter5.Value = "#00FF99";
				__Setter5.Value = new global::Xamarin.Forms.Color(0.0, 1.0, 0.600000023841858, 1.0);
				__VisualState.Setters.Add(__Setter5);
				__VisualStateGroup.States.Add(__VisualState);
				// The Normal setters have no TargetName, so they set only the cell background back
				// to transparent.
				global::Xamarin.Forms.VisualState __VisualState1 = new global::Xamarin.Forms.VisualState();
				__VisualState1.Name = "Normal";
				global::Xamarin.Forms.Setter __Setter6 = new global::Xamarin.Forms.Setter();
				__Setter6.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter6.Value = "Transparent";
				__Setter6.Value = global::Xamarin.Forms.Color.Transparent;
				__VisualState1.Setters.Add(__Setter6);
				global::Xamarin.Forms.Setter __Setter7 = new global::Xamarin.Forms.Setter();
				__Setter7.Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty;
				__Setter7.Value = "Transparent";
				__Setter7.Value = global::Xamarin.Forms.Color.Transparent;
				__VisualState1.Setters.Add(__Setter7);
				__VisualStateGroup.States.Add(__VisualState1);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.VisualStateGroup>)(cell.GetValue(global::Xamarin.Forms.VisualStateManager.VisualStateGroupsProperty))).Add(__VisualStateGroup);
				// Inner grid with zero column spacing, so the bordered frames in adjacent columns
				// sit edge to edge.
				global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
				grid.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 0.0);
				// Widths are 40, 2*, 50, 1*, 1*, 1*; for example, at 640 units wide the fixed
				// columns take 90 and the remaining 550 is split into 5 stars, giving 220 to
				// column 1 and 110 to each of columns 3 to 5.
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("40"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition);
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition1 = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("2*"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition1);
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition2 = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("50"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition2);
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition3 = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition3.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition3);
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition4 = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition4.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition4);
				global::Xamarin.Forms.ColumnDefinition __ColumnDefinition5 = new global::Xamarin.Forms.ColumnDefinition();
				__ColumnDefinition5.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("1*"));
				((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)(grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty))).Add(__ColumnDefinition5);
				// Column 0 shows the row index, centred both ways.
				global::Xamarin.Forms.Label label = new global::Xamarin.Forms.Label();
				label.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
				label.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
				label.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0));
				// This binding has no Path, so the converter receives the whole bound item rather
				// than one of its properties.
				global::Xamarin.Forms.Xaml.BindingExtension __bindingextension = new global::Xamarin.Forms.Xaml.BindingExtension();
				global::Xamarin.Forms.Xaml.StaticResourceExtension __StaticResourceExtension = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
				__StaticResourceExtension.Key = "CollectionViewToIndex";
				// The resource keyed CollectionViewToIndex is looked up through the provider's
				// ancestor chain, and the cast means a resource that is not an IValueConverter
				// throws here while the template loads.
				__bindingextension.Converter = ((global::Xamarin.Forms.IValueConverter)((global::Xamarin.Forms.Xaml.IMarkupExtension)__StaticResourceExtension).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension, label, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "Converter"),
					__nameScope, 258, 52)));
				// The name collectionView is not registered in this row's scope, so
				// ReferenceExtension has to find it in the ancestors supplied through
				// parentValues.
				__bindingextension.ConverterParameter = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.ReferenceExtension {
					Name = "collectionView"
				}).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension, label, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "ConverterParameter"),
					__nameScope, 258, 52));
				// Converter and ConverterParameter must be set before ProvideValue, because the
				// Binding is built from the extension's properties at this moment, and later
				// changes to the extension would not reach it.
				label.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__bindingextension).ProvideValue(null));
				label.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(label);
				// Column 1 holds the part name inside a square-cornered, light-gray bordered
				// frame.
				frame1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				frame1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame1.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
				frame1.SetValue(global::Xamarin.Forms.Frame.BorderColorProperty, global::Xamarin.Forms.Color.LightGray);
				frame1.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				frame1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0));
				global::Xamarin.Forms.Label label1 = new global::Xamarin.Forms.Label();
				label1.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
				label1.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));
				label1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				// The left margin of 5 indents the text, and the right margin of -5 lets it use
				// the same width again on the far side.
				label1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5.0, 0.0, -5.0, 0.0));
				// PartName is read from the row's binding context; FontSizeConverter turns "12"
				// into a size of 12.
				label1.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)new global::Xamarin.Forms.Xaml.BindingExtension {
					Path = "PartName"
				}).ProvideValue(null));
				frame1.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, label1);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(frame1);
				// Column 2 has no fixed border colour; its background is driven entirely by the
				// binding below.
				frame2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
				frame2.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
				frame2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
				// The two-value Thickness means 0 horizontally and 3 vertically, so the coloured
				// block stops 3 units short of the top and bottom edges.
				frame2.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0, 3.0));
				frame2.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame2.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
				frame2.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				// Background colour comes from the whole item through the CellRerStyle converter,
				// with the cell frame as parameter, so the converter can take the row's frame into
				// account.
				global::Xamarin.Forms.Xaml.BindingExtension __bindingextension1 = new global::Xamarin.Forms.Xaml.BindingExtension();
				__bindingextension1.Converter = ((global::Xamarin.Forms.IValueConverter)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.StaticResourceExtension {
					Key = "CellRerStyle"
				}).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension1, frame2, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "Converter"),
					__nameScope, 277, 70)));
				// "cell" is found in this row's own name scope, so each row passes its own frame
				// rather than another row's.
				__bindingextension1.ConverterParameter = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.ReferenceExtension {
					Name = "cell"
				}).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension1, frame2, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "ConverterParameter"),
					__nameScope, 277, 70));
				frame2.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__bindingextension1).ProvideValue(null));
				global::Xamarin.Forms.Label label2 = new global::Xamarin.Forms.Label();
				label2.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
				label2.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
				label2.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				// AmountRer is shown bold and centred inside the coloured frame.
				label2.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)new global::Xamarin.Forms.Xaml.BindingExtension {
					Path = "AmountRer"
				}).ProvideValue(null));
				// Text colour uses the same item-plus-cell pattern as the background but with the
				// CellTextColorStyle converter; the chain here also includes label2, since the
				// target is the label.
				global::Xamarin.Forms.Xaml.BindingExtension __bindingextension2 = new global::Xamarin.Forms.Xaml.BindingExtension();
				__bindingextension2.Converter = ((global::Xamarin.Forms.IValueConverter)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.StaticResourceExtension {
					Key = "CellTextColorStyle"
				}).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension2, label2, frame2, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "Converter"),
					__nameScope, 281, 79)));
				__bindingextension2.ConverterParameter = ((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.ReferenceExtension {
					Name = "cell"
				}).ProvideValue(CreateServiceProvider(
					WithParents(__bindingextension2, label2, frame2, grid, cell, __rootgrid__),
					global::System.Reflection.RuntimeReflectionExtensions.GetRuntimeProperty(typeof(global::Xamarin.Forms.Xaml.BindingExtension), "ConverterParameter"),
					__nameScope, 281, 79));
				label2.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__bindingextension2).ProvideValue(null));
				frame2.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, label2);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(frame2);
				// Column 3 lists the item's Methods through a BindableLayout, one child per
				// element of the collection.
				frame3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
				frame3.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame3.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
				frame3.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame3.SetValue(global::Xamarin.Forms.Frame.BorderColorProperty, global::Xamarin.Forms.Color.LightGray);
				frame3.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				global::Xamarin.Forms.StackLayout stackLayout = new global::Xamarin.Forms.StackLayout();
				// The ItemsSource binding is set before the template, and BindableLayout creates
				// children from ItemTemplate for each element of Methods.
				stackLayout.SetBinding(global::Xamarin.Forms.BindableLayout.ItemsSourceProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)new global::Xamarin.Forms.Xaml.BindingExtension {
					Path = "Methods"
				}).ProvideValue(null));
				stackLayout.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				stackLayout.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0.0);
				stackLayout.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				// The template is not expanded here; LoadTemplate is a delegate to the cg loader,
				// called each time an element of Methods needs a view.
				global::Xamarin.Forms.DataTemplate DataTemplate1Template = new global::Xamarin.Forms.DataTemplate();
				cg DataTemplate1Loader = new cg();
				// The loader's ancestor chain starts with its own template and layout and ends
				// with this row's parents, so resource and name lookups inside cg can reach cell,
				// the row grid and beyond.
				DataTemplate1Loader.parentValues = WithParents(DataTemplate1Template, stackLayout, frame3, grid, cell, __rootgrid__);
				DataTemplate1Loader.root = root;
				((global::Xamarin.Forms.Internals.IDataTemplate)DataTemplate1Template).LoadTemplate = new global::System.Func<object>(DataTemplate1Loader.LoadDataTemplate);
				stackLayout.SetValue(global::Xamarin.Forms.BindableLayout.ItemTemplateProperty, DataTemplate1Template);
				frame3.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, stackLayout);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(frame3);
				// Column 4 repeats the Methods list with the ch template; this frame has no name
				// because nothing refers to it.
				global::Xamarin.Forms.Frame frame = new global::Xamarin.Forms.Frame();
				frame.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 4);
				frame.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
				// The -3 left margin pulls this frame over the neighbouring column's border.
				frame.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(-3.0, 0.0, 0.0, 0.0));
				frame.SetValue(global::Xamarin.Forms.Frame.BorderColorProperty, global::Xamarin.Forms.Color.LightGray);
				frame.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				global::Xamarin.Forms.StackLayout stackLayout1 = new global::Xamarin.Forms.StackLayout();
				stackLayout1.SetBinding(global::Xamarin.Forms.BindableLayout.ItemsSourceProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)new global::Xamarin.Forms.Xaml.BindingExtension {
					Path = "Methods"
				}).ProvideValue(null));
				stackLayout1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				stackLayout1.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0.0);
				stackLayout1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				global::Xamarin.Forms.DataTemplate DataTemplate2Template = new global::Xamarin.Forms.DataTemplate();
				// The ch loader gets an ancestor chain through stackLayout1 and frame, and the
				// same root as cg.
				ch DataTemplate2Loader = new ch();
				DataTemplate2Loader.parentValues = WithParents(DataTemplate2Template, stackLayout1, frame, grid, cell, __rootgrid__);
				DataTemplate2Loader.root = root;
				((global::Xamarin.Forms.Internals.IDataTemplate)DataTemplate2Template).LoadTemplate = new global::System.Func<object>(DataTemplate2Loader.LoadDataTemplate);
				stackLayout1.SetValue(global::Xamarin.Forms.BindableLayout.ItemTemplateProperty, DataTemplate2Template);
				frame.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, stackLayout1);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(frame);
				// Column 5 shows the percentage inside a frame with a margin of 5 on every side.
				frame4.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 5);
				frame4.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
				frame4.SetValue(global::Xamarin.Forms.Frame.CornerRadiusProperty, 0f);
				frame4.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(5.0));
				frame4.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
				global::Xamarin.Forms.Label label3 = new global::Xamarin.Forms.Label();
				label3.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"));
				label3.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("12"));
				label3.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
				label3.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
				label3.SetBinding(global::Xamarin.Forms.Label.TextProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)new global::Xamarin.Forms.Xaml.BindingExtension {
					// F1 keeps one decimal, so a PercentageAdvance of 42.357 is shown as "42.4"
					// and 7 as "7.0".
					StringFormat = "{0:F1}",
					Path = "PercentageAdvance"
				}).ProvideValue(null));
				frame4.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, label3);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)grid.Children).Add(frame4);
				// The inner grid becomes the cell content, and cell becomes the only child of the
				// outer grid that carries the name scope.
				cell.SetValue(global::Xamarin.Forms.ContentView.ContentProperty, grid);
				((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)__rootgrid__.Children).Add(cell);
				return __rootgrid__;
			}
			
			/// <summary>
			/// Builds the ancestor chain for a value target: the given objects first, nearest
			/// first, then everything in parentValues. For example, 5 local objects and a
			/// parentValues of length 3 give an array of 8, local objects at positions 0 to 4.
			/// </summary>
			private object[] WithParents(params object[] objects) {
				object[] values = new object[objects.Length + parentValues.Length];
				global::System.Array.Copy(objects, 0, values, 0, objects.Length);
				global::System.Array.Copy(parentValues, 0, values, objects.Length, parentValues.Length);
				return values;
			}
			
			/// <summary>
			/// Creates a new provider per lookup, carrying the ancestor chain and target property,
			/// the row's name scope, the XML prefix map for type names and a position pair for
			/// error reporting.
			/// </summary>
			private static global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider CreateServiceProvider(object[] objectAndParents, object targetProperty, global::Xamarin.Forms.Internals.INameScope nameScope, int lineNumber, int linePosition) {
				global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
				// One SimpleValueTargetProvider serves both as the value target and as the
				// reference provider, so StaticResource and Reference searches walk the same
				// ancestor array.
				global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objectAndParents, targetProperty, nameScope);
				serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
				// Maps the prefixes used in the markup, the default one, x, resources, converter,
				// chart, controls and models, to their XML or CLR namespaces.
				global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
				namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
				namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaceResolver.Add("resources", "clr-namespace:Selnerex.Mobile.Resources");
				namespaceResolver.Add("converter", "clr-namespace:Selnerex.Mobile.Converters");
				namespaceResolver.Add("chart", "clr-namespace:Syncfusion.SfChart.XForms;assembly=Syncfusion.SfChart.XForms");
				namespaceResolver.Add("controls", "clr-namespace:Selnerex.Mobile.Controls");
				namespaceResolver.Add("models", "clr-namespace:Selnerex.Mobile.Core.Models;assembly=Selnerex.Mobile.Core");
				// Prefixed type names resolve against the assembly that contains cf.
				serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaceResolver, global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(cf)).Assembly));
				// The two integers are stored only as position information, which parse or lookup
				// errors can report.
				serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(lineNumber, linePosition)));
				return serviceProvider;
			}
		}
	}
}
