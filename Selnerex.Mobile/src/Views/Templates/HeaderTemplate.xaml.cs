/*
 * Header list cell whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderTemplate : ViewCell
    {
        public HeaderTemplate()
        {
            // Builds the views declared in this cell's XAML.
            InitializeComponent();
        }
    }
}
