/*
 * Equipment store with a bulk insert, a delete-all that reports a bool, and a full listing.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IEquipmentSqlService
    {
        Task InsertInDb(List<Equipment> areas);
        Task<bool> DeleteFromDb();
        Task<List<Equipment>> GetAll();
    }
}
