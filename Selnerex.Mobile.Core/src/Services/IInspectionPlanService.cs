/*
 * Declares inspection plan operations, most of them keyed by project and equipment ids. It covers
 * reads of the plan, its detail, tree and predictive views, and writes to TML points, measurement
 * equipment and observations. It also provides project-wide activity feeds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IInspectionPlanService
    {
        Task<InspectionPlanMobile> GetInspectionPlanMobile(System.Guid projectId, System.Guid equipmentId);
        Task<List<MyShiftInspectionMethodDetail>> GetInspectionPlanDetail(System.Guid projectId, System.Guid equipmentId);
        /// <summary>
        /// Both TML point writes return the resulting Cell for the same tmlId. This one sends a
        /// whole model, while UpdateTmlPointById sends a list of patch entries.
        /// </summary>
        Task<Cell> SetTmlPointById(SetTMLPointModel model, System.Guid tmlId);
        Task<Cell> UpdateTmlPointById(List<PatchModel> patchModel, System.Guid tmlId);
        /// <summary>
        /// Reports only a bool, unlike the TML point writes that hand back a Cell.
        /// </summary>
        Task<bool> SetMeasurementEquipment(PlannedTml update);
        Task<ObservationModel> AddObservation(ObservationModel obs, System.Guid plannedAssetMethodId);
        Task<List<DashboardDetailTreeForAppModel>> GetDetailTreeForApp(System.Guid projectId, System.Guid equipmentId);
        Task<PredictiveControlPlanModel> GetPredictiveControlPlan(System.Guid projectId, System.Guid equipmentId);
        Task<List<File>> GetPlannedAssetMethodAttachments(System.Guid plannedAssetMethodId);
        Task<List<WhatHappeningModel>> WhatHappening(System.Guid projectId);
        Task<List<WhatsHappeningGeyserModel>> WhatHappeningGeyser(System.Guid projectId);
    }
}
