/*
 * Holds singularity photos in a local queue, using a connection opened in the background by the
 * constructor. Each method awaits _connecting, so a failed open rethrows from every call; only
 * SaveLocally catches it. DeleteById takes an int key, unlike the Guid keys of the other queue
 * services.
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
    public class SingularityPhotoSqlService : BaseDataClass<AddSingularityPhoto>, ISingularityPhotoSqlService
    {
        /// <summary>
        /// Assigned only by the constructor's task, so it is valid only after _connecting
        /// completes.
        /// </summary>
        private SQLiteAsyncConnection _database;
        private readonly Task _connecting;

        public SingularityPhotoSqlService()
        {
            // The connection is set in a background task; each method awaits that task before
            // using _database.
            _connecting = Task.Run(async () => _database = await GetConnection());
        }

        public async Task<AddSingularityPhoto> SaveLocally(AddSingularityPhoto s)
        {
            try
            {
                await _connecting;
                // Returns the given photo when a row was written, and null when the count is 0 or
                // the write throws.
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
            // Returns true when at least one photo is queued; errors reach the caller.
            return await _database.Table<AddSingularityPhoto>().CountAsync() > 0;
        }

        public async Task<List<AddSingularityPhoto>> GetAllInQueue()
        {
            await _connecting;
            // An empty queue gives null, never an empty list.
            if (await _database.Table<AddSingularityPhoto>().CountAsync() <= 0)
            {
                return null;
            }
            return new List<AddSingularityPhoto>(await _database.Table<AddSingularityPhoto>().ToListAsync());
        }

        public async Task<int> DeleteById(int id)
        {
            await _connecting;
            // Deletes by integer primary key and returns the count removed, 0 when the id is
            // absent.
            return await _database.DeleteAsync<AddSingularityPhoto>(id);
        }

    }
}
