using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// WebView that hands its script runner to the view model: EvaluateJavascript is bound
    /// OneWayToSource, so the view model can run JavaScript in the page without knowing the view.
    /// </summary>
    public class HybridWebView : WebView
    {
        public static readonly BindableProperty EvaluateJavascriptProperty =
            BindableProperty.Create(nameof(EvaluateJavascript), typeof(Func<string, Task<string>>), typeof(HybridWebView), null, BindingMode.OneWayToSource);

        public HybridWebView()
        {
            EvaluateJavascript = EvaluateJavaScriptAsync;
        }

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }

        private Action<string> _action;

        /// <summary>
        /// The handler of the messages the page posts (JSON strings); the platform's web view
        /// hands each one to InvokeAction.
        /// </summary>
        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        public void InvokeAction(string data)
        {
            _action?.Invoke(data);
        }
    }
}
