/*
 * Searchable, paginated lookup of part types by page number, page size and search text.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
        public interface IPartService
        {

                Task<DtoPaginated<PartTypeModel>> GetPartTypes(int page, int size, string searchText);
        }
}
