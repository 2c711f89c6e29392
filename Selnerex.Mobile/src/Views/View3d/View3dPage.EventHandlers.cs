/*
 * Handles the 3D view page's UI events in three ways: forwarding them to view model commands and
 * properties, opening popup pages built from view model data, and calling JavaScript functions in
 * the embedded web view. The changes button is the only handler with two branches, showing or
 * clearing changed models.
 */
using System;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Selnerex.Mobile.Views.Popups;
using Rg.Plugins.Popup.Services;
using TouchEffect.EventArgs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Selnerex.Mobile.Views.View3d
{
	public partial class View3dPage : ContentPage
	{
        private async void changesButton_Clicked(object sender, EventArgs e)
        {
            // Checking the changes button unchecks the plan button before running the command.
            // Unchecking clears the changed models in the view model first, then awaits
            // RemoveModels.
            if (changesButton.IsChecked)
            {
                planButton.IsChecked = false;
                _viewModel.ShowChangesCommand.Execute(null);
            }
            else
            {
                _viewModel.RemoveChangedModels();
                await RemoveModels();
            }
        }
       private void Show3DPointsFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            _viewModel.ShowTmlPointVisor3dListCommand.Execute(null);
        }
        private void ShowVR_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            _viewModel.ShowVRCommand.Execute(null);
        }

        private async void OnPoint3dEventHandler(object sender, EventArgs e)
        {
            // The popup gets the view model's current point list when it is built.
            var page = new Point3dListPopupPage(_viewModel.Point3DList);
            await PopupNavigation.Instance.PushAsync(page);
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            var page = new Views3DListPopup(_viewModel.Equipment);
            await PopupNavigation.Instance.PushAsync(page);
        }

        public void onGetView3D()
        {
            try
            {
                // The script call is queued on the main thread, so this method returns without
                // waiting for getView() to run.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await WebViewControl.EvaluateJavaScriptAsync("getView();");
                });

            }
            catch (Exception)
            {
                
            }
        }

        private void rerButton_Clicked_1(object sender, EventArgs e)
        {
            RangeBar.IsVisible = false;
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Each tap calls touch() in the web page.
            await WebViewControl.EvaluateJavaScriptAsync("touch();");
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // The switch state is written straight into the view model's touch-point flag.
            _viewModel.EnabledTouchPoint = (bool)e.Value;
        }
    }
}
