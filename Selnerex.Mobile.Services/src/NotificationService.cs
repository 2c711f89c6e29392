/*
 * Sends a notification and reads the notifications tied to an activity, each through one request
 * with a ServiceResultDeserializer; the two calls share no state.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Threading.Tasks;

namespace Selnerex.Mobile.Services
{
    public class NotificationService : INotificationService
    {
        public async Task<NotificationSent> Notify(Notification notification)
        {
            var request = new ServiceBase<NotificationSent>(new ServiceResultDeserializer<NotificationSent>());

            return await request.Post(ServiceUrls.Notify(), notification);
        }

        public async Task<DtoPaginated<Notification>> GetNotifications(Guid activityId)
        {
            var request = new ServiceBase<DtoPaginated<Notification>>(new ServiceResultDeserializer<DtoPaginated<Notification>>());
            // No page or size is sent; only the activity id goes into the URL, even though the
            // result is a paginated wrapper.
            return await request.Get(ServiceUrls.NotificationsByActivityId(activityId));
        }
    }
}
