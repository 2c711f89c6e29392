/*
 * Holds image marks in a local queue, using a connection opened in the background by the
 * constructor. SaveLocally adds or replaces a mark, HasInQueue and GetAllInQueue read the queue,
 * and DeleteById removes one mark by its Guid. Each method awaits _connecting before touching
 * _database.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.Services.IServicesSql;
using SQLite;

namespace Selnerex.Mobile.Data
{
    public class SingularityImageMarksService : BaseDataClass<AddImageMarks>, ISingularityImageMarksService
    {
        /// <summary>
        /// Written only by the constructor's task; read only after _connecting completes.
        /// </summary>
        private SQLiteAsyncConnection _database;
        private readonly Task _connecting;

        public SingularityImageMarksService()
        {
            // The connection is set asynchronously; each method awaits _connecting before using
            // _database.
            _connecting = Task.Run(async () => _database = await GetConnection());
        }

        public async Task<AddImageMarks> SaveLocally(AddImageMarks s)
        {
            try
            {
                await _connecting;
                // Returns the same object when a row was written, and null when nothing was
                // written or an error occurred.
                return await _database.InsertOrReplaceAsync(s) != 0 ? s : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasInQueue()
        {
            await _connecting;
            // With no catch, a failed connection task or a query error reaches the caller.
            return await _database.Table<AddImageMarks>().CountAsync() > 0;
        }

        public async Task<List<AddImageMarks>> GetAllInQueue()
        {
            await _connecting;
            // An empty queue returns null rather than an empty list.
            if (await _database.Table<AddImageMarks>().CountAsync() <= 0)
            {
                return null;
            }
            return new List<AddImageMarks>(await _database.Table<AddImageMarks>().ToListAsync());
        }

        public async Task<int> DeleteById(Guid id)
        {
            await _connecting;
            // Returns the number of rows removed, 0 when no mark has that id.
            return await _database.DeleteAsync<AddImageMarks>(id);
        }

    }
}
