/*
 * Store of PartTypeModel records with a bulk insert, a single save returning an int, lookup by int
 * id, a full listing, and a delete-all returning an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IPartTypeSqlService
    {
        Task InsertPartTypesInDbAsync(List<PartTypeModel> list);
        Task<int> SavePartType(PartTypeModel partType);
        Task<PartTypeModel> GetById(int id);
        Task<List<PartTypeModel>> GetAll();
        Task<int> DeleteAllPartTypes();
    }
}
