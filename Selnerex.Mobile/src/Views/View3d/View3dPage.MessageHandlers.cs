/*
 * Handles messages for the 3D view page: a received point updates the page only when it is
 * non-null, while view requests and view settings run on background tasks without being awaited.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views.View3d
{

    public partial class View3dPage : ContentPage
    {
        private void onGetTMLValue(string b, TMLPoint args)
        {
            // A null point is dropped, so OnUpdatePoint never receives null.
            if (args == null)
            {
                return;
            }

            OnUpdatePoint(args);
        }

        private void onGetView3D(string s)
        {
            Task.Run(() => onGetView3D());
        }
        private void onSetView(string s, string args)
        {
            Task.Run(() => { OnSetView(args); });
        }
    }
}
