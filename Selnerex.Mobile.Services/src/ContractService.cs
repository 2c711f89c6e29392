/*
 * Retrieves the contracts assigned to a project with one stateless Get decoded by
 * NormalDeserializer. Despite the method name, only the project id is passed to the URL.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class ContractService : IContractService
    {
        public async Task<List<Contract>> GetAssignedContractsByProjectAndCompanyId(Guid projectId)
        {
            var request = new ServiceBase<List<Contract>>(new NormalDeserializer<List<Contract>>());
            var response = await request.Get(ServiceUrls.GetAssignedContractsByProjectId(projectId));
            return response;
        }
    }
}
