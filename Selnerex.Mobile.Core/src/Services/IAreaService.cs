/*
 * Pages through the areas of a company or of a branch, given a page number, page size and search
 * text.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IAreaService
    {
        Task<DtoPaginated<Area>> GetAreasByCompanyId(System.Guid companyId, int pageNumber, int pageSize, string searchText);
        Task<DtoPaginated<Area>> GetAreasByBranchId(System.Guid branchId, int pageNumber, int pageSize, string searchText);
    }
}
