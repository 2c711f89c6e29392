/*
 * Keeps inspection work on the device in local SQLite tables: TML point settings, Cell values,
 * queued TmlUpdate patches, planned TMLs and observations. Every method asks the platform ISQLite
 * service for a connection typed to the entity it touches, runs a single read, insert, update or
 * delete, and returns the outcome. Writes and deletes report true only when the row count is
 * nonzero, and most failures are caught and turned into false or null. The class keeps no fields,
 * so methods share nothing but the database and need no particular call order.
 */
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Cell = Selnerex.Mobile.Core.Models.Cell;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Obtains a connection per entity type from the platform ISQLite service on every call instead
    /// of using BaseDataClass.
    /// </summary>
    public class InspectionPlanSqlService : IInspectionPlanSqlService
    {
        /// <summary>
        /// Nothing to initialise; all connection handling happens inside each method.
        /// </summary>
        public InspectionPlanSqlService()
        {
        }

        /// <summary>
        /// Returns every stored point setting. There is no try/catch here, so a connection or query
        /// failure reaches the caller as an exception rather than as null.
        /// </summary>
        public async Task<List<SetTMLPointModel>> SelectAllTmlPointsFromDb()
        {
            var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<SetTMLPointModel>();
            return await _database.Table<SetTMLPointModel>().ToListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the whole Cell table; like the method above, errors are not caught.
        /// </summary>
        public async Task<List<Cell>> SelectAllTmlUpdatesFromDb()
        {
            var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<Cell>();
            return await _database.Table<Cell>().ToListAsync().ConfigureAwait(false);
        }

        public async Task<bool> DeleteTmlPointsFromDb(int tmlpointId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<SetTMLPointModel>();
                // DeleteAsync returns the rows removed; 0 means no row had this id.
                var rowsaffected = await _database.DeleteAsync<SetTMLPointModel>(tmlpointId).ConfigureAwait(false);
                return rowsaffected != 0;
            }
            catch (Exception)
            {
                // Connection and delete failures both become false, so the caller cannot tell them
                // apart from an id that matched no row.
                return false;
            }
        }

        /// <summary>
        /// On success the caller gets back the same instance it passed in, now carrying tmlId; null
        /// means the insert failed.
        /// </summary>
        public async Task<SetTMLPointModel> SetTmlPointByIdLocally(SetTMLPointModel model, Guid tmlId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<SetTMLPointModel>();
                // TmlId is set on the caller's object before the insert, so it stays changed even
                // if the insert then throws.
                model.TmlId = tmlId;
                // Each point set waits in its own row until ResendHelper sends and deletes it.
                await _database.InsertAsync(model).ConfigureAwait(false);
                return model;
            }
            catch (Exception e)
            {
                // The exception is printed and then swallowed; the caller only sees null.
                Console.WriteLine(e);
                return null;
            }
        }

        public async Task<bool> SavePatchUpdate(TmlUpdate tmlUpdate)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<TmlUpdate>();
                var result = await _database.InsertAsync(tmlUpdate).ConfigureAwait(false);
                // InsertAsync returns the number of rows added, so 1 means the patch is queued and
                // 0 means it is not.
                return result != 0;

            }
            catch (Exception e)
            {
                // Any exception becomes false without being printed, unlike the planned TML and
                // observation methods.
                return false;
            }
        }

        public async Task<List<TmlUpdate>> GetAllTmlUpdates()
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<TmlUpdate>();
                var list = await _database.Table<TmlUpdate>().ToListAsync().ConfigureAwait(false);
                // An empty table gives an empty list; null is kept for the error path below.
                return list;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<bool> DeleteTmlUpdate(int id)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<TmlUpdate>();
                // Removes one queued patch by its integer key, typically after it has been
                // handled.
                var result = await _database.DeleteAsync<TmlUpdate>(id).ConfigureAwait(false);
                return result != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A null patchModel throws inside the try and also yields null. For example, a list
        /// holding a "/Value" op and a "/PointStatus" op produces a Cell whose Value comes from the
        /// first, whose PointStatus is parsed from the second, and whose TmlPointId is tmlId.
        /// </summary>
        public async Task<Cell> UpdateTmlPointInCellLocally(List<PatchModel> patchModel, Guid tmlId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<Cell>();
                // Only the "/Value" and "/PointStatus" operations are used; both must be present
                // or nothing is written and null is returned.
                var tempPatch = patchModel.FirstOrDefault(p => p.path == "/Value");
                var tempStatus = patchModel.FirstOrDefault(p => p.path == "/PointStatus");
                // FirstOrDefault takes the first op for each path, so any later duplicate of the
                // same path is ignored.
                if (tempPatch == null || tempStatus == null) return null;

                // A fresh Cell carries only these three fields, so UpdateAsync matches on whatever
                // default primary key it has.
                var cell = new Cell();
                cell.Value = tempPatch.value;
                // Case-insensitive parse, so "completed" and "Completed" both map; an unknown name
                // throws and yields null.
                cell.PointStatus = (TmlPointStatus)Enum.Parse(typeof(TmlPointStatus), tempStatus.value, true);
                cell.TmlPointId = tmlId;
                // The row count from UpdateAsync is not checked, so a non-null result only means
                // no exception occurred.
                await _database.UpdateAsync(cell).ConfigureAwait(false);
                return cell;

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        public async Task<bool> SavePlannedTMLLocally(PlannedTml plannedTml)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<PlannedTml>();
                // InsertOrReplace keys on the primary key, so saving the same planned TML again
                // overwrites its row; the result is the number of rows written.
                var result = await _database.InsertOrReplaceAsync(plannedTml).ConfigureAwait(false);
                return result != 0;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public async Task<PlannedTml> GetPlannedTMLbyPlannedAssetMethodId(Guid plannedAssetMethodId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<PlannedTml>();
                // Returns the first match or null; more than one row per plannedAssetMethodId is
                // not prevented here.
                var result = await _database.Table<PlannedTml>().FirstOrDefaultAsync(p => p.PlannedAssetMethodId == plannedAssetMethodId).ConfigureAwait(false);
                return result;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// An empty table yields an empty list, while a failure yields null.
        /// </summary>
        public async Task<List<PlannedTml>> SelectPlannedTMLFromDb()
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<PlannedTml>();
                var list = await _database.Table<PlannedTml>().ToListAsync().ConfigureAwait(false);
                return list;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        public async Task<bool> DeletePlannedTMLFromDb(Guid plannedTmlId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<PlannedTml>();
                // Deletes by Guid primary key; 0 rows removed is reported as false.
                var result = await _database.DeleteAsync<PlannedTml>(plannedTmlId);
                return result != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> AddObservationLocally(ObservationModel observationModel, Guid plannedAssetMethodId)
        {
            try
            {
                var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<ObservationModel>();
                // The link to the planned asset method is written onto the caller's object before
                // saving.
                observationModel.PlannedAssetMethodId = plannedAssetMethodId;
                // If this insert throws, the method returns false, but the caller's object already
                // holds the new PlannedAssetMethodId.
                var result = await _database.InsertAsync(observationModel).ConfigureAwait(false);

                return result!=0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<List<ObservationModel>> GetObservationsFromDb()
        {
           try
           {
               var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<ObservationModel>();
               var observation = await _database.Table<ObservationModel>().ToListAsync().ConfigureAwait(false);
               // Returns every stored observation, with no filter on planned asset method.
               return observation;
           }
           catch (Exception e)
           {
               Console.WriteLine(e.Message);
               return null;
               
           }
        }

        public async Task<bool> DeleteObservationFromDb(int id)
        {
            try
            {
               
              
                    // Deletes by integer key; false covers both a missing row and a failure.
                    var _database = await DependencyService.Get<ISQLite>().GetConnectionAsync<ObservationModel>();
                    var count = await _database.DeleteAsync<ObservationModel>(id).ConfigureAwait(false);
                    return count!=0;

             
            }
            catch (Exception)
            {
                return false;
            }
        }
        
    }
}
