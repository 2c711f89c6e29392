/*
 * Sets up the app's shared services and navigation, picks the first page from the stored login
 * state, and drives a SignalR hub connection and offline-queue resends across the app lifecycle.
 * The constructor fills the static Context with service instances, registers page types with the
 * navigation service, then shows the login page or the main page. OnStart and OnResume mark the
 * app as in the foreground, start a resend when queued items exist, and connect the hub in the
 * background. OnSleep clears the resend flag and disconnects. Connect builds the static
 * HubConnection when a token exists, re-registers two server message handlers, starts the
 * connection and forwards incoming messages to MessengerService on the main thread.
 */
using System;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Selnerex.Mobile.Data;
using Selnerex.Mobile.Services;
using Selnerex.Mobile.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.Settings;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Xamarin.Forms;
using Xamarin.Forms.Svg;
using GalaSoft.MvvmLight.Ioc;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Views.Negative;
using Selnerex.Mobile.Views.Popups;
using Selnerex.Mobile.Views.View3d;
using Selnerex.Mobile.Views.ProductionControl;

namespace Selnerex.Mobile
{

    public partial class App : Application
    {
        /// <summary>
        /// Static, so one hub client is shared by every App instance and every caller of Connect
        /// and Disconnect. It stays null until InstanceHubConnection finds a non-blank access
        /// token. Once built, it is reused rather than rebuilt, and the token is read again at each
        /// start.
        /// </summary>
        public static HubConnection HubConnection;
        /// <summary>
        /// True from construction, OnStart and OnResume, and false after OnSleep, so other code can
        /// check whether the app is visible before acting on an event.
        /// </summary>
        public static bool IsInForeground { get; set; }

        /// <summary>
        /// The order of steps matters here. WrapServices must run before
        /// NavigationServiceConfiguration, because the latter configures and may replace
        /// Context.NavigationService. Both must finish before any page is created or any message is
        /// sent through Context.
        /// </summary>
        public App()
        {
            // The UI culture is set before InitializeComponent, so resources loaded while the XAML
            // is built use the device's installed UI language.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
            InitializeComponent();
            SvgImageSource.RegisterAssembly();
            IsInForeground = true;
            WrapServices();
            NavigationServiceConfiguration();
            // The login state comes from persisted settings, so a user who logged in earlier goes
            // straight to MainPage. Anyone else gets LoginPage.
            if (Core.Helpers.Settings.IsLoggedIn)
            {
                MainPage = new MainPage();
                if (Core.Helpers.Settings.IsCustomer)
                {
                    // Customers get CostumerMainPage as the detail page. This key must be among
                    // the pages registered in PagesConfiguration, or the navigation service has
                    // nothing to resolve it to.
                    Context.NavigationService.SetDetailPage(AppPages.CostumerMainPage);
                }
                else
                {
                    // Runs on a thread-pool thread, so the constructor does not wait for the
                    // network. OnStart and OnResume call Connect again for every role, and Connect
                    // returns early when a connection is not in the Disconnected state.
                    Task.Run(Connect);
                    MainPage = new MainPage();
                }
                // The sender and token are the same string. Subscribers registered under it
                // refresh the avatar shown in the menu.
                Context.MessengerService.Send("UpdateAvatarInMenuBar", "UpdateAvatarInMenuBar");
            }
            else
            {
                MainPage = new LoginPage();
            }
        }

        /// <summary>
        /// Page registration is kept on one navigation service, shared by Context and the SimpleIoc
        /// container. On first run the pages are registered on the instance WrapServices just
        /// created, and the container gets a factory that returns Context.NavigationService as it
        /// stands when first resolved. If the container already has a registration, the new
        /// instance is configured only when it has no page keys. Context.NavigationService is then
        /// set to the container's instance, so both hand out the same object afterwards.
        /// </summary>
        private void NavigationServiceConfiguration()
        {
            if (!SimpleIoc.Default.IsRegistered<INavigationService>())
            {
                PagesConfiguration();
                SimpleIoc.Default.Register<INavigationService>(() => Context.NavigationService);
            }
            else
            {
                if (Context.NavigationService.HasNotPagesByKey())
                {
                    PagesConfiguration();
                }

                Context.NavigationService = SimpleIoc.Default.GetInstance<INavigationService>();
            }
        }

		/// <summary>
		/// Steps run in order: foreground flag, queue check, background hub connection, then App
		/// Center start with Analytics and Crashes. CheckAndSendNotificationQueue is async void and
		/// is not awaited, so App Center starts while the queue query may still be pending.
		/// </summary>
		protected override void OnStart()
		{
            IsInForeground = true;
			CheckAndSendNotificationQueue();
			Task.Run(Connect);

            AppCenter.Start("android={android-app-secret};" +
                              "ios={ios-app-secret}; ",
                  typeof(Analytics), typeof(Crashes));

        }

        /// <summary>
        /// Async void, so callers continue at the first await. Every exception, including a failed
        /// queue query, is caught here and sent to Crashes. It does nothing while a resend is
        /// running. A pending item in any of Resend's queues (notifications, flashes, drafts,
        /// production controls) starts the resend; ResendHelper's loop starts, as its Queue does,
        /// when its queue flag is set.
        /// </summary>
        private async void CheckAndSendNotificationQueue()
        {
			try
			{
                if (Core.Helpers.Settings.HasElementInQueue && !ResendHelper.Current.IsRunning)
                    ResendHelper.Current.TaskToResend();

                if (!Resend.ResendIsRunning && Context.NotificationSqlService != null)
                {
                    if (await Resend.Current.HasQueue())
                        Resend.Current.TaskToResendQueue();
                }
            }
			catch (Exception ex)
			{
				Crashes.TrackError(ex);
			}
		}

        /// <summary>
        /// Setting ResendIsRunning to false means the CheckAndSendNotificationQueue call in
        /// OnResume is not skipped because of a resend that was marked running before sleep.
        /// Disconnect runs in the background so OnSleep returns at once.
        /// </summary>
        protected override void OnSleep()
        {
            Resend.ResendIsRunning = false;
            IsInForeground = false;
            Task.Run(Disconnect);
        }

        /// <summary>
        /// Same steps as OnStart except for the App Center start, which happens once per launch.
        /// </summary>
        protected override void OnResume()
        {
            IsInForeground = true;
            CheckAndSendNotificationQueue();
            Task.Run(Connect);
        }

        /// <summary>
        /// Método para fazer conexão com o SignalR
        /// </summary>
        /// <returns></returns>
        public async Task Connect()
        {
            // Cleared before every attempt, so HubError only reports the outcome of the latest
            // call. It is set to true only when an exception reaches the catch below.
            Core.Helpers.Settings.HubError = false;
            try
            {
                // With a blank token InstanceHubConnection leaves HubConnection null. Then
                // HubConnection?.State is null, which is not equal to Disconnected, so the method
                // returns at the next check without connecting and with HubError still false.
                if (HubConnection == null)
                    InstanceHubConnection();

                // Connected, Connecting and Reconnecting all return here, so the repeated calls
                // from the constructor, OnStart and OnResume never start a live connection twice.
                // This includes the automatic reconnect the client runs on its own.
                if (HubConnection?.State != HubConnectionState.Disconnected)
                    return;

                // Handlers are removed before being added again because HubConnection is reused
                // across connect cycles. Without the Remove calls, each Connect after a Disconnect
                // would add another handler, and each server message would be handled once per
                // earlier cycle.
                HubConnection?.Remove("measurementTmlPoint");
                HubConnection?.Remove("newFlash");

                // The try block covers only queuing the work on the main thread. The parsing below
                // runs later inside the queued lambda. The message's string form is parsed as JSON
                // into the TMLPoint type, and a non-null result is forwarded to MessengerService
                // subscribers.
                HubConnection?.On("measurementTmlPoint", (object message) =>
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var tmlPoint = JsonConvert.DeserializeAnonymousType(message.ToString(), new TMLPoint());
                            if (tmlPoint != null)
                                Context.MessengerService.Send("TmlPoint", "measurementTmlPoint", tmlPoint);
                        });
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                });

                // A flash notice reloads the user's notifications only when its EmployeeId equals
                // the logged-in UserId. For example, a flash for employee 7 is ignored on a device
                // logged in as user 12. Notices that parse to null are also dropped.
                HubConnection?.On("newFlash", (object message) =>
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var flash = JsonConvert.DeserializeAnonymousType(message.ToString(), new FlashSignalR());
                            if (flash != null && flash.EmployeeId == Core.Helpers.Settings.UserId)
                                Context.MessengerService.Send("ReloadMyNotifications", "ReloadMyNotifications");
                        });
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                });

                // This is the only await in the method, so the handlers above are in place before
                // any server message can arrive. A failed start falls to the catch and leaves the
                // connection Disconnected, so the next Connect call tries again.
                await HubConnection.StartAsync();
            }
            catch (Exception)
            {
                Core.Helpers.Settings.HubError = true;
            }
        }

        /// <summary>
        /// Método para fazer desconexão com o SignalR
        /// </summary>
        /// <returns></returns>
        public async Task Disconnect()
        {
            // When the connection is already Disconnected there is nothing to stop. With no
            // HubConnection at all, the await throws and the empty catch absorbs it, so the call
            // does nothing. Stop failures are never reported and do not touch HubError.
            try
            {
                if (HubConnection?.State == HubConnectionState.Disconnected)
                    return;
                await HubConnection?.StopAsync();
            }
            catch (Exception)
            {
            }
        }


        private void InstanceHubConnection()
        {
            // No connection is built without a token. The token is read from Settings each time
            // the connection starts or reconnects, so the static connection uses the current token.
            if (string.IsNullOrWhiteSpace(Core.Helpers.Settings.AccessToken)) 
                return;
            var builder = new HubConnectionBuilder();
            // Build only creates the client; nothing connects until Connect calls StartAsync. A
            // null URL from ServiceUrls is replaced by an empty string. WithAutomaticReconnect
            // makes the client retry on its own after an unexpected drop, but not after StopAsync.
            HubConnection = builder.WithUrl(ServiceUrls.GetSignalR() ?? "", options =>
            {
                options.AccessTokenProvider = () => Task.FromResult(Core.Helpers.Settings.AccessToken);
            }).WithAutomaticReconnect().Build();
        }

        /// <summary>
        /// Método para atualizar as páginas dos aplicativos
        /// </summary>
        private void PagesConfiguration()
        {
            // Each AppPages key used for navigation in the app maps to the page type created for
            // it here. A key that is not configured has no page type to resolve.
            Context.NavigationService.Configure(AppPages.PlannedAssetTabPage, typeof(PlannedAssetTabPage));

            Context.NavigationService.Configure(AppPages.ActivityList, typeof(ActivityList));

            Context.NavigationService.Configure(AppPages.NotifyPage, typeof(NotifyPage));

            Context.NavigationService.Configure(AppPages.PlannedAssetPage, typeof(PlannedAssetPage));

            Context.NavigationService.Configure(AppPages.NotificationDetailPage, typeof(NotificationDetailPage));

            Context.NavigationService.Configure(AppPages.FlashTypePage, typeof(Views.FlashPages.FlashTypePage));

            Context.NavigationService.Configure(AppPages.PlannedAssetFlashTabPage, typeof(Views.FlashPages.PlannedAssetFlashTabPage));

            Context.NavigationService.Configure(AppPages.SendSimpleFlashPage, typeof(Views.FlashPages.SendSimpleFlashPage));

            Context.NavigationService.Configure(AppPages.SendRerFlashPage, typeof(Views.FlashPages.SendRerFlashPage));

            Context.NavigationService.Configure(AppPages.FcFlashPage, typeof(Views.FlashPages.FcFlashPage));

            Context.NavigationService.Configure(AppPages.PlannedAssetPartListPage, typeof(Views.FlashPages.PlannedAssetPartListPage));

            Context.NavigationService.Configure(AppPages.Register, typeof(RegisterPage));

            Context.NavigationService.Configure(AppPages.Draft, typeof(DraftPage));

            Context.NavigationService.Configure(AppPages.PartListPage, typeof(PartListPage));

            Context.NavigationService.Configure(AppPages.SendFcClFlashPage, typeof(Views.FlashPages.SendFcFlashPage));

            Context.NavigationService.Configure(AppPages.ClFlashPage, typeof(Views.FlashPages.ClFlashPage));

            Context.NavigationService.Configure(AppPages.RerAFlashPage, typeof(Views.FlashPages.RerAFlashPage));

            Context.NavigationService.Configure(AppPages.SendRerAFlashPage, typeof(Views.FlashPages.SendRerAFlashPage));

            Context.NavigationService.Configure(AppPages.SelectPlannedAssetMethodPage, typeof(SelectPlannedAssetMethodPage));

            Context.NavigationService.Configure(AppPages.View3dListPage, typeof(View3dListPage));

            Context.NavigationService.Configure(AppPages.View3dPartListPage, typeof(View3dPartListPage));

            Context.NavigationService.Configure(AppPages.View3dPage, typeof(View3dPage));

            Context.NavigationService.Configure(AppPages.FileCaptionPage, typeof(Views.FlashPages.FileCaptionPage));

            Context.NavigationService.Configure(AppPages.MyCommitmentPage, typeof(MyCommitmentPage));

            Context.NavigationService.Configure(AppPages.MyShiftFavoritesPage, typeof(MyShiftFavoritesPage));

            Context.NavigationService.Configure(AppPages.MyCommitmentDetailPage, typeof(MyCommitmentDetailPage));

            Context.NavigationService.Configure(AppPages.MyNotificationsPage, typeof(MyNotificationsPage));

            Context.NavigationService.Configure(AppPages.ComponentListPopupPage, typeof(Views.Popups.ComponentListPopupPage));

            Context.NavigationService.Configure(AppPages.TrendTabPage, typeof(TrendTabPage));

            Context.NavigationService.Configure(AppPages.ApplicationLicensePage, typeof(ApplicationLicensePage));
            
            Context.NavigationService.Configure(AppPages.ScopePage,typeof(ScopePage));
            
            Context.NavigationService.Configure(AppPages.SLACloseOrKeepPage, typeof(SLACloseOrKeepPage));

            Context.NavigationService.Configure(AppPages.SlaNotificationDetailPage, typeof(SlaNotificationDetailPage));
            
            Context.NavigationService.Configure(AppPages.MyShift, typeof(MyShiftPage));
            
            Context.NavigationService.Configure(AppPages.MyShiftEquipmentResumenPage, typeof(MyShiftEquipmentResumenPage));

            Context.NavigationService.Configure(AppPages.PredictivePlanPage, typeof(PredictivePlanPage));

            Context.NavigationService.Configure(AppPages.DraftTMLPage,typeof(DraftTMLPage));

            Context.NavigationService.Configure(AppPages.ImagePopup,typeof(ImagePopup));
            
            Context.NavigationService.Configure(AppPages.ObservationsPopupPage,typeof(ObservationsPopupPage));

            Context.NavigationService.Configure(AppPages.PredictivePlanFilesPage,typeof(PredictivePlanFilesPage));

            Context.NavigationService.Configure(AppPages.PredictivePlanDraftPage,typeof(PredictivePlanDraftPage));

            Context.NavigationService.Configure(AppPages.RerConsolidatedPage,typeof(RerConsolidatedPage));

            Context.NavigationService.Configure(AppPages.SlaConsolidatedPage,typeof(SlaConsolidatedPage));

            Context.NavigationService.Configure(AppPages.TrackingPlanPage,typeof(TrackingPlanPage));

            Context.NavigationService.Configure(AppPages.TrackingPlanDetailPage,typeof(TrackingPlanDetailPage));

            Context.NavigationService.Configure(AppPages.TreePage,typeof(TreePage));

            Context.NavigationService.Configure(AppPages.PredictivePlanDraftListPage,typeof(PredictivePlanDraftListPage));

            // The constructor's customer branch navigates to this key, so it has to stay
            // registered.
            Context.NavigationService.Configure(AppPages.CostumerMainPage,typeof(CostumerMainPage));
            
            Context.NavigationService.Configure(AppPages.PredictiveControlPlanPage,typeof(PredictiveControlPlanPage));
            
            Context.NavigationService.Configure(AppPages.CostumerConsolidatedPage,typeof(CostumerConsolidatedPage));

            Context.NavigationService.Configure(AppPages.PredictiveControlPlanTabletPage,typeof(PredictiveControlPlanTabletPage));

            Context.NavigationService.Configure(AppPages.PredictiveControlPlanDetailPage,typeof(PredictiveControlPlanDetailPage));

            Context.NavigationService.Configure(AppPages.CostumerTrackingPage,typeof(CostumerTrackingPage));
            
            Context.NavigationService.Configure(AppPages.InspectionMethodsPopupPage,typeof(InspectionMethodsPopupPage));
          
            Context.NavigationService.Configure(AppPages.CostumerConsolidatedTabletPage,typeof(CostumerConsolidatedTabletPage));
            
            Context.NavigationService.Configure(AppPages.SelectCompanyAndBranchPage,typeof(SelectCompanyAndBranchPage));

            Context.NavigationService.Configure(AppPages.CostumerTrackingTabletPage,typeof(CostumerTrackingTabletPage));

            Context.NavigationService.Configure(AppPages.CostumerWhatHappeningPage,typeof(CostumerWhatHappeningPage));

            Context.NavigationService.Configure(AppPages.FiltersCustomerPopupPage,typeof(FiltersCustomerPopupPage));

            Context.NavigationService.Configure(AppPages.CostumerWhatsHappeningTabPage,typeof(CostumerWhatsHappeningTabPage));

            Context.NavigationService.Configure(AppPages.FilterCustomerGeyserPopupPage,typeof(FilterCustomerGeyserPopupPage));

            Context.NavigationService.Configure(AppPages.CostumerGanttControlPage,typeof(CostumerGanttControlPage));

            Context.NavigationService.Configure(AppPages.CostumerGanttControlTabletPage,typeof(CostumerGanttControlTabletPage));

            Context.NavigationService.Configure(AppPages.CostumerRepairsControlPage,typeof(CostumerRepairsControlPage));

            Context.NavigationService.Configure(AppPages.CostumerRepairControlRerDetailPage,typeof(CostumerRepairControlRerDetailPage));

            Context.NavigationService.Configure(AppPages.View3dSimulatedPage,typeof(View3dSimulatedPage));

            Context.NavigationService.Configure(AppPages.PointAnalysisPage,typeof(PointAnalysisPage));

            Context.NavigationService.Configure(AppPages.CorrosionRatePage,typeof(CorrosionRatePage));

            Context.NavigationService.Configure(AppPages.RemainingLifeMonthResultPage,typeof(RemainingLifeMonthResultPage));

            Context.NavigationService.Configure(AppPages.PointAnalysisTabletPage,typeof(PointAnalysisTabletPage));

            Context.NavigationService.Configure(AppPages.RemainingLifeMonthResultTabletPage,typeof(RemainingLifeMonthResultTabletPage));
            
            Context.NavigationService.Configure(AppPages.EquipmentSelectorPopupPage,typeof(EquipmentSelectorPopupPage));
            
            Context.NavigationService.Configure(AppPages.WeldingFilterPopupPage,typeof(WeldingFilterPopupPage));
            
            Context.NavigationService.Configure(AppPages.ColorModel3dTypeSelectorPopupPage,typeof(ColorModel3dTypeSelectorPopupPage));
            
            Context.NavigationService.Configure(AppPages.ColorPickerPopupPage,typeof(ColorPickerPopupPage));

            Context.NavigationService.Configure(AppPages.NegativePage, typeof(NegativePage));

            Context.NavigationService.Configure(AppPages.SelectMarkPopupPage, typeof(SelectMarkPopupPage));

            Context.NavigationService.Configure(AppPages.SafetyPopupPage, typeof(SafetyPopupPage));

            Context.NavigationService.Configure(AppPages.ProductionControl, typeof(ProductionControlPage));

            Context.NavigationService.Configure(AppPages.AreaListPage, typeof(AreaListPage));

            Context.NavigationService.Configure(AppPages.ProductionControlList, typeof(ProductionControlListPage));

            Context.NavigationService.Configure(AppPages.QrPage, typeof(QrPage));

            Context.NavigationService.Configure(AppPages.AddMarkPage, typeof(AddMarkPage));

            Context.NavigationService.Configure(AppPages.ImagePreviewPopupPage, typeof(ImagePreviewPopupPage));

            Context.NavigationService.Configure(AppPages.EquipmentPopupPage, typeof(EquipmentPopupPage));
        }

        /// <summary>
        /// Every App construction replaces each static Context service with a new instance, so any
        /// code that kept a reference to an older instance keeps using that older one. Settings
        /// wraps the shared CrossSettings plugin instance instead of creating a new one.
        /// </summary>
        private void WrapServices()
        {
            Context.Settings = CrossSettings.Current;
            Context.CrossMediaService = new CrossMediaService();
            // This new instance may be replaced in NavigationServiceConfiguration by the one held
            // in the SimpleIoc container.
            Context.NavigationService = new NavigationService();
            Context.MessengerService = new MessengerService();
            Context.PlannedAssetService = new PlannedAssetService();
            Context.StatusService = new StatusService();
            Context.NotificationService = new NotificationService();
            // CheckAndSendNotificationQueue queries the resend queue only when this service is
            // non-null, so it has to be assigned before OnStart or OnResume run.
            Context.NotificationSqlService = new NotificationSqlService();
            Context.FileSqlService = new FileSqlService();
            Context.UserService = new UserService();
            Context.ProjectService = new ProjectService();
            Context.ActivityService = new ActivityService();
            Context.FileService = new FileService();
            Context.LocationService = new LocationService();
            Context.Toast = new Toast();
            Context.FormsHelper = new FormsHelper();
            Context.FlashService = new FlashService();
            Context.PriorityService = new PriorityService();
            Context.InspectionMethodService = new InspectionMethodService();
            Context.FavoriteAssetService = new FavoriteAssetService();
            Context.FlashSqlService = new FlashSqlService();
            Context.DraftService = new DraftService();
            Context.PlannedAssetMethodService = new PlannedAssetMethodService();
            Context.ApplicationFunctionService = new ApplicationFunctionService();
            Context.ApplicationFunctionHelper = new ApplicationFunctionHelper();
            Context.Model3DService = new Model3DService();
            Context.MeetingsService = new MeetingsService();
            Context.DeviceService = new DeviceService();
            Context.RemainingLifeService = new RemainingLifeService();
            Context.Views3DService = new Views3DService();
            Context.ResourceContainerService = new ResourceContainerService();
            Context.ActivityTypeService = new ActivityTypeService();
            Context.SLAService = new SLAService();
            Context.SLANotificationSqlService = new SLANotificationSqlService();
            Context.FlightInformationsService = new FlightInformationService();
            Context.ContractService = new ContractService();
            Context.InspectionPlanService = new InspectionPlanService();
            Context.EquipmentTypeSqlService = new EquipmentTypeSqlService();
            Context.InspectionPlanSqlService = new InspectionPlanSqlService();
            Context.CellSqlService = new CellSqlService();
            Context.RowHeaderSqlService = new RowHeaderSqlService();
            Context.ColHeaderSqlService = new ColHeaderSqlService();
            Context.SketchSqlService = new SketchSqlService();
            Context.NominalSqlService = new NominalSqlService();
            Context.EquipmenTypesService = new EquipmentTypesServices();
            Context.ProjectSqlService = new ProjectSqlService();
            Context.ApplicationFunctionSqlService = new ApplicationFunctionSqlService();
            Context.PlannedAssetSqlService = new PlannedAssetSqlService();
            Context.PartTypeSqlService = new PartTypeSqlService();
            Context.PartSqlService = new PartSqlService();
	        Context.InspectionMethodSqlService = new InspectionMethodSqlService();
	        Context.PlannedAssetMethodSqlService = new PlannedAssetMethodSqlService();
	        Context.DraftSqlService = new DraftSqlService();
            Context.FlashTypeSqlService = new FlashTypeSqlService();
            Context.FlashItemSqlService = new FlashItemSqlService();
            Context.ActivitySqlService = new ActivitySqlService();
            Context.ColorModel3DSqlService = new ColorModel3dSqlService();
            Context.PartService = new PartService();
            Context.SingularityService = new SingularityService();
            Context.CompanySqlService = new CompanySqlService();
            Context.UnitsSqlService = new UnitsSqlService();
            Context.UnitTypesService = new UnitTypesService();
            Context.AreaService = new AreaService();
            Context.AreaSqlService = new AreaSqlService();
            Context.PipemaxService = new PipemaxService();
            Context.EquipmentService = new EquipmentService();
            Context.ProductionControlService = new ProductionControlService();
            Context.ActivityTypeSqlService = new ActivityTypeSqlService();
            Context.PipemaxSqlService = new PipemaxSqlService();
            Context.EquipmentSqlService = new EquipmentSqlService();
            Context.ProductionControlSqlService = new ProductionControlSqlService();
            Context.UnionTypesService = new UnionTypesService();
            Context.UnionsSqlService = new UnionsSqlService();
            Context.SingularitySqlService = new SingularitySqlService();
            Context.SingularityStatusSqlService = new SingularityStatusSqlService();
            Context.SingularityPhotoSqlService = new SingularityPhotoSqlService();
            Context.SingularityImageMarksService = new SingularityImageMarksService();
            // Assignments have no dependencies on each other. Each only creates an object, and the
            // services are used after WrapServices returns.
            Context.ApplicationService = new ApplicationService();
        }
    }
}
