/*
 * Fetches activity data from the server and sends activity patches. Each method builds a new
 * ServiceBase typed to its result, paired with a ServiceResultDeserializer for that same type,
 * awaits one Get or Patch against a URL that ServiceUrls builds from the given id, and returns
 * what that call yields. The class has no fields, so no state is shared and the methods can be
 * called in any order.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
	public class ActivityService : IActivityService
	{
		public async Task<List<Activity>> GetActivitiesByProjectId(Guid projectId)
		{
			var request = new ServiceBase<List<Activity>>(new ServiceResultDeserializer<List<Activity>>());
			var response = await request.Get(ServiceUrls.GetActivitiesByProjectId(projectId));
			return response;
		}

		/// <summary>
		/// Returns a DtoPaginated wrapper rather than a plain list, although the call passes no
		/// page number or page size.
		/// </summary>
		public async Task<DtoPaginated<Activity>> GetPlannedActivitiesByProjectId(Guid projectId)
		{
			var request = new ServiceBase<DtoPaginated<Activity>>(new ServiceResultDeserializer<DtoPaginated<Activity>>());
			var response = await request.Get(ServiceUrls.GetPlannedActivitiesByProjectId(projectId));
			return response;
		}

		public async Task<List<Activity>> GetChildrenByActivityId(Guid activityId)
		{
			var request = new ServiceBase<List<Activity>>(new ServiceResultDeserializer<List<Activity>>());
			var response = await request.Get(ServiceUrls.GetChildrenByActivityId(activityId));
			return response;
		}

		/// <summary>
		/// The patch list is handed to Patch as given, and the Activity returned is whatever the
		/// deserializer reads from the reply.
		/// </summary>
		public async Task<Activity> Patch(Guid id, List<PatchModel> patchs)
		{
			var request = new ServiceBase<Activity>(new ServiceResultDeserializer<Activity>());
			var response = await request.Patch(ServiceUrls.PatchActivity(id), patchs);
			return response;
		}

		public async Task<MiniDashboardModel> GetMiniDashboardByProjectId(Guid projectId)
		{
			var request = new ServiceBase<MiniDashboardModel>(new ServiceResultDeserializer<MiniDashboardModel>());
			var response = await request.Get(ServiceUrls.GetMiniDashboardByProjectId(projectId));
			return response;
		}
	}
}
