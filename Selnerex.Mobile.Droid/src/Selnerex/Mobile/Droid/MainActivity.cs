/*
 * Hosts the Xamarin.Forms app on Android. OnCreate initializes the platform plugins and Forms,
 * registers services, loads App, and subscribes to orientation messages. Intents from tapped
 * notifications arrive through OnCreate or OnNewIntent and go to OnPushNotificationOpened, which
 * cancels the shown notification, skips a message already handled, and passes the extras to
 * PushNotificationHelper. For the push token, RegisterForPushNotifications calls GetTokenAsync,
 * which creates _tokenTcs and registers this activity as the Firebase completion listener.
 * OnComplete then completes _tokenTcs with the token, and the device is registered before the
 * token is saved.
 */
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Extensions;
using Android.Gms.Tasks;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.App;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.Services.Interfaces;
using Selnerex.Mobile.Droid.Platform;
using Selnerex.Mobile.Droid.Services;
using Selnerex.Mobile.Droid.Services.Interfaces;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Interfaces;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using FFImageLoading;
using FFImageLoading.Forms.Platform;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup;
using Stormlion.PhotoBrowser.Droid;
using Syncfusion.Licensing;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TouchEffect.Android;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Svg.Droid;
using ZXing.Net.Mobile.Forms.Android;
using Context = Android.Content.Context;
using Exception = System.Exception;

namespace Selnerex.Mobile.Droid
{
    /// <summary>
    /// SingleTop sends a notification intent to OnNewIntent when this activity is already on top,
    /// instead of creating a new instance. The listed configuration changes keep rotation from
    /// recreating the activity and the Forms app.
    /// </summary>
    [Activity(Label = "Selnerex.Mobile", Icon = "@mipmap/icon", LaunchMode = LaunchMode.SingleTop, Theme = "@style/MainTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, MainLauncher = false)]
    public class MainActivity : FormsAppCompatActivity, IOnCompleteListener
    {
        internal static readonly string CHANNEL_ID = "general";
        internal static readonly int NOTIFICATION_ID = 100;

        /// <summary>
        /// Set by GetTokenAsync and completed by OnComplete, this turns the Java completion
        /// callback into an awaitable result.
        /// </summary>
        private TaskCompletionSource<string> _tokenTcs;

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Passes the result to Xamarin.Essentials so its pending permission requests can
            // finish.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);


        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The tab and toolbar layouts are assigned before base.OnCreate so the Forms activity
            // uses them when it is created.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            // Must call Xamarin.Forms.Forms.SetFlags before Xamarin.Forms.Forms.Init
            Xamarin.Forms.Forms.SetFlags("IndicatorView_Experimental");

            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Popup.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            Stormlion.PhotoBrowser.Droid.Platform.Init(this);
            DependencyService.Register<OpenAppService>();
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            Stormlion.PhotoBrowser.Droid.Platform.Init(this);
            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();

            // A limit of one lets FFImageLoading run only one image task at a time.
            var config = new FFImageLoading.Config.Configuration()
            {
                SchedulerMaxParallelTasks = 1
            };

            ImageService.Instance.Initialize(config);
            CachedImageRenderer.Init(true);
            TouchEffectPreserver.Preserve();
            SvgImage.Init(this);
            DependencyService.Register<PushNotificationCancel>();
            DependencyService.Register<PushNotificationPermission>();
            // Runs after the platform inits and DependencyService registrations, so App can use
            // those services as it starts.
            LoadApplication(new App());
            FirebaseApp.InitializeApp(this);
            // The type extra is only present when a notification tap launched the activity; a
            // normal launch gives null and skips handling.
            string notificationOpened = Intent.GetStringExtra(PushNotificationHelper.Type);

            if (notificationOpened != null)
                OnPushNotificationOpened(Intent);

            // Pages switch orientation by message: "requestLandScape" locks the screen to
            // landscape, and "requestQuitLandScape" lets the sensor choose again.
            Selnerex.Mobile.Core.Services.Context.MessengerService.Subscribe<string>(this, "requestLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Landscape;
            });

            Selnerex.Mobile.Core.Services.Context.MessengerService.Subscribe<string>(this, "requestQuitLandScape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.FullSensor;
            });

            

            // AdjustResize shrinks the window while the soft keyboard is open, keeping focused
            // inputs visible.
            this.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
        public override void OnBackPressed()
        {
            // An open popup handles the back press first. Otherwise NavigationService decides, and
            // the default back behavior runs only when it returns true.
            if (!Popup.SendBackPressed())
            {
                if (NavigationService.HandleOnBackPressed())
                    base.OnBackPressed();
            }
        }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // The new intent is passed on directly because the activity's Intent property still
            // holds the launch intent.
            OnPushNotificationOpened(intent);
        }

        private void OnPushNotificationOpened(Intent intent)
        {
            Bundle extras = intent.Extras;
            string notificationOpened = intent.GetStringExtra(PushNotificationHelper.Type);
            if (notificationOpened != null)
            {
                // Copies every extra into a string dictionary keyed by extra name, for
                // PushNotificationHelper.
                var data = extras.KeySet().ToDictionary<string,string,string>(
                    key => key,
                    key => extras.GetString(key));

                // This throws if the notification type extra is not an integer.
                int notificationOpenedInt = int.Parse(notificationOpened);

                // The "id" extra picks which posted notification to cancel; without it, id 0 is
                // used.
                var notificationid = data.ContainsKey("id") ? int.Parse(data["id"].ToString()) : 0;
                NotificationManagerCompat.From(this).Cancel(notificationid);
                var messageId = data.ContainsKey("NotificationId") ? data["NotificationId"].ToString() : "";
                // Stops repeat handling of one message: if the stored id is "42" and
                // NotificationId is "42", the notification is cancelled but the helper is not
                // called again.
                if (Settings.LastNotificationIdOpened.Equals(messageId)) return;
                Settings.LastNotificationIdOpened = messageId;
                PushNotificationHelper.OnPushNotificationOpened(data);
            }
        }
        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // High importance lets messages in this channel make sound and appear as heads-up
            // notifications.
            var channel = new NotificationChannel(CHANNEL_ID, "General", NotificationImportance.High)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public bool IsPlayServicesAvailable()
        {
            string message = "";
            // Returns true only when Play Services reports ConnectionResult.Success; every other
            // result returns false.
            int result = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (result != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(result))
                    message = GoogleApiAvailability.Instance.GetErrorString(result);
                else
                    message = "This device is not supported";

                return false;
            }
            else
            {
                message = "Google Play Services is available.";
                return true;
            }
        }

        public void RegisterForPushNotifications()
        {
            // Enabling auto-init lets Firebase Messaging generate a token without waiting for
            // another call.
            FirebaseMessaging.Instance.AutoInitEnabled = true;
            // Runs in the background without being awaited, so the caller returns at once.
            // TokenDevice is saved only after RegisterDevice completes without throwing.
            System.Threading.Tasks.Task.Run(async () =>
            {
                string token = await GetTokenAsync();
                    if (!String.IsNullOrEmpty(token))
                {
                    await System.Threading.Tasks.Task.Run(async () => await DeviceService.RegisterDevice(Settings.Version, token));
                    Settings.TokenDevice = token;
                }
            });

            


        }

        public async Task<string> GetTokenAsync()
        {
            // Each call replaces _tokenTcs, so OnComplete completes whichever source the latest
            // call created.
            _tokenTcs = new TaskCompletionSource<string>();

            FirebaseInstanceId.Instance.GetInstanceId().AddOnCompleteListener(this);

            string retVal = null;
            // A failed Firebase task faults _tokenTcs; that exception is caught here, so the
            // method returns null.
            try
            {
                retVal = await _tokenTcs.Task;
            }catch(Exception e)
            {
                
            }

            return retVal;
        }
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            try
            {
                if (task.IsSuccessful)
                {
                    // The result is a Java object and must be cast with JavaCast to
                    // IInstanceIdResult before Token can be read; a null at either step gives a
                    // null token.
                    string token = task.Result?.JavaCast<IInstanceIdResult>()?.Token;
                    // TrySetResult ignores a repeat completion of a source that is already
                    // finished, instead of throwing.
                    _tokenTcs?.TrySetResult(token);
                }
                else
                    _tokenTcs?.TrySetException(task.Exception);
            }
            catch (Exception ex)
            {
                // Exceptions thrown while reading the result also fault _tokenTcs, so
                // GetTokenAsync never waits forever on a callback that failed.
                _tokenTcs?.TrySetException(ex);
            }
        }

    }
}
