/*
 * User feedback: plain dialogs, a loading indicator switched by a bool, a confirmation returning a
 * bool, toasts, and a text prompt returning a string.
 */
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IToast
    {
        void ShowDialog(string title, string description);
        void Loading(bool show);
        Task<bool> ShowConfirmDialog(string title, string message);
        void ShowToast(string description);
        Task<string> ShowPrompt(string title, string message, string placeholder);
    }
}
