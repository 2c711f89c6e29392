/*
 * Shows a popup list of Project items bound to a new ColorModel3DTypesViewModel. The view model's
 * ChangeTypeSelection event switches the list between single and multiple selection and shows a
 * toast, and each selection change copies the list's selection into the affected Projects'
 * IsSelected flags.
 */
using System;
using System.Linq;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Syncfusion.Data.Extensions;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorModel3dTypeSelectorPopupPage : PopupPage
    {
        private ColorModel3DTypesViewModel _vm;

        public ColorModel3dTypeSelectorPopupPage()
        {
            InitializeComponent();
            // The same instance is kept in _vm so the event handler can read ModeType from the
            // bound model.
            BindingContext = _vm = new ColorModel3DTypesViewModel();
            _vm.ChangeTypeSelection += _vm_ChangeTypeSelection;
        }

        private void _vm_ChangeTypeSelection(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            // Only ModeType 1 gives multiple selection; any other value, such as 0 or 2, falls to
            // single.
            if (_vm.ModeType == 1)
            {
                List.SelectionMode = SelectionMode.Multiple;
                Toast.ShowToast("Selection mode to multiple");
            }
            else
            {
                List.SelectionMode = SelectionMode.Single;
                Toast.ShowToast("Selection mode to single");
            }
        }

        private void List_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var curr = e.CurrentSelection.ToList<Project>();
            var prev = e.PreviousSelection.ToList<Project>();

            if (curr == null)
                return;

            curr.ForEach(p => p.IsSelected = true);

            // Going from {A,B} to {B,C} sets B and C to true and clears only A, since B is still
            // in the current selection.
            prev.Where(p => !curr.Contains(p))
                .ForEach(p => p.IsSelected = false);
        }
    }
}
