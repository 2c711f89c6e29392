/*
 * Page that builds a PointAnalysisViewModel from the given 3D point and binds its XAML controls to
 * it.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class PointAnalysisPage : ContentPage
    {
        public PointAnalysisPage(TmlPointVisor3dValue point)
        {
            InitializeComponent();
            BindingContext = new PointAnalysisViewModel(point);
        }
    }
}
