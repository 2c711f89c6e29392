/*
 * Local store for areas: insert a list, delete them, and read them all back.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IAreaSqlService
    {
        Task InsertAreasInDb(List<Area> areas);
        Task<bool> DeleteAreasFromDb();
        Task<List<Area>> GetAllAreas();
    }
}
