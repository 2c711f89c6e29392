/*
 * Shows a tree for one piece of equipment: the constructor binds a resolved TreeViewModel, gives
 * it the equipment and starts loading, while the node-size handler sizes each node to its content.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using ImageFromXamarinUI;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreePage : ContentPage
    {
        TreeViewModel _vm;

        public TreePage(Equipment equipment)
        {
            InitializeComponent();

            this.BindingContext = _vm = ViewModelLocator.Resolve<TreeViewModel>();

            this.On<iOS>().SetUseSafeArea(true);

            _vm.Equipment = equipment;

            // Not awaited, so the constructor returns before loading finishes.
            Task.Run(_vm.LoadData);
        }

        private void treeView_QueryNodeSize(object sender, QueryNodeSizeEventArgs e)
        {
            e.Height = e.GetActualNodeHeight();
            // Marking the event handled makes the tree view use the measured height rather than
            // its default.
            e.Handled = true;
        }
    }
}
