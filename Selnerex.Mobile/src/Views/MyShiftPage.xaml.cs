/*
 * Binds a Xamarin.Forms page to a resolved view model and reruns its equipment refresh command
 * when the search bar is cleared.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;

namespace Selnerex.Mobile.Views
{
    public partial class MyShiftPage : ContentPage
    {
        private MyShiftViewModel _vm;
        public MyShiftPage()
        {
            InitializeComponent();
            // The same instance is kept in _vm so the text handler can run its command.
            BindingContext = _vm = ViewModelLocator.Resolve<MyShiftViewModel>();
            On<iOS>().SetUseSafeArea(true);
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == string.Empty)
            {
                // Clearing "ab" refreshes, but deleting the last of one character ("a" to "") does
                // not.
                if (e.OldTextValue == null || e.OldTextValue.Length > 1)
                {
                    _vm.EquipmentRefreshCommand.Execute(null);
                }
            }
        }
    }
}
