/*
 * Global static registry through which the app reaches its services. Most entries are settable
 * properties that start out null and must be assigned by start-up code before any caller reads
 * them. A few are read-only and ask Xamarin.Forms DependencyService for the platform
 * implementation on every access. Many subjects appear twice, as a Service and a SqlService, and
 * each is a separate entry that callers choose between. Nothing is per instance: every value is
 * shared process-wide, so replacing an entry changes what every later caller gets.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.Services
{
    /// <summary>
    /// All members are static, so callers use the class by name and never create an instance.
    /// </summary>
    public class Context
    {
        /// <summary>
        /// A settable entry returns whatever was last assigned; reading it before assignment gives
        /// null, and calling through it then throws NullReferenceException.
        /// </summary>
        public static INavigationService NavigationService { get; set; }
        /// <summary>
        /// Paired entries such as PlannedAssetService and PlannedAssetSqlService are independent,
        /// so setting one leaves the other untouched.
        /// </summary>
        public static IPlannedAssetService PlannedAssetService { get; set; }
        public static IActivityService ActivityService { get; set; }
        public static IProjectService ProjectService { get; set; }
        public static ICrossMediaService CrossMediaService { get; set; }
        public static IStatusService StatusService { get; set; }
        public static INotificationService NotificationService { get; set; }
        public static INotificationSqlService NotificationSqlService { get; set; }
        public static IFlashSqlService FlashSqlService { get; set; }
        public static IFileSqlService FileSqlService { get; set; }
        public static IMessengerService MessengerService { get; set; }
        public static IUserService UserService { get; set; }
        public static IFileService FileService { get; set; }
        /// <summary>
        /// Calls DependencyService.Get on each read, so the platform implementation must be
        /// registered first; Get returns null when none is registered, and by default hands back a
        /// shared global instance.
        /// </summary>
        public static IFilePlatformService FilePlatformService => DependencyService.Get<IFilePlatformService>();
        public static ILocationService LocationService { get; set; }
        public static IToast Toast { get; set; }
        public static IFormsHelper FormsHelper { get; set; }
        public static IFlashService FlashService { get; set; }
        public static IPriorityService PriorityService { get; set; }
        /// <summary>
        /// Same per-read lookup as FilePlatformService, so a caller that uses it repeatedly can
        /// keep the result in a local variable.
        /// </summary>
        public static IDownloader Downloader => DependencyService.Get<IDownloader>();
        public static IInspectionMethodService InspectionMethodService { get; set; }
        public static IFavoriteAssetService FavoriteAssetService { get; set; }
        public static IDraftService DraftService { get; set; }
        public static IPlannedAssetMethodService PlannedAssetMethodService { get; set; }
        public static IApplicationFunctionService ApplicationFunctionService { get; set; }
        public static IApplicationFunctionHelper ApplicationFunctionHelper { get; set; }
        public static IModel3DService Model3DService { get; set; }
        public static IDeviceService DeviceService { get; set; }
        public static IMeetingsService MeetingsService { get; set; }
        public static IRemainingLifeService RemainingLifeService { get; set; }
        public static IViews3DService Views3DService { get; set; }
        public static IResourceContainerService ResourceContainerService { get; set; }
        public static IActivityTypeService ActivityTypeService { get; set; }
        public static ISLAService SLAService { get; set; }
        public static ISLANotificationSqlService SLANotificationSqlService { get; set; }
        public static IFlightInformationsService FlightInformationsService { get; set; }
        public static IContractService ContractService { get; set; }
        public static IInspectionPlanService InspectionPlanService { get; set; }
        public static IEquipmentTypeSqlService EquipmentTypeSqlService { get; set; }
        public static IInspectionPlanSqlService InspectionPlanSqlService { get; set; }
        public static ICellSqlService CellSqlService { get; set; }
        public static IRowHeaderSqlService RowHeaderSqlService { get; set; }
        public static IColHeaderSqlService ColHeaderSqlService { get; set; }
        public static ISketchSqlService SketchSqlService { get; set; }
        public static INominalSqlService NominalSqlService { get; set; }
        public static IEquipmentTypesService EquipmenTypesService { get; set; }
        public static IProjectSqlService ProjectSqlService { get; set; }
        public static IApplicationFunctionSqlService ApplicationFunctionSqlService { get; set; }
        public static IPlannedAssetSqlService PlannedAssetSqlService { get; set; }
        public static IPartSqlService PartSqlService { get; set; }
        public static IInspectionMethodSqlService InspectionMethodSqlService { get; set; }
        public static IPlannedAssetMethodSqlService PlannedAssetMethodSqlService { get; set; }
        public static IDraftSqlService DraftSqlService { get; set; }
        public static IFlashTypeSqlService FlashTypeSqlService { get; set; }
        public static IFlashItemSqlService FlashItemSqlService { get; set; }
        public static IActivitySqlService ActivitySqlService { get; set; }
        public static IColorModel3DSqlService ColorModel3DSqlService { get; set; }
        public static IPartService PartService { get; set; }
        public static IPartTypeSqlService PartTypeSqlService { get; set; }
        public static ISingularityService SingularityService { get; set; }
        public static ICompanySqlService CompanySqlService { get; set; }
        public static IUnitsSqlService UnitsSqlService { get; set; }
        public static IUnitTypesService UnitTypesService { get; set; }
        public static IAreaService AreaService { get; set; }
        public static IAreaSqlService AreaSqlService { get; set; }
        public static IPipemaxService PipemaxService { get; set; }
        public static IEquipmentService EquipmentService { get; set; }
        public static IProductionControlService ProductionControlService { get; set; }
        public static IActivityTypeSqlService ActivityTypeSqlService { get; set; }
        public static IPipemaxSqlService PipemaxSqlService { get; set; }
        public static IEquipmentSqlService EquipmentSqlService { get; set; }
        public static IProductionControlSqlService ProductionControlSqlService { get; set; }
        public static IUnionTypesService UnionTypesService { get; set; }
        public static IUnionsSqlService UnionsSqlService { get; set; }
        public static ISingularitySqlService SingularitySqlService { get; set; }
        public static ISingularityStatusSqlService SingularityStatusSqlService { get; set; }
        public static ISingularityPhotoSqlService SingularityPhotoSqlService { get; set; }
        public static ISingularityImageMarksService SingularityImageMarksService { get; set; }
        /// <summary>
        /// Resolved on each read through DependencyService, like FilePlatformService.
        /// </summary>
        public static IMediaService MediaService => DependencyService.Get<IMediaService>();
        /// <summary>
        /// Holds the Plugin.Settings ISettings instance assigned at start-up, rather than one
        /// looked up through DependencyService.
        /// </summary>
        public static ISettings Settings { get; set; }
        public static IApplicationService ApplicationService { get; set; }
        /// <summary>
        /// Resolved on each read through DependencyService, like the other read-only entries.
        /// </summary>
        public static IPushNotificationPermission PushNotificationPermission => DependencyService.Get<IPushNotificationPermission>();
    }
}
