using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class CostumerGanttControlPage : ContentPage
    {
    }
}
