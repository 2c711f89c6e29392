using System;
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Popup listing the TML points loaded in the 3D viewer, filtered by name; choosing one closes
    /// the popup and sends it to the viewer, which focuses it.
    /// </summary>
    public class Point3dListPopupViewModel : BaseViewModel
    {
        private readonly List<TmlPointVisor3dValue> _point3DList;
        private ObservableRangeCollection<TmlPointVisor3dValue> _point3DListToShow;
        private TmlPointVisor3dValue _selectedPoint;
        private string _searchText;

        public event EventHandler OnPopAsync;

        public ObservableRangeCollection<TmlPointVisor3dValue> Point3DListToShow
        {
            get => _point3DListToShow;
            set => Set(ref _point3DListToShow, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public TmlPointVisor3dValue SelectedPoint
        {
            get => _selectedPoint;
            set
            {
                Set(ref _selectedPoint, value);
                if (value == null)
                    return;

                // The popup is closed before the point is sent, so the context menu the viewer
                // opens for it is not the page that gets popped.
                OnPopAsync?.Invoke(this, EventArgs.Empty);
                MessengerService.Send(value, AppMessengers.SelectedPoint3d);
            }
        }

        public Point3dListPopupViewModel(List<TmlPointVisor3dValue> point3DList)
        {
            _point3DList = point3DList ?? new List<TmlPointVisor3dValue>();
            Point3DListToShow = new ObservableRangeCollection<TmlPointVisor3dValue>(_point3DList);
        }

        /// <summary>
        /// Shows the points whose name holds the search text, in any case; blank text shows all.
        /// </summary>
        public void SearchOnTextChanged()
        {
            var points = string.IsNullOrWhiteSpace(SearchText)
                ? _point3DList
                : _point3DList.Where(p => p.Name != null && p.Name.IndexOf(SearchText.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0);
            Point3DListToShow = new ObservableRangeCollection<TmlPointVisor3dValue>(points);
        }
    }
}
