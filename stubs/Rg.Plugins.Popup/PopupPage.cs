// Stands in for Rg.Plugins.Popup's PopupPage: a ContentPage shown above the navigation stack
// through PopupNavigation, with the open/close animation the XAML sets.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page pushed onto PopupNavigation.Instance's stack.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null);

        public IPopupAnimation Animation
        {
            get { return (IPopupAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        /// <summary>
        /// A popup's parent is the Application, so Page's default would pop a modal page instead:
        /// false lets Popup.SendBackPressed close this popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
