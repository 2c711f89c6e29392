/*
 * Holds inspection plan writes that can each be saved, listed and deleted: TML point sets, patch
 * updates, planned TMLs and observations. Setting a TML point returns its model, and a patch
 * returns the updated Cell.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IInspectionPlanSqlService
    {
        Task<List<SetTMLPointModel>> SelectAllTmlPointsFromDb();
        Task<List<Cell>> SelectAllTmlUpdatesFromDb();
        /// <summary>
        /// TML points, TML updates and observations are deleted by an int id, while planned TMLs
        /// are deleted by a Guid.
        /// </summary>
        Task<bool> DeleteTmlPointsFromDb(int tmlpointId);
        Task<SetTMLPointModel> SetTmlPointByIdLocally(SetTMLPointModel model, System.Guid tmlId);
        Task<bool> SavePatchUpdate(TmlUpdate tmlUpdate);
        Task<List<TmlUpdate>> GetAllTmlUpdates();
        Task<bool> DeleteTmlUpdate(int id);
        Task<Cell> UpdateTmlPointInCellLocally(List<PatchModel> patchModel, System.Guid tmlId);
        Task<bool> SavePlannedTMLLocally(PlannedTml plannedTml);
        Task<PlannedTml> GetPlannedTMLbyPlannedAssetMethodId(System.Guid plannedAssetMethodId);
        Task<List<PlannedTml>> SelectPlannedTMLFromDb();
        Task<bool> DeletePlannedTMLFromDb(System.Guid plannedTmlId);
        Task<bool> AddObservationLocally(ObservationModel observationModel, System.Guid plannedAssetMethodId);
        Task<List<ObservationModel>> GetObservationsFromDb();
        Task<bool> DeleteObservationFromDb(int id);
    }
}
