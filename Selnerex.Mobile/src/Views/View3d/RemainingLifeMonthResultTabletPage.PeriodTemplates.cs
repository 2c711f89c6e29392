/*
 * Builds the cell templates for a tablet page of month-by-month results. One template stacks a
 * period cell, a date cell and a value cell, and the other holds only a value cell. Each value
 * cell binds its text, background and text colour to one property path, and the colours go through
 * converters looked up by key, first in the page resources and then in the application resources.
 * Four nested holder classes each turn one of these templates, with either the default or the "Fs"
 * path, into fresh content.
 */
using Selnerex.Mobile.Core.Helpers;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class RemainingLifeMonthResultTabletPage : ContentPage
    {
        public RemainingLifeMonthResultTabletPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so resources declared in the page markup can already
            // be found when templates are set up.
            AddResourceTemplates();
        }

        /// <summary>
        /// The factory runs once per item, so every item gets its own views. Only the value path
        /// varies, which lets the same layout show "TccValueFs" instead of the default.
        /// </summary>
        private DataTemplate CreateTccTemplate(string valuePath = "TccValue")
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var periodLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                periodLabel.SetBinding(Label.TextProperty, "Period");
                layout.Children.Add(new Frame
                {
                    WidthRequest = 45,
                    HeightRequest = 45,
                    Padding = new Thickness(4),
                    BackgroundColor = Color.Transparent,
                    HasShadow = false,
                    Content = periodLabel
                });

                var dateLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The date is shown as two-digit month and year. The space after the colon is part
                // of the format, so it appears as a leading space in the text.
                dateLabel.SetBinding(Label.TextProperty, "Date", stringFormat: "{0: MM/yy}");
                layout.Children.Add(new Frame
                {
                    HasShadow = false,
                    BorderColor = Color.LightGray,
                    CornerRadius = 6,
                    Padding = new Thickness(2),
                    WidthRequest = 45,
                    HeightRequest = 45,
                    BackgroundColor = Color.Transparent,
                    Content = dateLabel
                });

                layout.Children.Add(CreateValueCell(valuePath));
                return layout;
            });
        }

        /// <summary>
        /// Unlike the TCC template, this one has no period or date cells, only the value cell.
        /// </summary>
        private DataTemplate CreateTclTemplate(string valuePath = "TclValue")
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Spacing = 10
                };
                layout.Children.Add(CreateValueCell(valuePath));
                return layout;
            });
        }

        /// <summary>
        /// The same path is bound three times: as text, as background through "cellStyleConverter",
        /// and as text colour through "cellTextConverter". If a converter is not found,
        /// GetConverter returns null and that binding applies the value with no conversion.
        /// </summary>
        private Frame CreateValueCell(string path)
        {
            var frame = new Frame
            {
                Padding = new Thickness(4),
                WidthRequest = 45,
                HeightRequest = 45,
                HasShadow = false,
                BorderColor = Color.LightGray,
                CornerRadius = 6
            };
            frame.SetBinding(VisualElement.BackgroundColorProperty, path, converter: GetConverter("cellStyleConverter"));

            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, path);
            label.SetBinding(Label.TextColorProperty, path, converter: GetConverter("cellTextConverter"));

            frame.Content = label;
            return frame;
        }

        /// <summary>
        /// Page resources win over application resources. If the page holds the key but its value
        /// is not an IValueConverter, the method returns null and does not fall through to the
        /// application.
        /// </summary>
        private IValueConverter GetConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        /// <summary>
        /// Period columns (period, month, TCC thickness) of the minimum panel.
        /// </summary>
        private sealed class TccPeriodsTemplate
        {
            internal object[] parentValues;
            internal RemainingLifeMonthResultTabletPage root;

            /// <summary>
            /// Calls CreateContent on each call, so it builds a new view tree every time. root must
            /// be set first, or the call fails with a null reference.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateTccTemplate().CreateContent();
        }

        private sealed class TclPeriodsTemplate
        {
            internal object[] parentValues;
            internal RemainingLifeMonthResultTabletPage root;

            internal object LoadDataTemplate() => root.CreateTclTemplate().CreateContent();
        }

        /// <summary>
        /// The same columns against the minimum with safety factor.
        /// </summary>
        private sealed class TccPeriodsFsTemplate
        {
            internal object[] parentValues;
            internal RemainingLifeMonthResultTabletPage root;

            /// <summary>
            /// Uses the same layout as TccPeriodsTemplate, bound to the "TccValueFs" value.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateTccTemplate("TccValueFs").CreateContent();
        }

        private sealed class TclPeriodsFsTemplate
        {
            internal object[] parentValues;
            internal RemainingLifeMonthResultTabletPage root;

            internal object LoadDataTemplate() => root.CreateTclTemplate("TclValueFs").CreateContent();
        }
    }
}
