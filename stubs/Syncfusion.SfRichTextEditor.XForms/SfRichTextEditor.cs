// Stands in for Syncfusion's SfRichTextEditor: its formatting toolbar is the platform's; here the
// text is edited in a plain Editor showing PlaceHolder, whose text is HtmlText (two-way), so the
// host can type into it like any Editor.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.RichTextEditor
{
    /// <summary>
    /// The way the editor scrolls.
    /// </summary>
    public enum ScrollOrientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// When the editor grows to its text.
    /// </summary>
    public enum AutoSizeOption
    {
        None,
        TextChanges
    }

    /// <summary>
    /// The toolbar's buttons.
    /// </summary>
    [Flags]
    public enum ToolbarOptions
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        All = 7
    }

    /// <summary>
    /// A text editor with formatting.
    /// </summary>
    public class SfRichTextEditor : ContentView
    {
        public static readonly BindableProperty HtmlTextProperty =
            BindableProperty.Create(nameof(HtmlText), typeof(string), typeof(SfRichTextEditor), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceHolderProperty =
            BindableProperty.Create(nameof(PlaceHolder), typeof(string), typeof(SfRichTextEditor), null);
        public static readonly BindableProperty AutoSizeProperty =
            BindableProperty.Create(nameof(AutoSize), typeof(AutoSizeOption), typeof(SfRichTextEditor), AutoSizeOption.None);
        public static readonly BindableProperty ScrollOrientationProperty =
            BindableProperty.Create(nameof(ScrollOrientation), typeof(ScrollOrientation), typeof(SfRichTextEditor), ScrollOrientation.Vertical);
        public static readonly BindableProperty ToolbarOptionsProperty =
            BindableProperty.Create(nameof(ToolbarOptions), typeof(ToolbarOptions), typeof(SfRichTextEditor), ToolbarOptions.All);

        public SfRichTextEditor()
        {
            var editor = new Editor();
            editor.SetBinding(Editor.TextProperty, new Binding(nameof(HtmlText), BindingMode.TwoWay, source: this));
            editor.SetBinding(Editor.PlaceholderProperty, new Binding(nameof(PlaceHolder), source: this));
            Content = editor;
        }

        public string HtmlText
        {
            get { return (string)GetValue(HtmlTextProperty); }
            set { SetValue(HtmlTextProperty, value); }
        }

        public string PlaceHolder
        {
            get { return (string)GetValue(PlaceHolderProperty); }
            set { SetValue(PlaceHolderProperty, value); }
        }

        public AutoSizeOption AutoSize
        {
            get { return (AutoSizeOption)GetValue(AutoSizeProperty); }
            set { SetValue(AutoSizeProperty, value); }
        }

        public ScrollOrientation ScrollOrientation
        {
            get { return (ScrollOrientation)GetValue(ScrollOrientationProperty); }
            set { SetValue(ScrollOrientationProperty, value); }
        }

        public ToolbarOptions ToolbarOptions
        {
            get { return (ToolbarOptions)GetValue(ToolbarOptionsProperty); }
            set { SetValue(ToolbarOptionsProperty, value); }
        }
    }
}
