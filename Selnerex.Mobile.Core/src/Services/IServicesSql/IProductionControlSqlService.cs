/*
 * Declares a local queue of production-control drafts: save one, check whether any are queued,
 * read them all, and remove one by its Guid.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IProductionControlSqlService
    {
        Task<ProductionControlModel> SaveLocally(ProductionControlModel draft);

        Task<bool> HasQueue();
        Task<List<ProductionControlModel>> GetAllInQueue();
        Task<int> DeleteById(Guid id);
    }
}
