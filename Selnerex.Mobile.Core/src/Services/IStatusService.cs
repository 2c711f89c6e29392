/*
 * One awaitable call that returns the whole list of statuses and takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IStatusService
    {
        Task<List<Status>> GetStatuses();
    }
}
