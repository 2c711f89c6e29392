/*
 * Builds the string addresses that the services layer calls, and keeps no state of its own beyond
 * what each call reads from the environment. Every public member appends fixed path segments, and
 * sometimes ids, paging values or search text, to one of five roots. It does this either directly
 * or through a shared prefix builder such as PlannedAssetsApi, ActivitiesApi or FlashesApi, so
 * every address passes through Root at the moment it is built. Since Root reads SELNEREX_SERVER on
 * each call, nothing is cached, and an address built after the variable changes follows the new
 * value. Guid arguments appear in their default 36-character hyphenated form, and no member needs
 * another to be called first.
 */
using System;
namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// Builds every backend address used by the services layer; the five roots below are the only
    /// hosts. Setting the SELNEREX_SERVER environment variable points all five at that server
    /// (see Root); otherwise they stay as written.
    /// </summary>
    public static class ServiceUrls
    {
        /// <summary>
        /// With SELNEREX_SERVER set (e.g. "http://127.0.0.1:5080"), read on every call, the root's
        /// scheme and host are replaced by it and the root's path (and trailing slash) is kept.
        /// </summary>
        private static string Root(string root)
        {
            // An unset variable comes back as null, which IsNullOrWhiteSpace treats the same as a
            // whitespace-only value: both return the root literal unchanged.
            var server = Environment.GetEnvironmentVariable("SELNEREX_SERVER");
            return string.IsNullOrWhiteSpace(server) ? root : server.TrimEnd('/') + new Uri(root).AbsolutePath;
        }

        #region Files Api
        /// <summary>
        /// Root for file storage; no trailing slash, so every path appended to it must start with
        /// "/".
        /// </summary>
        internal static string FileApi()
        {
            return Root("https://storage.example/api");
        }
        #endregion

        #region API PGP
        /// <summary>
        /// Root for the main platform API; no trailing slash, so appended paths start with "/".
        /// </summary>
        internal static string SelnerexApi()
        {
            return Root("https://platform.example/api");
        }
        #endregion

        #region Company API
        /// <summary>
        /// Prefix for the Employees, Projects, Companies, Branches, Areas, Contracts, licence and
        /// application-function paths below. Like FileApi and SelnerexApi it has no trailing slash,
        /// so each builder adds "/" before its path. With SELNEREX_SERVER set, all three of these
        /// roots reduce to the same "&lt;server&gt;/api", so one server receives file, platform and
        /// directory paths alike.
        /// </summary>
        internal static string CompanyApi()
        {
            return Root("https://directory.example/api");
        }
        #endregion
        #region Login Api
        /// <summary>
        /// Unlike the other roots this one ends with "/", so paths built on it must not add another
        /// slash.
        /// </summary>
        internal static string IdentityApi()
        {
            // With SELNEREX_SERVER set, this root and NotificationApi both become "<server>/".
            // Identity paths such as "connect/token" and notification paths such as "api/Devices"
            // then land on one host.
            return Root("https://auth.example/");
        }
        #endregion

        #region Notification Api
        /// <summary>
        /// Ends with "/" like the identity root; callers append "api/..." or a hub name directly.
        /// </summary>
        internal static string NotificationApi()
        {
            return Root("https://push.example/");
        }
        #endregion

        #region PlannedAssets

        public static string PlannedAssetsApi()
        {
            return $"{SelnerexApi()}/PlannedAssets";
        }

        /// <summary>
        /// Prefix for MarkFavoriteAssets and DeleteFavoriteAsset only; favorites of planned assets
        /// use PlannedAssetsApi paths instead.
        /// </summary>
        public static string FavoriteAssetApi()
        {
            return $"{SelnerexApi()}/FavoriteAsset";
        }

        /// <summary>
        /// SendDraft returns this address unchanged.
        /// </summary>
        public static string DraftApi()
        {
            return $"{SelnerexApi()}/Draft";
        }

        /// <summary>
        /// Prefix for activity lookups by id, children, project-level lists and the mini dashboard.
        /// GetActivityById and PatchActivity both yield "&lt;prefix&gt;/{id}", the same string.
        /// </summary>
        public static string ActivitiesApi()
        {
            return $"{SelnerexApi()}/Activities";
        }

        /// <summary>
        /// Prefix for PatchPlannedTask, which adds the task id as one more segment.
        /// </summary>
        public static string PlannedTaskApi()
        {
            return $"{SelnerexApi()}/PlannedTasks";
        }

        public static string FlashTypesApi()
        {
            return $"{SelnerexApi()}/FlashTypes";
        }

        public static string InspectionMethodsApi()
        {
            return $"{SelnerexApi()}/InspectionMethods";
        }

        /// <summary>
        /// Sits under InspectionPlans rather than in a collection of its own, and no id is placed
        /// in the address.
        /// </summary>
        public static string SetMeasurementEquipment()
        {
            return $"{SelnerexApi()}/InspectionPlans/SetMeasurementEquipmentParameterPlannedTml";
        }

        /// <summary>
        /// Prefix for the flash builders. The Post members add a short fixed segment (Rer, Gi, Pre,
        /// Fre, Tr, Rera, Sla, Fc, Cl), while lookups add an id, a report name or a query.
        /// </summary>
        public static string FlashesApi()
        {
            return $"{SelnerexApi()}/Flashes";
        }

        public static string PrioritiesApi()
        {
            return $"{SelnerexApi()}/Priorities";
        }

        /// <summary>
        /// Returns the collection address itself, with no id or query.
        /// </summary>
        public static string GetStatuses()
        {
            return $"{SelnerexApi()}/Statuses";
        }

        /// <summary>
        /// Example: id 3f2504e0-4f89-11d3-9a0c-0305e82c3301 gives
        /// "&lt;platform&gt;/InspectionPlans/PlannedAssetMethod/3f2504e0-4f89-11d3-9a0c-0305e82c3301/AddObservation".
        /// PlannedAssetMethodDetailByPlannedAssetMethodId builds the same address without the last
        /// segment.
        /// </summary>
        public static string AddObservationToPlannedAssetMethod(Guid plannedAssetMethodId)
        {
            return $"{SelnerexApi()}/InspectionPlans/PlannedAssetMethod/{plannedAssetMethodId}/AddObservation";
        }

        /// <summary>
        /// Prefix for Notify, which adds "/Notify".
        /// </summary>
        public static string Notifications()
        {
            return $"{SelnerexApi()}/Notifications";
        }

        /// <summary>
        /// Used only by GetByAssetIdProjectId; the other planned-asset-method addresses sit under
        /// InspectionPlans/PlannedAssetMethod instead.
        /// </summary>
        public static string PlannedAssetMethodApi()
        {
            return $"{SelnerexApi()}/PlannedAssetMethod";
        }

        /// <summary>
        /// A fixed page of 1 with a very large size fetches all notifications in one call; the size
        /// must still fit in an int.
        /// </summary>
        public static string NotificationsByActivityId(Guid activityId)
        {
            return $"{ActivitiesApi()}/{activityId}/Notifications?page=1&size=999999999";
        }

        /// <summary>
        /// searchText is inserted without URL encoding, so spaces, "&amp;" or "#" in it change the
        /// query. A null value yields an empty parameter, and onlyFavorites renders as "True" or
        /// "False".
        /// </summary>
        public static string GetPlannedAssetByProjectId(Guid projectId, int page, int size, string searchText, bool onlyFavorites)
        {
            return $"{PlannedAssetsApi()}/{projectId}/PlannedAssetEquipment?page={page}&size={size}&searchText={searchText}&onlyFavorites={onlyFavorites}";
        }

        public static string GetPlannedAssetsWithFavorites()
        {
            return $"{PlannedAssetsApi()}/WithFavorites";
        }

        /// <summary>
        /// Notifications of one planned asset, addressed by its id under PlannedAssets.
        /// NotificationsByActivityId reaches notifications through an activity instead and adds
        /// paging.
        /// </summary>
        public static string GetNotifications(Guid id)
        {
            return $"{PlannedAssetsApi()}/{id}/Notifications";
        }

        /// <summary>
        /// Activities nested under a planned asset id, with no paging parameters.
        /// </summary>
        public static string GetActivitiesByPlannedAssetId(Guid id)
        {
            return $"{PlannedAssetsApi()}/{id}/Activities";
        }

        /// <summary>
        /// Uses the InitialLevel path with projectId in the query. GetPlannedActivitiesByProjectId
        /// instead queries the bare collection with paging.
        /// </summary>
        public static string GetActivitiesByProjectId(Guid id)
        {
            return $"{ActivitiesApi()}/InitialLevel?projectId={id}";
        }
        /// <summary>
        /// Fetches at most 1000 activities in one page, with an empty search filter.
        /// </summary>
        public static string GetPlannedActivitiesByProjectId(Guid id)
        {
            return $"{ActivitiesApi()}?projectId={id}&page=1&size=1000&searchText=";
        }
        /// <summary>
        /// Children of one activity, e.g. "&lt;platform&gt;/Activities/{id}/Children", with no
        /// paging.
        /// </summary>
        public static string GetChildrenByActivityId(Guid id)
        {
            return $"{ActivitiesApi()}/{id}/Children";
        }

        public static string GetActivityById(Guid id)
        {
            return $"{ActivitiesApi()}/{id}";
        }

        /// <summary>
        /// Neither this address nor DeleteFavoritePlannedAsset carries an asset id; both are fixed
        /// action paths under PlannedAssets.
        /// </summary>
        public static string MarkFavoritePlannedAssets()
        {
            return $"{PlannedAssetsApi()}/MarkPlannedAssetAsFavorite";
        }

        public static string DeleteFavoritePlannedAsset()
        {
            return $"{PlannedAssetsApi()}/DeleteFavoritePlannedAsset";
        }

        /// <summary>
        /// Built on Notifications(), giving "&lt;platform&gt;/Notifications/Notify".
        /// </summary>
        public static string Notify()
        {
            return $"{Notifications()}/Notify";
        }
        #endregion
        #region Identity

        /// <summary>
        /// The path case here differs from RefreshToken and GetUserInfo; both reach the same token
        /// endpoint only if the server matches paths without regard to case.
        /// </summary>
        public static string LoginUrl()
        {
            return $"{IdentityApi()}Connect/Token";
        }

        public static string RefreshToken()
        {
            return $"{IdentityApi()}connect/token";
        }

        public static string GetUserInfo()
        {
            return $"{IdentityApi()}connect/userinfo";
        }
        #endregion
        #region Company
        /// <summary>
        /// subId is a string placed as one path segment as given. A null value renders as empty and
        /// leaves ".../ByIdentityId/" with an empty last segment.
        /// </summary>
        public static string GetMeByIdentityId(string subId)
        {
            return $"{CompanyApi()}/Employees/ByIdentityId/{subId}";
        }

        /// <summary>
        /// Directory paging uses pageNumber and pageSize; e.g. pageNumber 2 and pageSize 20 give
        /// "?pageNumber=2&amp;pageSize=20".
        /// </summary>
        public static string GetProject(Guid userId, int pageNumber, int pageSize)
            => $"{CompanyApi()}/Projects/ByEmployeeId/{userId}?pageNumber={pageNumber}&pageSize={pageSize}";

        public static string GetProjectsNotPaginatedByBranchId(Guid branchId)
            => $"{CompanyApi()}/Projects/ByBranchIdNotPaginated/{branchId}";

        /// <summary>
        /// Unlike the not-paginated branch lookup above, branchId goes in the query here rather
        /// than in the path.
        /// </summary>
        public static string GetAssignedProjectsByBranchId(Guid branchId)
            => $"{CompanyApi()}/Projects/ActivesUserByBranchId?branchId={branchId}";
        #endregion

        #region File
        /// <summary>
        /// The same "/Files" path that SaveCollection, GetFileByEntityId and GetFileByEntityIds
        /// extend.
        /// </summary>
        public static string PostFile()
        {
            return $"{FileApi()}/Files";
        }
        public static string SaveCollection()
        {
            return $"{FileApi()}/Files/SaveCollection";
        }
        /// <summary>
        /// includeData=true asks for file contents along with metadata, so responses can be large.
        /// </summary>
        public static string GetFileByEntityId(Guid entityId, string entity, int app)
        {
            return $"{FileApi()}/Files/GetByEntityEntityId?entity={entity}&entityId={entityId}&app={app}&includeData=true";
        }
        /// <summary>
        /// No ids appear in this address; GetFileByEntityId is the single-entity form, with its
        /// values in the query.
        /// </summary>
        public static string GetFileByEntityIds()
        {
            return $"{FileApi()}/Files/GetByEntityIds";
        }
        #endregion

        #region Priorities
        /// <summary>
        /// PlannedAssetsApi plus the id. StopPlanPredictive and ResetPlanPredictive extend this
        /// form with "/Stop" and "/UnStop".
        /// </summary>
        public static string PlannedAssetGetById(Guid plannedAssetId)
                => $"{PlannedAssetsApi()}/{plannedAssetId}";

        /// <summary>
        /// Produces exactly the string that GetActivityById does,
        /// "&lt;platform&gt;/Activities/{activityId}".
        /// </summary>
        public static string PatchActivity(Guid activityId)
            => $"{ActivitiesApi()}/{activityId}";

        public static string PatchPlannedTask(Guid plannedTaskId)
            => $"{PlannedTaskApi()}/{plannedTaskId}";

        /// <summary>
        /// The interpolated string is never null, so the "?? string.Empty" fallback never applies;
        /// the same holds for the other "??" members below.
        /// </summary>
        public static string GetFlashTypes()
            => FlashTypesApi() ?? string.Empty;

        public static string GetInspectionMethods()
            => InspectionMethodsApi() ?? string.Empty;
        #endregion

        #region Flashes
        /// <summary>
        /// Concatenation instead of interpolation gives the same form as the other flash posts:
        /// "&lt;platform&gt;/Flashes/Rer".
        /// </summary>
        public static string PostRer()
            => FlashesApi() + "/Rer";

        public static string GetPriorities()
            => PrioritiesApi() ?? string.Empty;

        public static string PostGi()
             => $"{FlashesApi()}/Gi";

        public static string PostPre()
            => $"{FlashesApi()}/Pre";

        public static string PostFre()
            => $"{FlashesApi()}/Fre";
        public static string PostTr()
            => $"{FlashesApi()}/Tr";
        /// <summary>
        /// The segment is "Rera", with a lower-case a.
        /// </summary>
        public static string PostRerA()
        => $"{FlashesApi()}/Rera";
        public static string PostSla()
            => $"{FlashesApi()}/Sla";
        public static string PostFc()
        => $"{FlashesApi()}/Fc";
        public static string PostCl()
        => $"{FlashesApi()}/Cl";
        /// <summary>
        /// Same address as GetPlannedAssetByProjectId without the onlyFavorites parameter. For
        /// example, page 1, size 20 and searchText "x" end in
        /// "?page=1&amp;size=20&amp;searchText=x".
        /// </summary>
        public static string PlannedAssetEquipmentByProjectId(Guid projectId, int page, int size, string searchText)
         => $"{PlannedAssetsApi()}/{projectId}/PlannedAssetEquipment?page={page}&size={size}&searchText={searchText}";

        /// <summary>
        /// flashTypeIds goes into the query as given, so a list must already be joined in the form
        /// the server expects; the parameter is named flashTypeId in singular.
        /// </summary>
        public static string GetFlashes(
            Guid projectId,
            Guid equipmentId,
            string flashTypeIds,
            int page,
            int pageSize,
            string searchText)
            => $"{FlashesApi()}?projectId={projectId}" +
            $"&equipmentId={equipmentId}" +
            $"&flashTypeId={flashTypeIds}" +
            $"&page={page}" +
            $"&size={pageSize}" +
            $"&searchText={searchText}";

        public static string GetRerByPartId(Guid assetId)
            => $"{FlashesApi()}/RerByPartId/{assetId}";
        #endregion

        #region Favorite
        /// <summary>
        /// Concatenated like PostRer, giving "&lt;platform&gt;/FavoriteAsset/MarkAssetAsFavorite".
        /// </summary>
        public static string MarkFavoriteAssets()
            => FavoriteAssetApi() + "/MarkAssetAsFavorite";

        /// <summary>
        /// The favorite record id sits between the prefix and the action segment.
        /// </summary>
        public static string DeleteFavoriteAsset(Guid favoriteAssetId)
            => $"{FavoriteAssetApi()}/{favoriteAssetId}/DeleteAssetAsFavorite";
        #endregion
        #region Draft
        public static string SendDraft()
            => DraftApi() ?? string.Empty;

        #endregion
        #region PlannedAssetMethod
        /// <summary>
        /// Both ids travel in the query, asset first and then project.
        /// </summary>
        public static string GetByAssetIdProjectId(Guid assetId, Guid projectId)
            => $"{PlannedAssetMethodApi()}/ByAssetIdProjectId?assetId={assetId}&projectId={projectId}";
        #endregion

        #region Application Functions
        /// <summary>
        /// The "ApplicationFuntions" spelling is part of the server path, so it cannot be corrected
        /// on this side alone.
        /// </summary>
        public static string GetApplicationFunction(int app)
            => $"{CompanyApi()}/ApplicationFuntions/ByEmployee/{app}";

        /// <summary>
        /// Role id in the path, in the same position where GetApplicationFunction puts the app
        /// number after ByEmployee.
        /// </summary>
        public static string GetApplicationFunctionByRoleId(int roleId)
            => $"{CompanyApi()}/ApplicationFuntions/ByRole/{roleId}";
        #endregion

        #region 3DModels
        /// <summary>
        /// Looks up Models3D by id. GetEquipment3DModels uses Models3D/Equipment/{id} to look up by
        /// equipment.
        /// </summary>
        public static string GetModelsFromService(Guid id)
            => $"{SelnerexApi()}/Models3D/{id}";
        #endregion

        #region tmlPoints
        /// <summary>
        /// equipmentId fills the "Asset" segment of the path.
        /// </summary>
        public static string GetPoint(Guid projectId, Guid equipmentId)
            => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/Asset/{equipmentId}/TmlPoint3D";
        #endregion

        #region ColorModel3D
        /// <summary>
        /// These addresses start with a space. Any caller that builds a Uri from them has to trim
        /// it first, and they differ from the untrimmed ones when compared as strings.
        /// </summary>
        public static string GetColorModels(Guid assetId, int type)
            => $" {SelnerexApi()}/ColorModel3D/Equipment/{assetId}/Type/{type}";

        /// <summary>
        /// Leading space as in GetColorModels. This path writes "type" in lower case where
        /// GetColorModels writes "Type".
        /// </summary>
        public static string GetWeldingModels(Guid projectId, Guid assetId, int type)
            => $" {SelnerexApi()}/ColorModel3D/Project/{projectId}/Asset/{assetId}/type/{type}";
        /// <summary>
        /// Leading space again; only the asset id is sent, with no type.
        /// </summary>
        public static string GetAllColorModels(Guid assetId)
            => $" {SelnerexApi()}/ColorModel3D/Asset/{assetId}";
        #endregion
        #region Notifications

        /// <summary>
        /// Starts with a space; the notification root already ends with "/", so "api/Devices" is
        /// added without a slash.
        /// </summary>
        public static string RegisterDevice()
            => $" {NotificationApi()}api/Devices";
        /// <summary>
        /// The version parameter is not used in the address; the token goes into the query without
        /// encoding.
        /// </summary>
        public static string DeleteDevice(int version, string tokenDevice)
            => $" {NotificationApi()}api/Devices?token={tokenDevice}";
        #endregion

        #region Meetings

        /// <summary>
        /// The version parameter is not part of the address; only projectId, paging and the search
        /// text are sent.
        /// </summary>
        public static string MyCommitments(int version, Guid projectId, int page, int size, string searchText)
             => $" {SelnerexApi()}/Meetings/MyCommitments?projectId={projectId}&page={page}&size={size}&searchText={searchText}";

        /// <summary>
        /// version is used neither in this address nor in AddCommitmentNote, and both keep the
        /// leading space.
        /// </summary>
        public static string MeetingsById(int version, Guid id)
            => $" {SelnerexApi()}/Meetings/{id}";

        public static string AddCommitmentNote(int version, Guid commitmentId)
            => $" {SelnerexApi()}/Meetings/Commitment/{commitmentId}/AddCommitmentNote";

        #endregion

        #region SignalR
        /// <summary>
        /// Hub address on the notification host; there is no leading space here, unlike the device
        /// endpoints.
        /// </summary>
        public static string GetSignalR()
            => $"{NotificationApi()}PgpOnlineHub";
        #endregion

        # region RemainingLife
        /// <summary>
        /// Leading space like the color model addresses; the same holds for all five RemainingLife
        /// builders in this region.
        /// </summary>
        public static string GetRemainingLifeTmlPoint(Guid id)
            => $" {SelnerexApi()}/RemainingLife/TmlPoint/{id}";

        /// <summary>
        /// Apart from the leading space, this is the same string that
        /// GetTMLPointRemainingLifeEvents returns.
        /// </summary>
        public static string GetMeasurementEvent(Guid id)
            => $" {SelnerexApi()}/RemainingLife/TmlPoint/{id}/MeasurementEvent";

        public static string GetRemainingLifeMeasurementEventByEquipmentId(Guid id)
            => $" {SelnerexApi()}/RemainingLife/Equipment/{id}/MeasurementEvent";

        public static string RemainingLife3dPoints()
            => $" {SelnerexApi()}/RemainingLife/RemainingLife3dPoints";
        public static string RemainingLife3dPointReport()
            => $" {SelnerexApi()}/RemainingLife/RemainingLife3dPointReport";
        #endregion

        #region View3D
        /// <summary>
        /// Views3D addresses: list by project and asset here, create at the bare collection, and
        /// delete by view id.
        /// </summary>
        public static string GetViews3D(Guid projectId, Guid assetId)
            => $"{SelnerexApi()}/Views3D/Project/{projectId}/Asset/{assetId}";

        public static string AddView3D()
            => $"{SelnerexApi()}/Views3D";

        public static string DeleteView3D(Guid view3D)
            => $"{SelnerexApi()}/Views3D/{view3D}";
        #endregion

        #region RemainingLifeMonth
        /// <summary>
        /// When extraMonth is null it is rendered as an empty value, giving "extraMonth=" at the
        /// end of the query.
        /// </summary>
        public static string GetRemainingLifeMonthTmlPoint(Guid tmlPointId, Guid projectIdInit, Guid projectIdEnd, int? extraMonth)
                    => $" {SelnerexApi()}/RemainingLife/MonthTmlPoint?tmlPointId={tmlPointId}&projectIdInit={projectIdInit}&projectIdEnd={projectIdEnd}&extraMonth={extraMonth}";

        #endregion

        #region ApplicationLicense

        public static string GetApplicationLicense(Guid companyId, Guid productId)
            => $"{CompanyApi()}/Companies/{companyId}/Product/{productId}/ApplicationLicense";

        /// <summary>
        /// Same form as the product licence path above, with a Branch segment inserted between
        /// company and product.
        /// </summary>
        public static string GetApplicationLicenseByBranchId(Guid companyId, Guid branchId, Guid productId)
            => $"{CompanyApi()}/Companies/{companyId}/Branch/{branchId}/Product/{productId}/ApplicationLicense";

        /// <summary>
        /// Sits under Applications instead of Companies, with the product first and then the
        /// employee.
        /// </summary>
        public static string GetApplicationLicenseByEmployeeId(Guid productId, Guid employeeId)
            => $"{CompanyApi()}/Applications/Product/{productId}/Employee/{employeeId}";

        /// <summary>
        /// Extends the ApplicationFuntions/ByEmployee path of GetApplicationFunction with a Product
        /// segment.
        /// </summary>
        public static string GetApplicationFunctionsByEmployee(Guid productId)
            => $"{CompanyApi()}/ApplicationFuntions/ByEmployee/Product/{productId}";
        #endregion

        #region ActivitiesTypes
        public static string GetActivityTypes()
            => $"{SelnerexApi()}/ActivityTypes";
        #endregion
        #region SlaTypes   
        /// <summary>
        /// The path spells out ServiceLevelAgreementTypes, while GetSlaOpenCurrentUser sits under
        /// Flashes.
        /// </summary>
        public static string GetSLATypes()
            => $"{SelnerexApi()}/ServiceLevelAgreementTypes";

        public static string GetSlaOpenCurrentUser()
           => $"{SelnerexApi()}/Flashes/SlaOpenCurrentUser";
        #endregion
        #region MyShiftData
        /// <summary>
        /// Both ids go in the query, on a path under FlightInformations.
        /// </summary>
        public static string GetMyShiftData(Guid projectId, Guid contractId)
                    => $"{SelnerexApi()}/FlightInformations/ControlWorkGroupShiftsCurrentEmployee?projectId={projectId}&contractId={contractId}";

        #endregion
        #region 3DModels
        public static string GetEquipment3DModels(Guid equipmentId)
             => $"{SelnerexApi()}/Models3D/Equipment/{equipmentId}";
        #endregion
        #region Contract
        public static string GetAssignedContractsByProjectId(Guid projectId)
            => $"{CompanyApi()}/Contracts/Project/{projectId}/Assigned";
        #endregion
        #region InspectionPlans3D
        /// <summary>
        /// The parameter list takes equipment first, but the path puts projectId first. Swapped
        /// arguments still yield a well-formed address, just a different one.
        /// </summary>
        public static string GetInspectionPlanByEquipmentAndProjectId(Guid equipment, Guid projectId)
                    => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/Equipment/{equipment}/ForApp";

        /// <summary>
        /// Same argument order as above; the path ends in DetailForApp instead of ForApp.
        /// </summary>
        public static string GetInspectionPlanDetailByEquipmentAndProjectId(Guid equipment, Guid projectId)
                    => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/Equipment/{equipment}/DetailForApp";
        #endregion

        #region EquipmentTypes
        /// <summary>
        /// The query uses pageNumber and pageSize, while the platform API endpoints use page and
        /// size.
        /// </summary>
        public static string GetEquipmentTypes(int pageNumber, int pageSize, string searchText)
             => $"{CompanyApi()}/EquipmentTypes?" +
            $"pageNumber={pageNumber}&" +
            $"pageSize={pageSize}&" +
            $"searchText={searchText}";
        #endregion

        #region PlannedAssetMethod
        public static string PlannedAssetMethodDetailByPlannedAssetMethodId(Guid plannedAssetMethodId)
                    => $"{SelnerexApi()}/InspectionPlans/PlannedAssetMethod/{plannedAssetMethodId}";

        #endregion

        #region InspectionPlan
        /// <summary>
        /// SetTmlPointValue/{id} and TmlPoint/{id} are separate addresses for the same point id.
        /// </summary>
        public static string SetTmlPointById(Guid tmlPointId)
                    => $"{SelnerexApi()}/InspectionPlans/SetTmlPointValue/{tmlPointId}";
        public static string UpdateTmlPointById(Guid tmlPointId)
            => $"{SelnerexApi()}/InspectionPlans/TmlPoint/{tmlPointId}";
        #endregion

        #region PlannedAsset
        /// <summary>
        /// Appends Stop, and ResetPlanPredictive appends UnStop, to the planned asset's own
        /// address.
        /// </summary>
        public static string StopPlanPredictive(Guid plannedAssetId)
            => $"{PlannedAssetsApi()}/{plannedAssetId}/Stop";

        public static string ResetPlanPredictive(Guid plannedAssetId)
            => $"{PlannedAssetsApi()}/{plannedAssetId}/UnStop";
        #endregion

        #region Flashes
        /// <summary>
        /// type becomes a path segment after FlashType, e.g. ".../Flashes/{flashId}/FlashType/2".
        /// </summary>
        public static string GetFlashByIdAndType(Guid flashId, int type)
            => $"{FlashesApi()}/{flashId}/FlashType/{type}";

        /// <summary>
        /// type is a string inserted as given, and a null value yields "flashTypeId=" at the end.
        /// </summary>
        public static string GetFlashConsolidateReport(Guid projectId, string type, Guid equipmentId)
            => $"{FlashesApi()}/ConsolidateReport?projectId={projectId}&" +
            $"equipmentId={equipmentId}&" +
            $"flashTypeId={type}";
        #endregion

        #region Activities
        /// <summary>
        /// Same project and equipment path as the ForApp inspection plan builders, ending in
        /// DetailTreeForApp.
        /// </summary>
        public static string GetDetailTreeForApp(Guid projectId, Guid equipmentId)
            => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/Equipment/{equipmentId}/DetailTreeForApp";

        /// <summary>
        /// returnTree=true is fixed in the query, so no caller can turn it off through this
        /// builder.
        /// </summary>
        public static string GetPredictiveControlPlan(Guid projectId, Guid equipmentId)
            => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/Equipment/{equipmentId}/Dashboard?returnTree=true";
        #endregion

        #region Attachments
        public static string GetPlannedAssetMethodAttachments(Guid plannedAssetMethodId)
        => $"{SelnerexApi()}/InspectionPlans/PlannedAssetMethod/{plannedAssetMethodId}/Attachments";
        #endregion

        #region Product
        public static string GetProductByCompanyId(Guid companyId)
            => $"{CompanyApi()}/Companies/{companyId}/Products";
        #endregion

        #region Company
        /// <summary>
        /// Page 1 with size 999999 loads every assigned company in one request.
        /// </summary>
        public static string GetAssignedCompanies()
            => $"{CompanyApi()}/Companies/Assigned?pageNumber=1&pageSize=999999&searchText=";
        #endregion

        #region Branch
        /// <summary>
        /// The same fixed page of 999999 with an empty search as GetAssignedCompanies, scoped to
        /// one company.
        /// </summary>
        public static string GetAssignedBranchByCompanyId(Guid companyId)
            => $"{CompanyApi()}/Branches/ByCompanyId/{companyId}/Assigned?pageNumber=1&pageSize=999999&searchText=";
        #endregion

        /// <summary>
        /// typeId is sent under the query name flashType.
        /// </summary>
        public static string GetFlashPDF(Guid flashId, int typeId)
          => $"{FlashesApi()}/FlashPdf?flashId={flashId}&flashType={typeId}";

        /// <summary>
        /// The WhatHappening name under Activities, with projectId in the query.
        /// GetWhatHappeningGeyser puts it under InspectionPlans with projectId in the path.
        /// </summary>
        public static string GetWhatHappening(Guid projectId)
            => $"{SelnerexApi()}/Activities/WhatHappening?projectId={projectId}";

        public static string GetWhatHappeningGeyser(Guid projectId)
            => $"{SelnerexApi()}/InspectionPlans/Project/{projectId}/WhatHappening";

        /// <summary>
        /// Built on ActivitiesApi, so it yields
        /// "&lt;platform&gt;/Activities/MiniDashboard?projectId={projectId}".
        /// </summary>
        public static string GetMiniDashboardByProjectId(Guid projectId)
            => $"{ActivitiesApi()}/MiniDashboard?projectId={projectId}";

        public static string GetFlightInformationRerByProjectIdAndEquipment(Guid projectId, Guid equipmentId)
        => $"{SelnerexApi()}/FlightInformations/Rer?projectId={projectId}&equipmentId={equipmentId}";

        #region AssetOffline
        /// <summary>
        /// projectId occupies the segment that PlannedAssetGetById uses for a planned asset id.
        /// </summary>
        public static string GetPlannedAssetsLight(Guid projectId)
            => $"{PlannedAssetsApi()}/{projectId}/PlannedAssetsLight";

        /// <summary>
        /// This builder and the method variant below share the Project/Equipment path and differ
        /// only in the last segment.
        /// </summary>
        public static string GetOfflineAssetsByProjectAndAssetId(Guid projectId, Guid assetId)
            => $"{PlannedAssetsApi()}/Project/{projectId}/Equipment/{assetId}/AssetOffline";
        public static string GetOfflineAssetsMethodByProjectAndAssetId(Guid projectId, Guid assetId)
            => $"{PlannedAssetsApi()}/Project/{projectId}/Equipment/{assetId}/AssetMethodOffline";
        #endregion AssetOffline

        #region TMLPoint
        public static string GetTMLPointRemainingLifeEvents(Guid tmlPointId)
            => $"{SelnerexApi()}/RemainingLife/TmlPoint/{tmlPointId}/MeasurementEvent";

        /// <summary>
        /// Same path and first three query values as GetRemainingLifeMonthTmlPoint, but without
        /// extraMonth and without a leading space.
        /// </summary>
        public static string GetTMLPointRemainingLifeBetweenEvents(Guid tmlPointId, Guid projectInit, Guid projectEnd)
            => $"{SelnerexApi()}/RemainingLife/MonthTmlPoint?tmlPointId={tmlPointId}&projectIdInit={projectInit}&projectIdEnd={projectEnd}";
        #endregion

        #region ColorModels3DTypes   
        public static string GetColorModels3dTypes()
            => $"{SelnerexApi()}/ColorModel3D/Type";
        #endregion

        #region UnitTypes
        public static string GetUnitTypes()
            => $"{SelnerexApi()}/Units";
        #endregion

        #region UnionTypes
        public static string GetUnionTypes()
            => $"{SelnerexApi()}/ProductionControls/UnionType";

        /// <summary>
        /// Directory paging names pageNumber and pageSize. The branch variant below differs only in
        /// its path segment and id.
        /// </summary>
        public static string GetAreasByCompanyId(Guid companyId, int pageNumber, int pageSize, string searchText)
            => $"{CompanyApi()}/Areas/ByCompanyId/{companyId}?pageNumber={pageNumber}&pageSize={pageSize}&searchText={searchText}";

        public static string GetAreasByBranchId(Guid branchId, int pageNumber, int pageSize, string searchText)
            => $"{CompanyApi()}/Areas/ByBranchId/{branchId}?pageNumber={pageNumber}&pageSize={pageSize}&searchText={searchText}";
        /// <summary>
        /// The query lists typeId before branchId, the reverse of the parameter order.
        /// </summary>
        public static string GetEquipmentByBranchAndType(Guid branchId, Guid typeId)
            => $"{CompanyApi()}/Equipments/EquipmentByBranchAndType?typeId={typeId}&branchId={branchId}";

        #endregion

        #region Pipemax
        public static string GetPipemaxMaterial()
        => $"{SelnerexApi()}/Pipemax/Material";
        #endregion

        #region PostProductionControls
        /// <summary>
        /// The same path that GetProductionControls queries with its three ids.
        /// </summary>
        public static string PostProductionControls()
        => $"{SelnerexApi()}/ProductionControls";

        /// <summary>
        /// All three ids go in the query, in the order of the parameters.
        /// </summary>
        public static string GetProductionControls(Guid projectId, Guid companyId, Guid areaId)
           => $"{SelnerexApi()}/ProductionControls?projectId={projectId}&companyId={companyId}&areaId={areaId}";

        public static string GetProductionControlFiles(Guid productionControlId)
            => $"{SelnerexApi()}/ProductionControls/{productionControlId}/Files";
        #endregion

        #region PartType
        /// <summary>
        /// page and size map to the directory's pageNumber and pageSize names.
        /// </summary>
        public static string GetPartTypes(int page, int size, string searchText)
           => $"{CompanyApi()}/PartTypes?pageNumber={page}&pageSize={size}&searchText={searchText}";
        #endregion

        #region Singularity
        /// <summary>
        /// projectId is sent twice, once in the path and once in the query.
        /// </summary>
        public static string GetSingularities(Guid assetId, Guid projectId, int inspectionMethodId)
            => $"{SelnerexApi()}/Singularities/Asset/{assetId}/Project/{projectId}?inspectionMethodId={inspectionMethodId}&projectId={projectId}";

        /// <summary>
        /// Creation goes to the bare Singularities collection. SetStatus, AddRealPhotoMarks,
        /// AddRealPhotoRelease and AddImageMarks each add a fixed action segment with no id.
        /// </summary>
        public static string CreateSingularity()
            => $"{SelnerexApi()}/Singularities";
        public static string GetSketchByAssetId(Guid assetId)
            => $"{SelnerexApi()}/Sketchs/Asset/{assetId}";
        public static string SetSingularityStatus()
           => $"{SelnerexApi()}/Singularities/SetStatus";
        public static string AddRealPhotoMarks()
           => $"{SelnerexApi()}/Singularities/AddRealPhotoMarks";
        public static string AddRealPhotoRelease()
           => $"{SelnerexApi()}/Singularities/AddRealPhotoRelease";
        /// <summary>
        /// Same asset and project pair as GetSingularities, but this path names it Equipment and
        /// sends no inspection method.
        /// </summary>
        public static string GetSingularitiesOffline(Guid assetId, Guid projectId)
            => $"{SelnerexApi()}/Singularities/Equipment/{assetId}/Project/{projectId}/OfflineData";

        public static string AddImageMarks()
            => $"{SelnerexApi()}/Singularities/AddImageMarks";
        #endregion

        #region 
        /// <summary>
        /// app is an int placed directly in the path.
        /// </summary>
        public static string GetApplicationById(int app)
                    => $"{CompanyApi()}/Applications/{app}";
        #endregion
    }
}
