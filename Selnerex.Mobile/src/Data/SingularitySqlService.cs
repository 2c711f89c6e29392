using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services.IServicesSql;

namespace Selnerex.Mobile.Data
{
    /// <summary>
    /// Findings recorded offline, queued until the resend posts them.
    /// </summary>
    public class SingularitySqlService : BaseDataClass<SingularityModel>, ISingularitySqlService
    {
        /// <summary>
        /// A finding without a local key gets one; returns the saved finding, or null when nothing was written.
        /// </summary>
        public async Task<SingularityModel> SaveLocally(SingularityModel s)
        {
            try
            {
                if (s.SingularitySqlId == Guid.Empty)
                    s.SingularitySqlId = Guid.NewGuid();
                return await (await GetConnection()).InsertOrReplaceAsync(s) != 0 ? s : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> HasInQueue()
        {
            return await (await GetConnection()).Table<SingularityModel>().CountAsync() > 0;
        }

        public async Task<List<SingularityModel>> GetAllInQueue()
        {
            return await (await GetConnection()).Table<SingularityModel>().ToListAsync();
        }

        public async Task<int> DeleteById(Guid id)
        {
            return await (await GetConnection()).DeleteAsync<SingularityModel>(id);
        }

        public async Task<List<SingularityModel>> GetByAssetId(Guid assetId)
        {
            return await (await GetConnection()).Table<SingularityModel>().Where(s => s.AssetId == assetId).ToListAsync();
        }

        /// <summary>
        /// The latest-saved match is not tracked: the first one found is returned, or null.
        /// </summary>
        public async Task<SingularityModel> GetByAssetProjectInspectionMethod(Guid assetId, Guid projectId, int inspectionMethodId)
        {
            return await (await GetConnection()).Table<SingularityModel>()
                .FirstOrDefaultAsync(s => s.AssetId == assetId && s.ProjectId == projectId && s.InspectionMethodId == inspectionMethodId);
        }
    }
}
