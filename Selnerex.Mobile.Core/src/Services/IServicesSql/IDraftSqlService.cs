/*
 * Draft queue: saving hands back a Draft, a check reports whether any drafts are queued, all
 * queued drafts can be read, and one can be deleted by Guid.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IDraftSqlService
    {
        Task<Draft> SaveDraftLocally(Draft draft);
        Task<bool> HasDraftQueue();
        Task<List<Draft>> GetAllDraftsInQueue();
        Task<int> DeleteById(Guid id);
    }
}
