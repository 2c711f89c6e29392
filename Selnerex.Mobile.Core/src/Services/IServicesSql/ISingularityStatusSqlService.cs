/*
 * Declares a local queue of singularity status changes: save one, check for pending entries, read
 * them all, and delete one by int id.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISingularityStatusSqlService
    {
        Task<SetSingularityStatusModel> SaveLocally(SetSingularityStatusModel s);
        Task<bool> HasInQueue();
        Task<List<SetSingularityStatusModel>> GetAllInQueue();
        Task<int> DeleteById(int id);
    }
}
