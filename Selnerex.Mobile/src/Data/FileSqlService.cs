/*
 * Reads, writes and deletes File rows in the local SQLite database, with each method awaiting
 * GetConnection first. Key lookups and saves catch exceptions and report failure as null or 0,
 * whereas the count-checked list queries return null on an empty table rather than an empty
 * collection. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using SQLite;
using Xamarin.Forms;
using File = Selnerex.Mobile.Core.Models.File;


namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Local store for queued File rows; each call resolves its connection through the base class.
    /// </summary>
    public class FileSqlService : BaseDataClass<File>,IFileSqlService
    {
        public async Task<bool> HasFileQueue()
        {
            var _database = await GetConnection();
            // Counts rows on each call, so the answer reflects any save or delete made since the
            // last check.
            if (await _database.Table<File>().CountAsync().ConfigureAwait(false) < 1) return false;
            return true;
        }

        /// <summary>
        /// A failed insert is reported as 0.
        /// </summary>
        public async Task<int> SaveFile(File file)
        {
            try
            {
                var _database = await GetConnection();
                // INSERT OR REPLACE overwrites a row with the same primary key, so re-saving a
                // queued file updates it rather than failing.
                var sucess = await _database.InsertOrReplaceAsync(file).ConfigureAwait(false);
                return sucess;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public async Task<File> GetFileByFileSqlId(Guid sqlId)
        {
            try
            {
                var _database = await GetConnection();
                // GetAsync throws when no row has this key, so the catch below turns a missing
                // file into null.
                var fileSqlId = await _database.GetAsync<File>(sqlId);
                return fileSqlId;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<ObservableCollection<File>> GetAllFileQueue()
        {
            var _database = await GetConnection();
            // An empty table yields null, not an empty collection, so callers must null-check
            // before iterating.
            if (await _database.Table<File>().CountAsync().ConfigureAwait(false) < 1) return null;
            ObservableCollection<File> fileList = new ObservableCollection<File>(await _database.Table<File>().ToListAsync().ConfigureAwait(false));
            return fileList;
        }

        public async Task<int> DeleteFile(Guid id)
        {
            var _database = await GetConnection();
            // Returns the number of rows deleted, 0 for an unknown id; there is no try/catch here,
            // so database errors reach the caller.
            var result = await _database.DeleteAsync<File>(id);
            return result;
        }
        public async Task<int> DeleteAll()
        {
            var _database = await GetConnection();
            var success = await _database.DeleteAllAsync<File>();
            return success;
        }

        public async Task<List<File>> SaveCollectionLocally(List<File> files)
        {
            try
            {
                var _database = await GetConnection();
                var success = await _database.InsertOrReplaceAllAsync(files).ConfigureAwait(false);

                // A reported count of zero gives null; otherwise the same list instance that was
                // passed in is returned.
                return success > 0 ? files : null;

            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<File>> GetFileByEntityId(Guid entityId)
        {
            var _database = await GetConnection();
            // An empty table gives null, but a populated table with no row matching entityId gives
            // an empty list.
            if (await _database.Table<File>().CountAsync().ConfigureAwait(false) < 1) return null;
            var list =new List<File>(await _database.Table<File>().Where(f=>f.EntityId==entityId).ToListAsync().ConfigureAwait(false));
            return list;
        }

        public async Task<List<File>> GetFilesByEntityIdEntity(Guid entityId,string entity)
        {
            var _database = await GetConnection();
            if (await _database.Table<File>().CountAsync().ConfigureAwait(false) < 1) return null;
            // Both EntityId and the Entity string must match; the same null-versus-empty-list rule
            // as GetFileByEntityId applies.
            var list = new List<File>(await _database.Table<File>().Where(f => f.EntityId == entityId && f.Entity.Equals(entity)).ToListAsync().ConfigureAwait(false));
            return list;
        }
    }
}
