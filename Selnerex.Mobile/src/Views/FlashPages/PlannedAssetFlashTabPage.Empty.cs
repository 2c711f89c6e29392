using Selnerex.Mobile.Controls.Builders;
using Selnerex.Mobile.Core.Events;
using Selnerex.Mobile.Views.FlashPages.Categories.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedAssetFlashTabPage : TabbedPage
    {
    }
    
}
