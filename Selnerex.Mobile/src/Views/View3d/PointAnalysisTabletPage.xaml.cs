/*
 * Builds a tablet page for one 3D point and binds its XAML to a new analysis view model wrapping
 * that point.
 */
using Selnerex.Mobile.Core.ViewModels.View3d;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d {
    public partial class PointAnalysisTabletPage : ContentPage {
        public PointAnalysisTabletPage(TmlPointVisor3dValue point) {
            InitializeComponent();
            BindingContext = new PointAnalysisViewModel(point);
        }
    }
}
