/*
 * Activity store that saves one activity or a list, each returning an int. It reads a project's
 * activities either at the first level or under a parent activity id.
 */
using Selnerex.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services.IServicesSql
{
    public interface IActivitySqlService
    {
        Task<int> SaveActivity(Activity activity);
        Task<int> SaveActivities(List<Activity> activities);
        Task<List<Activity>> GetActivityFirstLevel(System.Guid projectId);
        Task<List<Activity>> GetActivityByParentId(System.Guid projectId, System.Guid activityId);
    }
}
