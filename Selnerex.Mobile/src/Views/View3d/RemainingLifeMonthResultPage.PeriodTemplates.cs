/*
 * Builds period cells in code as Xamarin.Forms views, bound to each row's Period, Date and TCC or
 * TCL value properties. Each loader method creates a TccRowTemplate or TclCellTemplate with this
 * page as root, changes the value path for the FS variants, and calls LoadDataTemplate, which
 * builds a new StackLayout on every call. Value cells get their background and text colors from
 * converters looked up by key, in the page's resources first and then in the application's.
 */
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d {
    
    public partial class RemainingLifeMonthResultPage : ContentPage {

        /// <summary>
        /// The page is passed as root so that the template can reach FindConverter, and valuePath
        /// keeps its default of TccValue.
        /// </summary>
        private object LoadMinAsmeTccPeriodTemplate() => new TccRowTemplate { root = this }.LoadDataTemplate();

        private object LoadMinAsmeTclPeriodTemplate() => new TclCellTemplate { root = this }.LoadDataTemplate();

        /// <summary>
        /// Same layout as the plain TCC template, with the value frame and label bound to
        /// TccValueFs instead.
        /// </summary>
        private object LoadMinAsmeFsTccPeriodTemplate() => new TccRowTemplate { root = this, valuePath = "TccValueFs" }.LoadDataTemplate();

        private object LoadMinAsmeFsTclPeriodTemplate() => new TclCellTemplate { root = this, valuePath = "TclValueFs" }.LoadDataTemplate();

        /// <summary>
        /// A key found in the page's resources ends the search even when its value is not an
        /// IValueConverter, so the result is null without checking the application's resources.
        /// Null also comes back when neither dictionary has the key, and the binding then runs
        /// without a converter.
        /// </summary>
        private IValueConverter FindConverter(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        private sealed class TccRowTemplate {
            
            /// <summary>
            /// Must be set before LoadDataTemplate, because that method calls FindConverter on it
            /// with no null check.
            /// </summary>
            internal RemainingLifeMonthResultPage root;

            /// <summary>
            /// The value shown in the cell: TccValue, or TccValueFs for the safety-factor panel.
            /// </summary>
            internal string valuePath = "TccValue";

            /// <summary>
            /// Stacks three 45-by-45 frames in the StackLayout's default vertical order: the period
            /// number, the date, and the value cell, whose colors depend on the bound value.
            /// </summary>
            internal object LoadDataTemplate() {
                StackLayout stacklayout = new StackLayout();

                Frame frame = new Frame {
                    WidthRequest = 45,
                    HeightRequest = 45,
                    Padding = new Thickness(4),
                    BackgroundColor = Color.Transparent,
                    HasShadow = false
                };
                Label label = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, "Period");
                frame.Content = label;
                stacklayout.Children.Add(frame);

                Frame frame1 = new Frame {
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6,
                    Padding = new Thickness(2),
                    WidthRequest = 45,
                    HeightRequest = 45,
                    BackgroundColor = Color.Transparent
                };
                Label label1 = new Label {
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The space after the colon is a literal in the custom format, so the text gets a
                // leading space: March 2024 shows as " 03/24". The slash is replaced by the
                // current culture's date separator.
                label1.SetBinding(Label.TextProperty, "Date", stringFormat: "{0: MM/yy}");
                frame1.Content = label1;
                stacklayout.Children.Add(frame1);

                Frame frame2 = new Frame {
                    Padding = new Thickness(4),
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6,
                    WidthRequest = 45,
                    HeightRequest = 45
                };
                // The frame background and the label text color both bind to the same value path,
                // so one value change updates the text and both colors together.
                frame2.SetBinding(VisualElement.BackgroundColorProperty, valuePath, converter: root.FindConverter("cellStyleConverter"));
                Label label2 = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label2.SetBinding(Label.TextProperty, valuePath);
                label2.SetBinding(Label.TextColorProperty, valuePath, converter: root.FindConverter("cellTextConverter"));
                frame2.Content = label2;
                stacklayout.Children.Add(frame2);
                return stacklayout;
            }
        }
        
        private sealed class TclCellTemplate {
            
            internal RemainingLifeMonthResultPage root;

            /// <summary>
            /// The value shown in the cell: TclValue, or TclValueFs for the safety-factor panel.
            /// </summary>
            internal string valuePath = "TclValue";

            /// <summary>
            /// Builds only the value cell, using the same frame size, converters and binding as the
            /// last frame of the TCC layout.
            /// </summary>
            internal object LoadDataTemplate() {
                StackLayout stacklayout = new StackLayout {
                    Spacing = 10
                };

                Frame frame = new Frame {
                    Padding = new Thickness(4),
                    WidthRequest = 45,
                    HeightRequest = 45,
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty, valuePath, converter: root.FindConverter("cellStyleConverter"));
                Label label = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, valuePath);
                label.SetBinding(Label.TextColorProperty, valuePath, converter: root.FindConverter("cellTextConverter"));
                frame.Content = label;
                stacklayout.Children.Add(frame);
                return stacklayout;
            }
        }

        private sealed partial class ExtraCellTemplate {

            internal object[] parentValues;

            internal RemainingLifeMonthResultPage root;
        }
    }
}
