/*
 * Each method builds a fresh ServiceBase with a deserializer picked for its endpoint's response
 * shape, then awaits one GET. The shared client adds the bearer token and renews it first if it
 * has expired. A call that cannot reach the server returns null.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    /// <summary>
    /// The projects of the company directory: the user's projects in one page holding them all,
    /// and the projects of a branch.
    /// </summary>
    public class ProjectService : IProjectService
    {
        public async Task<DtoPaginated<Project>> GetProjects(Guid userId)
        {
            // ServiceDeserializer accepts the paginated body either bare or inside a status/result
            // wrapper. A non-200 status, a non-Ok wrapper or an unparsable body gives null, while
            // a 401 throws UnauthorizedAccessException.
            var request = new ServiceBase<DtoPaginated<Project>>(new ServiceDeserializer<DtoPaginated<Project>>());
            return await request.Get(ServiceUrls.GetProject(userId, 1, 999999));
        }

        public async Task<List<Project>> GetProjectsbyBranchId(Guid branchId)
        {
            var request = new ServiceBase<List<Project>>(new NormalDeserializer<List<Project>>());
            return await request.Get(ServiceUrls.GetProjectsNotPaginatedByBranchId(branchId));
        }

        public async Task<List<Project>> GetAssignedProjectsbyBranchId(Guid branchId)
        {
            var request = new ServiceBase<List<Project>>(new NormalDeserializer<List<Project>>());
            // The same request as GetProjectsbyBranchId, aimed at the branch's assigned-projects
            // address.
            return await request.Get(ServiceUrls.GetAssignedProjectsByBranchId(branchId));
        }
    }
}
