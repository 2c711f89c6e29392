/*
 * Stores projects locally and reads them all, one by id, or those of a branch. The write and
 * single-read methods catch errors and return 0 or null. The list and delete methods let errors
 * reach the caller.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Data
{
    public class ProjectSqlService : BaseDataClass<Project>, IProjectSqlService
    {
        public async Task InsertListInDb(List<Project> list)
        {
            try
            {
                // Upserts the whole list in one transaction, so a failure writes none of it, and
                // the catch hides it.
                await (await GetConnection()).InsertOrReplaceAllAsync(list, true).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
            }
        }

        public async Task<int> SaveProject(Project project)
        {
            try
            {
                return await (await GetConnection()).InsertOrReplaceAsync(project).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public async Task<Project> GetProjectBySqlId(Guid id)
        {
            try
            {
                // GetAsync throws for an absent id, which becomes null here.
                return await (await GetConnection()).GetAsync<Project>(id).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<ObservableCollection<Project>> GetAllProjectQueue()
        {
            SQLiteAsyncConnection _database = await GetConnection();
            // An empty table returns null instead of an empty collection; otherwise every project
            // row is returned.
            if (await _database.Table<Project>().CountAsync() < 1)
            {
                return null;
            }

            return new ObservableCollection<Project>(await _database.Table<Project>().ToListAsync().ConfigureAwait(false));
        }

        public async Task<List<Project>> GetProjectByBranchId(Guid branchId)
        {
            SQLiteAsyncConnection _database = await GetConnection();
            // An empty table gives null, but a table with no project in this branch gives an empty
            // list.
            if (await _database.Table<Project>().CountAsync() < 1)
            {
                return null;
            }

            return new List<Project>(await _database.Table<Project>().Where(p => p.BranchId == branchId).ToListAsync().ConfigureAwait(false));
        }

        public async Task<int> DeleteProject(Guid id)
        {
            // Returns the number of rows deleted, which is 0 when the id is not present.
            return await (await GetConnection()).DeleteAsync<Project>(id);
        }

        public async Task<int> DeleteAll()
        {
            // Returns how many project rows were removed.
            return await (await GetConnection()).DeleteAllAsync<Project>();
        }
    }
}
