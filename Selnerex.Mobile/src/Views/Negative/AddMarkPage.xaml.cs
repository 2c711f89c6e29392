/*
 * Builds a compiled XAML page whose bindings read from a view model that the locator resolves when
 * the page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Negative
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddMarkPage : ContentPage
    {
        private Core.ViewModels.Negative.AddMarkViewModel _vm;
        public AddMarkPage()
        {
            InitializeComponent();
            // The chained assignment keeps the same resolved instance in the field and as the
            // binding context.
            BindingContext = _vm = Core.ViewModels.Base.ViewModelLocator.Resolve<Core.ViewModels.Negative.AddMarkViewModel>();
        }
    }
}
