/*
 * Wraps the server's inspection-plan, measurement-point, observation, attachment and activity-feed
 * endpoints, with one request per method. Each method builds a fresh ServiceBase typed to its
 * result and pairs it with a ServiceResultDeserializer of that same type. It then takes the
 * address from ServiceUrls and awaits a single GET, POST or PATCH. The class holds no fields, so
 * calls share no state and can run in any order. Only SetMeasurementEquipment and AddObservation
 * catch exceptions; every other method lets whatever the request throws reach the caller.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class InspectionPlanService : IInspectionPlanService
    {
        public async Task<InspectionPlanMobile> GetInspectionPlanMobile(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<InspectionPlanMobile>(new ServiceResultDeserializer<InspectionPlanMobile>());

            // The URL builder takes the equipment id first, the reverse of this method's parameter
            // order, so keep the order straight when editing either side.
            var response = await request.Get(ServiceUrls.GetInspectionPlanByEquipmentAndProjectId(equipmentId,projectId));

            return response;
        }

        public async Task<List<MyShiftInspectionMethodDetail>> GetInspectionPlanDetail(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<List<MyShiftInspectionMethodDetail>>(new ServiceResultDeserializer<List<MyShiftInspectionMethodDetail>>());

            // Same equipment-then-project argument order as GetInspectionPlanMobile.
            var response = await request.Get(ServiceUrls.GetInspectionPlanDetailByEquipmentAndProjectId(equipmentId, projectId));

            return response;
        }

        public async Task<Cell> SetTmlPointById(SetTMLPointModel model, Guid tmlId)
        {
            var request = new ServiceBase<Cell>(new ServiceResultDeserializer<Cell>());

            // The TML id goes into the URL and the model into the POST body; the Cell the server
            // answers with is returned as is.
            var response = await request.Post(ServiceUrls.SetTmlPointById(tmlId),model);

            return response;
        }

        public async Task<Cell> UpdateTmlPointById(List<PatchModel> patchModel, Guid tmlId)
        {
            var request = new ServiceBase<Cell>(new ServiceResultDeserializer<Cell>());

            // Sends a list of patch operations, so only the fields they name change; the updated
            // Cell comes back.
            var response = await request.Patch(ServiceUrls.UpdateTmlPointById(tmlId), patchModel);

            return response;
        }

        public async Task<bool> SetMeasurementEquipment(PlannedTml update)
        {
            // Any exception thrown while building, sending or reading the request becomes false,
            // so a caller sees the same result for a failed call as for a server answer of false.
            try
            {
                var request = new ServiceBase<bool>(new ServiceResultDeserializer<bool>());

                return await request.Post(ServiceUrls.SetMeasurementEquipment(), update);
            }
            catch(System.Exception e)
            {
                return false;
            }
        }

        public async Task<ObservationModel> AddObservation(ObservationModel obs, Guid plannedAssetMethodId)
        {
            // Failures return null instead of throwing, so callers must check for null before
            // using the saved observation.
            try
            {
                var request = new ServiceBase<ObservationModel>(new ServiceResultDeserializer<ObservationModel>());

                return await request.Post(ServiceUrls.AddObservationToPlannedAssetMethod(plannedAssetMethodId), obs);
            }
            catch (System.Exception e)
            {
                return null;
            }
        }

        public async Task<List<DashboardDetailTreeForAppModel>> GetDetailTreeForApp(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<List<DashboardDetailTreeForAppModel>>(new ServiceResultDeserializer<List<DashboardDetailTreeForAppModel>>());

            // This URL builder takes projectId before equipmentId, unlike the two inspection-plan
            // calls above.
            var response = await request.Get(ServiceUrls.GetDetailTreeForApp(projectId,equipmentId));

            return response;
        }

        public async Task<PredictiveControlPlanModel> GetPredictiveControlPlan(Guid projectId, Guid equipmentId)
        {
            var request = new ServiceBase<PredictiveControlPlanModel>(new ServiceResultDeserializer<PredictiveControlPlanModel>());

            var response = await request.Get(ServiceUrls.GetPredictiveControlPlan(projectId, equipmentId));

            return response;
        }


        public async Task<List<Core.Models.File>> GetPlannedAssetMethodAttachments(System.Guid plannedAssetMethodId)
        {
            var request = new ServiceBase<List<Core.Models.File>>(new ServiceResultDeserializer<List<Core.Models.File>>());

            var response = await request.Get(ServiceUrls.GetPlannedAssetMethodAttachments(plannedAssetMethodId));

            return response;
        }

        public async Task<List<WhatHappeningModel>> WhatHappening(Guid projectId)
        {
            var request = new ServiceBase<List<WhatHappeningModel>>(new ServiceResultDeserializer<List<WhatHappeningModel>>());

            var response = await request.Get(ServiceUrls.GetWhatHappening(projectId));

            return response;
        }
        /// <summary>
        /// Same project-scoped GET as WhatHappening, but against its own endpoint and result model.
        /// </summary>
        public async Task<List<WhatsHappeningGeyserModel>> WhatHappeningGeyser(Guid projectId)
        {
            var request = new ServiceBase<List<WhatsHappeningGeyserModel>>(new ServiceResultDeserializer<List<WhatsHappeningGeyserModel>>());

            var response = await request.Get(ServiceUrls.GetWhatHappeningGeyser(projectId));

            return response;
        }
    }

}
