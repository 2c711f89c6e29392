// Stands in for Rg.Plugins.Popup's PopupNavigation and Popup.SendBackPressed: a real stack of
// the open popups. A pushed page gets Application.Current as its parent (so its bindings and
// resources resolve) and its Appearing; a popped one its Disappearing. The host shows the top of
// PopupStack, and its back key goes through Popup.SendBackPressed as MainActivity's does. As in
// the package, pushes and pops run on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// Opens and closes popups.
    /// </summary>
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    /// <summary>
    /// The popup stack of the app.
    /// </summary>
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();
    }

    /// <summary>
    /// Keeps the open popups, the last one on top.
    /// </summary>
    internal class PopupStackNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                lock (_stack)
                {
                    if (_stack.Contains(page))
                        throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    _stack.Add(page);
                }
                page.Parent = Application.Current;
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                PopupPage page;
                lock (_stack)
                {
                    if (_stack.Count == 0)
                        throw new IndexOutOfRangeException("No Page in PopupStack");
                    page = _stack[_stack.Count - 1];
                    _stack.RemoveAt(_stack.Count - 1);
                }
                page.SendDisappearing();
                page.Parent = null;
            });
        }
    }
}

namespace Rg.Plugins.Popup
{
    /// <summary>
    /// The platform side of the popups: the device back key.
    /// </summary>
    public static class Popup
    {
        /// <summary>
        /// Gives the back key to the top popup: it is closed unless its OnBackButtonPressed
        /// keeps it. True when a popup was open; otherwise backPressedHandler runs.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            if (!top.SendBackButtonPressed())
                PopupNavigation.Instance.PopAsync();
            return true;
        }
    }
}
