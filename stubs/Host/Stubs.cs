// Stands in for: the platform side of the package stand-ins in stubs/ (what each package's Android part gives:
// the popup layer, the dialogs and toasts of Acr.UserDialogs, touch effects, the device's network and idiom,
// the file picker, the settings file in the app's storage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Acr.UserDialogs;
using Plugin.FilePicker;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using TouchEffect;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// The host's side of the package stand-ins.
    /// </summary>
    public static partial class HostPlatform
    {
        static string _toast;
        static int _toastCount;
        static long _finger;
        static Uri _opened;

        /// <summary>
        /// The device as the stand-ins describe it: an Android phone or tablet on the network, its settings file in
        /// the data folder.
        /// </summary>
        static partial void InitStubs()
        {
            CrossSettings.FilePath = Path.Combine(DataDir, "settings.json");
            Xamarin.Essentials.DeviceInfo.Idiom = Tablet ? DeviceIdiom.Tablet : DeviceIdiom.Phone;
            Xamarin.Essentials.DeviceInfo.Platform = DevicePlatform.Android;
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            if (!(HttpClient.DefaultProxy is NetworkSwitch))
            {
                HttpClient.DefaultProxy = new NetworkSwitch();
            }
            // The phone's GPS has a fix (a fixed position; the app reads it when it sends a progress report).
            Geolocation.Location = new Location(-22.4567, -68.9290);
        }

        /// <summary>
        /// `camera FILE` is the next photo the camera takes or the gallery gives, and the file the user picks next
        /// in the file picker.
        /// </summary>
        static partial void OnNextPhoto(string file)
        {
            MediaPicker.NextPhotoPath = file;
            CrossFilePicker.NextFilePath = file;
        }

        static partial void OnNetwork(bool online, ref string result)
        {
            Connectivity.NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None;
            result = null;
        }

        static partial void AddPopups(List<Page> popups)
        {
            popups.AddRange(PopupNavigation.Instance.PopupStack);
        }

        static partial void AddTouch(View view, ref Action tap)
        {
            var touches = view.Effects.OfType<TouchEff>().ToList();
            if (touches.Count > 0)
            {
                tap = () => touches.ForEach(t => t.RaiseCompleted(view));
            }
        }

        /// <summary>
        /// touch NAME X,Y [X,Y ...]: one finger on the view named NAME that reports touches (TouchTracking's
        /// effect): pressed at the first point, moved through the others, released at the last (the view's units).
        /// </summary>
        internal static string Touch(Page page, string rest)
        {
            var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var points = words.Skip(1).Select(w => w.Split(',')).Where(p => p.Length == 2)
                .Select(p => new TouchTracking.TouchTrackingPoint(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture))).ToList();
            var view = words.Length == 0 ? null : page?.Descendants().OfType<View>().FirstOrDefault(v => v.StyleId == words[0] || v.AutomationId == words[0]);
            var effect = view?.Effects.OfType<TouchTracking.Forms.TouchEffect>().FirstOrDefault();
            if (effect == null || points.Count == 0 || points.Count != words.Length - 1)
            {
                return "touch NAME X,Y [X,Y ...]: NAME a view on the page that reports touches";
            }
            var finger = ++_finger;
            for (var i = 0; i <= points.Count; i++)
            {
                var type = i == 0 ? TouchTracking.TouchActionType.Pressed : i == points.Count ? TouchTracking.TouchActionType.Released : TouchTracking.TouchActionType.Moved;
                effect.OnTouchAction(view, new TouchTracking.TouchActionEventArgs(finger, type, points[Math.Min(i, points.Count - 1)], i < points.Count));
            }
            return null;
        }

        /// <summary>
        /// What shows over the page besides its own elements: the loading indicator, and once each, a new toast or
        /// a link opened in another app.
        /// </summary>
        static partial void AddOverlays(List<string> lines)
        {
            if (UserDialogs.IsLoading)
            {
                lines.Add("(loading" + (string.IsNullOrEmpty(UserDialogs.LoadingTitle) ? "" : ": " + UserDialogs.LoadingTitle) + ")");
            }
            var toast = UserDialogs.LastToast;
            if (toast != null && (toast != _toast || UserDialogs.ToastCount != _toastCount))
            {
                Report("toast: " + toast);
            }
            _toast = toast;
            _toastCount = UserDialogs.ToastCount;
            var opened = Launcher.LastOpened;
            if (opened != null && !ReferenceEquals(opened, _opened))
            {
                Report("opened: " + opened);
            }
            _opened = opened;
            if (Stormlion.PhotoBrowser.PhotoBrowser.Current is Stormlion.PhotoBrowser.PhotoBrowser browser)
            {
                lines.Add("(photo browser: " + string.Join(", ", browser.Photos?.Select(p => p.URL) ?? Enumerable.Empty<string>()) + "; back closes it)");
            }
        }
    }

    /// <summary>
    /// The device's network as HTTP meets it: set once as HttpClient.DefaultProxy (before any client sends), it lets
    /// requests through while Connectivity says Internet, and otherwise sends them to a loopback port that refuses
    /// every connection, as a phone without network fails them.
    /// </summary>
    sealed class NetworkSwitch : IWebProxy
    {
        readonly Socket _refusing = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        readonly Uri _dead;

        public NetworkSwitch()
        {
            _refusing.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            _dead = new Uri("http://127.0.0.1:" + ((IPEndPoint)_refusing.LocalEndPoint).Port);
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => _dead;

        public bool IsBypassed(Uri host) => Connectivity.NetworkAccess == NetworkAccess.Internet;
    }

    /// <summary>
    /// Acr.UserDialogs' dialog on screen, next to the platform's.
    /// </summary>
    public static partial class Dialogs
    {
        static partial void AddOtherTexts(List<string> texts)
        {
            var dialog = UserDialogs.Pending;
            if (dialog != null)
            {
                texts.Add(dialog.Kind + (string.IsNullOrEmpty(dialog.Title) ? "" : " \"" + dialog.Title + "\"") + (string.IsNullOrEmpty(dialog.Message) ? "" : ": " + dialog.Message)
                    + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")) + (dialog.Kind == "prompt" ? " (or answer with text)" : ""));
            }
        }

        /// <summary>
        /// Answers it with a button, or for a prompt types the text and presses OK.
        /// </summary>
        static partial void AnswerOther(string text, ref string result)
        {
            var dialog = UserDialogs.Pending;
            if (dialog == null)
            {
                return;
            }
            if (dialog.Answer(text) || (dialog.Kind == "prompt" && dialog.Answer(dialog.Buttons[0], text)))
            {
                result = null;
                return;
            }
            result = "the dialog has no button '" + text + "'";
        }
    }
}
