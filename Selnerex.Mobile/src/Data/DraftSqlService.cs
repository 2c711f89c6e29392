/*
 * Holds drafts in a local queue table. Callers can save a draft, check whether any are queued,
 * read them all, or delete one by id. SaveDraftLocally reports failure as null. The queue reads
 * and the delete have no catch, so their errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;


namespace Selnerex.Mobile.Data
{
    public class DraftSqlService : BaseDataClass<Draft>, IDraftSqlService
    {
        public async Task<Draft> SaveDraftLocally(Draft draft)
        {
            try
            {
                var database = await GetConnection();
                // Returns the same draft object when at least one row was written. It returns null
                // when no row changed or when the write threw.
                return await database.InsertOrReplaceAsync(draft) == 0 ? null : draft;
            }
            catch (Exception)
            {
                return null;
            }
        }

        async Task<Draft> GetById(Guid id)
        {
            try
            {
                var database = await GetConnection();
                // A missing id makes GetAsync throw, which is returned as null.
                return await database.GetAsync<Draft>(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasDraftQueue()
        {
            var database = await GetConnection();
            // True as soon as one draft is stored.
            return await database.Table<Draft>().CountAsync() > 0;
        }

        public async Task<List<Draft>> GetAllDraftsInQueue()
        {
            var database = await GetConnection();

            var number = await database.Table<Draft>().CountAsync();
            // An empty queue gives null, not an empty list.
            return number <= 0 ? null : new List<Draft>(await database.Table<Draft>().ToListAsync());
        }

        public async Task<int> DeleteById(Guid id)
        {
            var db = await GetConnection();
            // Returns the number of rows removed, 0 when no draft had this id.
            return await db.DeleteAsync<Draft>(id);
        }
    }
}
