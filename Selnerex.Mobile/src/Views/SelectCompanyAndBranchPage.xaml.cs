/*
 * Builds the page from its XAML layout, then binds it to a new SelectCompanyAndBranchViewModel
 * created for each page instance.
 */
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class SelectCompanyAndBranchPage : BaseContentPage
    {
        public SelectCompanyAndBranchPage()
        {
            InitializeComponent();
            BindingContext = new SelectCompanyAndBranchViewModel();
        }
    }
}
