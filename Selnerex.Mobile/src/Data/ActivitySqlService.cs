/*
 * Stores and reads Activity rows in the local SQLite database, using the connection that
 * BaseDataClass prepares. Activity.ActivityType is written as JSON into ActivityTypeString on
 * save, and the two list queries parse it back. GetById returns the stored row without parsing
 * ActivityType. Every method catches all exceptions and returns 0 or null, so callers cannot tell
 * a failure from an empty result. GetActivityByParentId also fills each child's ServiceProvider
 * through the shared Context's CompanySqlService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Services.IServicesSql;
using Context = Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Data
{
    public class ActivitySqlService : BaseDataClass<Activity>, IActivitySqlService
    {
        public async Task<int> SaveActivity(Activity activity)
        {
            try
            {
                var database = await GetConnection();
                // The object graph in ActivityType is flattened to a JSON string so it can sit in
                // a single column; readers must deserialize it again.
                activity.ActivityTypeString = JsonConvert.SerializeObject(activity.ActivityType);
                // Inserts a new row or replaces the row with the same primary key, and returns the
                // number of rows affected.
                return await database.InsertOrReplaceAsync(activity).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed connection or write gives 0, the same value as a write that changed
                // nothing.
                return 0;
            }
        }
        public async Task<int> SaveActivities(List<Activity> activities)
        {
            try
            {
                var database = await GetConnection();
                // The caller's objects are modified in place before the batch write, so they keep
                // the JSON string afterwards.
                activities.ForEach((activity => { activity.ActivityTypeString = JsonConvert.SerializeObject(activity.ActivityType); }));
                return await database.InsertOrReplaceAllAsync(activities, false).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public async Task<Activity> GetById(Guid id)
        {
            try
            {
                var database = await GetConnection();
                // sqlite-net's GetAsync throws when no row has this key, so a missing id ends in
                // the catch and yields null.
                return await database.GetAsync<Activity>(id);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<Activity>> GetActivityFirstLevel(Guid projectId)
        {
            try
            {
                var _database = await GetConnection();
                // An empty table returns null, while a filled table with no matching rows returns
                // an empty list; callers have to handle both results.
                var number = await _database.Table<Activity>().CountAsync();
                if (number <= 0)
                {
                    return null;
                }
                List<Activity> activities = new List<Activity>();

                // Level 1 rows are the top of the activity tree for the given project.
                var list = await _database.Table<Activity>().Where(p => p.Level == 1 && p.ProjectId == projectId).ToListAsync();
                // Distinct removes entries only as far as Activity's own equality treats them as
                // equal.
                List<Activity> distinctList = new List<Activity>(list).Distinct().ToList();
                foreach (var item in distinctList)
                {
                    // If any row has a null or malformed ActivityTypeString, Json.NET throws and
                    // the catch turns the whole result into null.
                    item.ActivityType = JsonConvert.DeserializeObject<ActivityType>(item.ActivityTypeString);
                    activities.Add(item);
                }
                return activities;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<List<Activity>> GetActivityByParentId(Guid projectId, Guid activityId)
        {
            try
            {
                var _database = await GetConnection();
                var number = await _database.Table<Activity>().CountAsync();
                if (number <= 0)
                {
                    return null;
                }
                List<Activity> activities = new List<Activity>();
                // Selects the direct children of activityId, scoped to the same project.
                var list = await _database.Table<Activity>().Where(p => p.ParentId == activityId && p.ProjectId == projectId).ToListAsync();
                List<Activity> distinctList = new List<Activity>(list).Distinct().ToList();
                foreach (var item in distinctList)
                {
                    item.ActivityType = JsonConvert.DeserializeObject<ActivityType>(item.ActivityTypeString);
                    // ServiceProviderId is nullable; rows without a provider keep ServiceProvider
                    // unset.
                    if (item.ServiceProviderId != null)
                    {
                        // Each company is looked up one after another inside the loop, one query
                        // per child. A company missing from the cache comes back as null.
                        CompanyModel company = await Context.CompanySqlService.GetById((Guid)item.ServiceProviderId);
                        item.ServiceProvider = company;
                    }
                    activities.Add(item);
                }
                return activities;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
