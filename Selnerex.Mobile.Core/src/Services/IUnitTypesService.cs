/*
 * One awaitable call that returns the whole list of unit types and takes no arguments.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services
{
    public interface IUnitTypesService
    {
        Task<List<UnitModel>> GetUnitTypes();
    }
}
