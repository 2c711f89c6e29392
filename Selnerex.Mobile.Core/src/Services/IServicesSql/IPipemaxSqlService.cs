/*
 * Declares inserting, deleting and reading back all MaterialModel records, with the delete
 * reporting its outcome as a bool.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IPipemaxSqlService
    {
        Task InsertInDb(List<MaterialModel> areas);

        Task<bool> DeleteFromDb();

        Task<List<MaterialModel>> GetAll();

    }
}
