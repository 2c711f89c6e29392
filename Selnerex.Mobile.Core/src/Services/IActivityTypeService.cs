/*
 * Fetches the list of activity types asynchronously and takes no filter arguments.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IActivityTypeService
    {
        Task<List<ActivityType>> GetActivityTypes();
    }
}
