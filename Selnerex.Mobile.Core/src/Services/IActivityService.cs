/*
 * Remote activity operations: activities of a project, a paginated list of planned ones, the
 * children of an activity, a patch applied from a list of PatchModel changes, and a project mini
 * dashboard.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface IActivityService
    {
        Task<List<Activity>> GetActivitiesByProjectId(System.Guid projectId);
        Task<DtoPaginated<Activity>> GetPlannedActivitiesByProjectId(System.Guid projectId);
        Task<List<Activity>> GetChildrenByActivityId(System.Guid activityActivityId);
        Task<Activity> Patch(System.Guid id, List<PatchModel> patchs);
        Task<MiniDashboardModel> GetMiniDashboardByProjectId(System.Guid projectId);
    }
}
