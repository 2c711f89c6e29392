/*
 * Union store that saves a list, reads all unions and deletes all unions. The save and delete
 * calls return an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IUnionsSqlService
    {
        Task<int> SaveUnions(List<UnionModel> list);
        Task<List<UnionModel>> GetAllUnions();
        Task<int> DeleteAllUnions();
    }
}
