/*
 * Saves flash items under a project id and reads them back filtered by project, equipment, a flash
 * type id string and search text.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IFlashItemSqlService
    {
        Task SaveFlashItem(FlashItem flashItem, Guid projectId);
        Task<List<FlashItem>> GetFlashItems(Guid projectId, Guid equipment, string flashTypeIds, string searchText);
    }
}
