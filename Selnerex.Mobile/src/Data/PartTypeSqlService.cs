/*
 * Reads and writes part types through one connection that opens in the background when the service
 * is built. Every method awaits _connecting first, so a call made before the connection is ready
 * waits for it. If opening fails, the task stays faulted, and each later await rethrows the
 * exception into that method's catch. Failures come back as 0 or null, or are swallowed.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Data
{
    public class PartTypeSqlService : BaseDataClass<PartTypeModel>, IPartTypeSqlService
    {
        /// <summary>
        /// Set only inside the constructor's task; it must not be read before _connecting has
        /// completed.
        /// </summary>
        private SQLiteAsyncConnection _database;
        private readonly Task _connecting;

        public PartTypeSqlService()
        {
            // The connection is assigned in the background; each method awaits this task
            // before using _database.
            _connecting = Task.Run(async () => {
                _database = await GetConnection();
            });
        }
        public async Task InsertPartTypesInDbAsync(List<PartTypeModel> list)
        {
            try
            {
               await _connecting;
               // This is a plain insert run in one transaction, so a row whose key already exists
               // makes the whole batch fail and roll back, and the catch hides the failure.
               await _database.InsertAllAsync(list, true);
            }
            catch (Exception ex)
            {
            }
        }

        public async Task<int> SavePartType(PartTypeModel partType)
        {
            try
            {
                await _connecting;
                return await _database.InsertOrReplaceAsync(partType);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public async Task<PartTypeModel> GetById(int id)
        {
            try
            {
                await _connecting;
                // A missing id makes GetAsync throw, which the catch turns into null.
                return await _database.GetAsync<PartTypeModel>(id);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<List<PartTypeModel>> GetAll()
        {
            try
            {
                await _connecting;
                // An empty table gives an empty list; null means the read failed.
                return await _database.Table<PartTypeModel>().ToListAsync();
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<int> DeleteAllPartTypes()
        {
            try
            {
                await _connecting;
                // With no Where clause the query deletes every row, and it returns the count
                // removed; a failure also returns 0.
                return await _database.Table<PartTypeModel>().DeleteAsync();
            }
            catch (Exception e)
            {
                return 0;
            }
        }
    }
}
