/*
 * Loads the whole list of activity types with one stateless Get, decoded by a
 * ServiceResultDeserializer and taking no filter or paging arguments.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
	public class ActivityTypeService : IActivityTypeService
	{
		public async Task<List<ActivityType>> GetActivityTypes()
		{
			var request = new ServiceBase<List<ActivityType>>(new ServiceResultDeserializer<List<ActivityType>>());
			var response = await request.Get(ServiceUrls.GetActivityTypes());
			return response;
		}
	}
}
