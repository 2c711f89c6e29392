/*
 * Code-behind for a popup page that works on one planned asset. The constructor builds a view
 * model from that asset and makes it the binding context. Each checkbox handler passes its change
 * to the matching Painting method on that view model and ignores the sender and event arguments.
 */
using System;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenerateTrackingPopupPage : PopupPage
    {
        private GenerateTrackingPopupViewModel _vm;
        public GenerateTrackingPopupPage(PlannedAsset selectedEquipment)
        {
            InitializeComponent();
            // The view model is also kept in _vm so the handlers can call it without casting
            // BindingContext.
            BindingContext = _vm = new GenerateTrackingPopupViewModel(selectedEquipment);
        }

        /// <summary>
        /// Runs on both checking and unchecking, and the new state in e.Value is not passed on.
        /// </summary>
        void RerCheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingRer();
        }

        void SlaCheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingSla();
        }

        void GiCheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingGi();
        }

        void RerACheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingRerA();
        }

        void ClCheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingCl();
        }

        void FcCheckBox_OnCheckedChanged(Object sender, CheckedChangedEventArgs e)
        {
            _vm.PaintingFc();
        }
    }
}
