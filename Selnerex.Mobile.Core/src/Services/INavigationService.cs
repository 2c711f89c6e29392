/*
 * Page navigation keyed by the AppPages enum. It pushes and pops pages, opens and closes modals,
 * and replaces the main or detail page, with an optional parameter or args object passed along.
 */
using Selnerex.Mobile.Core.Enums;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface INavigationService
    {
        Task PopAsync();
        Task PopAsyncToRoot();
        void GoToMainPage();
        void GoToLoginPage();
        bool HandleOnBackPressed();
        /// <summary>
        /// Binds an AppPages key to a Type. The first parameter is named plannedAssetTabPage, but
        /// it accepts any AppPages value.
        /// </summary>
        void Configure(AppPages plannedAssetTabPage, Type type);
        Task NavigateTo(AppPages pageKey, bool loop = false, bool animated = true);
        Task NavigateToWithParam(AppPages pageKey, object parameter, bool animated = true);
        bool HasNotPagesByKey();
        Task OpenModal(AppPages pageKey, object args = null);
        Task CloseModal();
        void SetMainPage(AppPages pageKey, object args = null);
        void SetDetailPage(AppPages pageKey, object args = null);
        void SetMainPageNotNavigable(AppPages pageKey, object args = null);
    }
}
