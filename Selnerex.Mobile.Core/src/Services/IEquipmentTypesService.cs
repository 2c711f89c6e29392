/*
 * Pages through equipment types by page number, page size and search text.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IEquipmentTypesService
    {
        Task<DtoPaginated<EquipmentType>> GetEquipmentTypes(int pageNumber, int pageSize, string searchText);
    }
}
