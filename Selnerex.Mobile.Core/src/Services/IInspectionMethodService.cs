/*
 * Single awaitable call that returns the whole list of inspection methods and takes no filter
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IInspectionMethodService
    {
        Task<List<InspectionMethod>> GetInspectionMethods();
    }
}
