// Stands in for: the Android head's web view renderer (absent from the repo): it runs the scripts the app hands a
// WebView (EvaluateJavaScriptAsync) in the page shown there, and hands what that page posts to
// HybridWebView.InvokeAction. No page runs here: each script is shown as a `js:` line and answers JavaScript's null.
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selnerex.Mobile.Controls;
using Xamarin.Forms;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// The web view's part of the host.
    /// </summary>
    public static partial class HostPlatform
    {
        static readonly ConditionalWeakTable<WebView, object> WebViews = new ConditionalWeakTable<WebView, object>();

        /// <summary>
        /// What the renderer does when it draws a web view: takes the scripts the app runs in it.
        /// </summary>
        internal static void AttachWebView(WebView web)
        {
            if (WebViews.TryGetValue(web, out _))
            {
                return;
            }
            WebViews.Add(web, null);
            ((IWebViewController)web).EvaluateJavaScriptRequested += script =>
            {
                Report("js: " + (script.Length > 1500 ? script.Substring(0, 1500) + " ... (" + script.Length + " chars)" : script));
                return Task.FromResult("null");
            };
        }

        /// <summary>
        /// `web JSON`: the page in the web view shown posts the message JSON (as the viewer's script does when
        /// it is ready, a model loads, a point is touched or a view is asked for).
        /// </summary>
        internal static string PostFromWebView(System.Collections.Generic.IEnumerable<Page> shown, string json)
        {
            var web = shown.SelectMany(Descendants).OfType<HybridWebView>().LastOrDefault();
            if (web == null)
            {
                return "no web view on this page";
            }
            web.InvokeAction(json);
            return null;
        }

        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));
    }
}
