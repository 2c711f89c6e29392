using System;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Xamarin.Forms;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.Services;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The safety shortcuts of the home page: each tile the company's licences enable opens its
    /// safety application (talks, preventive observations, PPA) through the phone's
    /// IOpenAppService, then the popup closes.
    /// </summary>
    public class SafetyPopupViewModel : BaseViewModel
    {
        public bool IsSafetyTalksEnabled { get; } = Settings.IsSafetyTalksEnable;
        public bool IsOOPPEnabled { get; } = Settings.IsOOPPEnable;
        public bool IsPPAEnabled { get; } = Settings.IsPPAEnable;

        public ICommand GoBackCommand { get; }
        public ICommand OpenSafetyTalksCommand { get; }
        public ICommand OpenOOPPCommand { get; }
        public ICommand OpenPPACommand { get; }

        public SafetyPopupViewModel()
        {
            GoBackCommand = new RelayCommand(async () => await NavigationService.CloseModal());
            OpenSafetyTalksCommand = new RelayCommand(() => OpenApp(ApplicationEnum.SafetyTrainings));
            OpenOOPPCommand = new RelayCommand(() => OpenApp(ApplicationEnum.OHSAS));
            OpenPPACommand = new RelayCommand(() => OpenApp(ApplicationEnum.PPA));
        }

        /// <summary>
        /// The link names the application as ApplicationEnum does, e.g. "selnerex://ppa".
        /// </summary>
        private async void OpenApp(ApplicationEnum app)
        {
            try
            {
                var opened = await DependencyService.Get<IOpenAppService>().Launch($"selnerex://{app.ToString().ToLowerInvariant()}");
                if (!opened)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    return;
                }
                await NavigationService.CloseModal();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
