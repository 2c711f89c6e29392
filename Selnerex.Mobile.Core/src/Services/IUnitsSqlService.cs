/*
 * Unit store that saves a list, reads all units and deletes all units. The save and delete calls
 * return an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IUnitsSqlService
    {
        Task<int> SaveUnits(List<UnitModel> list);
        Task<List<UnitModel>> GetAllUnits();
        Task<int> DeleteAllUnits();
    }
}
