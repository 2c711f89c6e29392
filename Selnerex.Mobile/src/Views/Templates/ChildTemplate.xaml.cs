/*
 * List cell whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChildTemplate : ViewCell
    {
        public ChildTemplate()
        {
            // Creates the cell's XAML-declared views here.
            InitializeComponent();
        }
    }
}
