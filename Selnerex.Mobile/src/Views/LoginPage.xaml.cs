using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// Sign-in: e-mail and password, checked by LoginViewModel, which then opens the company and branch choice.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel();
        }
    }
}
