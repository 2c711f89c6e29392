using Xamarin.Forms;

namespace Selnerex.Mobile.Views.ProductionControl
{
    public partial class ProductionControlPage : ContentPage
    {
        /// <summary>
        /// The loader the code-built file list's ItemTemplate calls for each attachment: the cell
        /// that LoadDataTemplate (ProductionControlPage.FileTemplate) lays out, on this page.
        /// </summary>
        private sealed class FileTemplate
        {
            internal ProductionControlPage root;

            internal object LoadDataTemplate()
            {
                return root.LoadDataTemplate().CreateContent();
            }
        }
    }
}
