/*
 * Pops one popup or all popups, each as an awaitable task.
 */
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPopupNavigationPlatform
    {
        Task PopAsync();
        Task PopAllAsync();
    }
}
