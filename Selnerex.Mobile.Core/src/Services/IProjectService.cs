/*
 * Project queries: a paginated list for a user id, and two plain lists by branch id, one of all
 * projects and one of assigned projects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Core.Services
{
    public interface IProjectService
    {
        Task<DtoPaginated<Project>> GetProjects(Guid userId);
        Task<List<Project>> GetProjectsbyBranchId(Guid branchId);
        Task<List<Project>> GetAssignedProjectsbyBranchId(Guid branchId);
    }
}
