/*
 * Shows one RER flight record on a page whose bindings come from a fresh view model; a tap opens a
 * photo browser over that view model's files.
 */
using Stormlion.PhotoBrowser;
using Selnerex.Mobile.Core.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.Models;
using Photo = Stormlion.PhotoBrowser.Photo;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerRepairControlRerDetailPage : ContentPage
    {

        private CostumerRepairControlRerDetailViewModel _vm;
        public CostumerRepairControlRerDetailPage(RERFlightInformationModel rer)
        {
            InitializeComponent();

            // The instance is kept in _vm so the tap handler reads the same Files the bindings
            // use.
            BindingContext = _vm = new CostumerRepairControlRerDetailViewModel();

            _vm.SelectedRer = rer;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // With a null or empty Files list the tap does nothing, so the browser never opens
                // empty.
                if(_vm.Files == null || !_vm.Files.Any())
                {
                    return;
                }

                // Each file's Url becomes one photo, and the action button closes the browser.
                var photoBrower = new PhotoBrowser
                {
                    Photos = _vm.Files.Select(f => new Photo { URL = f.Url }).ToList(),

                    ActionButtonPressed = (int index) => PhotoBrowser.Close(),

                    EnableGrid = true

                };

                photoBrower.Show();

            }
            catch (Exception)
            {
                // Any exception while building or showing the browser is swallowed and the tap
                // simply ends.
                return;
            }
        }
    }
}
