/*
 * Fetches the assigned contracts for a single project, given only the project id.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IContractService
    {
        Task<List<Contract>> GetAssignedContractsByProjectAndCompanyId(System.Guid project);
    }
}
