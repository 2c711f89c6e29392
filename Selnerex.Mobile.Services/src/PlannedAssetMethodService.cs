/*
 * Gets planned asset methods either from the server or from the local database. The server methods
 * each make one GET through ServiceBase and ServiceResultDeserializer.
 * SelectAllPlannedAssetMethodByIdFromDb instead builds a PlannedAssetMethodDetail from the SQL
 * services reached through the static Context import, so it returns only what has been stored
 * locally for that id.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class PlannedAssetMethodService : IPlannedAssetMethodService
    {
        public async Task<List<PlannedAssetMethod>> GetByAssetIdProjectId(Guid assetId, Guid projectId)
        {
            var request = new ServiceBase<List<PlannedAssetMethod>>(new ServiceResultDeserializer<List<PlannedAssetMethod>>());

            var response = await request.Get(ServiceUrls.GetByAssetIdProjectId(assetId, projectId));

            return response;
        }

        public async Task<PlannedAssetMethodDetail> GetPlannedAssetMethodDetailById(Guid plannedAssetMethodId)
        {
            var request = new ServiceBase<PlannedAssetMethodDetail>(new ServiceResultDeserializer<PlannedAssetMethodDetail>());

            var response = await request.Get(ServiceUrls.PlannedAssetMethodDetailByPlannedAssetMethodId(plannedAssetMethodId));

            return response;
        }

        public async Task<PlannedAssetMethodDetail> SelectAllPlannedAssetMethodByIdFromDb(Guid plannedAssetMethodId)
        {
            // Both cell queries read the same store and differ only by the enum name passed as the
            // type, "Cell" versus "PreviousMeasurement", which keeps current and earlier readings
            // apart.
            var cellsTask = CellSqlService.SelectCellsByTypeFromDb(plannedAssetMethodId, CellTypeEnum.Cell.ToString());
            var previousMeasurementsTask = CellSqlService.SelectCellsByTypeFromDb(plannedAssetMethodId, CellTypeEnum.PreviousMeasurement.ToString());
            var rowHeadersTask = RowHeaderSqlService.SelectRowHeadersFromDb(plannedAssetMethodId);
            var colHeadersTask = ColHeaderSqlService.SelectColHeadersFromDb(plannedAssetMethodId);
            var sketchesTask = SketchSqlService.SelectSketchesFromDb(plannedAssetMethodId);
            var nominalTask = NominalSqlService.SelectNominalFromDb(plannedAssetMethodId);
            var plannedTMLTask = InspectionPlanSqlService.GetPlannedTMLbyPlannedAssetMethodId(plannedAssetMethodId);
            // All seven queries are started before this await so they can overlap. If any of them
            // fails, WhenAll throws and no detail is built. Reading .Result below cannot block,
            // because every task has finished by this point.
            await Task.WhenAll(colHeadersTask, cellsTask, previousMeasurementsTask, rowHeadersTask, sketchesTask, nominalTask, plannedTMLTask);

            return new PlannedAssetMethodDetail
            {
                Cells = cellsTask.Result,
                PreviousMeasurements = previousMeasurementsTask.Result,
                Sketchs = sketchesTask.Result,
                Nominals = nominalTask.Result,
                ColHeaders = colHeadersTask.Result,
                RowHeaders = rowHeadersTask.Result,
                PlannedTml = plannedTMLTask.Result
            };
        }
        /// <summary>
        /// Calls the server rather than the local database, asking for the offline method list for
        /// one project and equipment pair.
        /// </summary>
        public async Task<List<PlannedAssetMethodOfflineModel>> GetOfflinePlannedAssetMethodById(Guid project, Guid equipment)
        {
            var request = new ServiceBase<List<PlannedAssetMethodOfflineModel>>(new ServiceResultDeserializer<List<PlannedAssetMethodOfflineModel>>());

            var response = await request.Get(ServiceUrls.GetOfflineAssetsMethodByProjectAndAssetId(project, equipment));

            return response;
        }
    }
}
