/*
 * One awaitable call that returns the whole list of priorities and takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPriorityService
    {
        Task<List<Priority>> GetPriorities();
    }
}
