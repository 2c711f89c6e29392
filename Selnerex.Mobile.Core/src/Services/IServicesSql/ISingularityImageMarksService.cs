/*
 * Declares a local queue of image-mark additions: save one, check for pending entries, read them
 * all, and delete one by Guid.
 */
using Selnerex.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface ISingularityImageMarksService
    {
        Task<AddImageMarks> SaveLocally(AddImageMarks s);
        Task<bool> HasInQueue();
        Task<List<AddImageMarks>> GetAllInQueue();
        Task<int> DeleteById(Guid id);
    }
}
