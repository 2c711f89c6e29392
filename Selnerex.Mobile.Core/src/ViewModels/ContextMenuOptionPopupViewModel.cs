/*
 * Backs a context menu for one 3D viewer point, offering navigation to that point's analysis page
 * or to the trend tab. Both actions close the popup before navigating.
 */
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class ContextMenuOptionPopupViewModel : BaseViewModel
    {
        #region Properties
        public TmlPointVisor3dValue Point { get; set; }

        public ICommand GoToTrendPageCommand { get; set; }

        public ICommand GoToPointAnalysisPageCommand { get; set; }
        #endregion

        public ContextMenuOptionPopupViewModel(TmlPointVisor3dValue point)
        {
            GoToTrendPageCommand = new RelayCommand(GoToTrendPage);
            GoToPointAnalysisPageCommand = new RelayCommand(GoToPointAnalysisPage);
            Point = point;
        }

        #region Methods
        private async void GoToPointAnalysisPage()
        {
            await NavigationService.CloseModal();
            // Tablets get a separate analysis page; both variants receive the same Point.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                await NavigationService.NavigateToWithParam(AppPages.PointAnalysisTabletPage, Point,true);
            else
                await NavigationService.NavigateToWithParam(AppPages.PointAnalysisPage, Point, true);
        }

        private async void GoToTrendPage()
        {
            await NavigationService.CloseModal();
            await NavigationService.NavigateTo(AppPages.TrendTabPage,false,true);
            // The point is sent only after navigation to the trend tab has finished.
            MessengerService.Send(Point, "SelectedPoint3dInTrendTab");
        }
        #endregion
    }
}
