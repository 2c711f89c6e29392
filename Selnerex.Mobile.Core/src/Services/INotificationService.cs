/*
 * Sends one Notification, returning a NotificationSent, and fetches a page of notifications for an
 * activity id.
 */
using Selnerex.Mobile.Core.Models;
using System.Threading.Tasks;
using System;

namespace Selnerex.Mobile.Core.Services
{
    public interface INotificationService
    {
        Task<NotificationSent> Notify(Notification notification);
        Task<DtoPaginated<Notification>> GetNotifications(Guid activityId);
    }
}
