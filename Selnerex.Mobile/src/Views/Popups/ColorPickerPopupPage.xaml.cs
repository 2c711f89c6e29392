/*
 * Popup that sets a project's background color: every color the picker reports is written at once
 * to the project passed in, as a hex RGB string, and the button only closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Models;
using Xamarin.CommunityToolkit.Extensions;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorPickerPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Edits go to this same object, so the caller sees each change.
        /// </summary>
        private Core.Models.Project projectSelected { get; set; }

        public ColorPickerPopupPage(Selnerex.Mobile.Core.Models.Project project)
        {
            InitializeComponent();
            projectSelected = project;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Context.NavigationService.CloseModal();
        }

        private void ColorPicker_PickedColorChanged(object sender, Color e)
        {
            // Overwritten on every change.
            projectSelected.BackgroundColor = e.ToHexRgbString();
        }
    }
}
