using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Status changes of findings made offline, queued until the resend posts them.
    /// </summary>
    public class SingularityStatusSqlService : BaseDataClass<SetSingularityStatusModel>, ISingularityStatusSqlService
    {
        /// <summary>
        /// Returns the saved change (its Id set by the database), or null when nothing was written.
        /// </summary>
        public async Task<SetSingularityStatusModel> SaveLocally(SetSingularityStatusModel s)
        {
            try
            {
                return await (await GetConnection()).InsertAsync(s) != 0 ? s : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasInQueue()
        {
            return await (await GetConnection()).Table<SetSingularityStatusModel>().CountAsync() > 0;
        }

        public async Task<List<SetSingularityStatusModel>> GetAllInQueue()
        {
            return await (await GetConnection()).Table<SetSingularityStatusModel>().ToListAsync();
        }

        public async Task<int> DeleteById(int id)
        {
            return await (await GetConnection()).DeleteAsync<SetSingularityStatusModel>(id);
        }
    }
}
