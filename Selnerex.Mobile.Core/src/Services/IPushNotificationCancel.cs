/*
 * Cancels one push notification by its int id, or cancels all of them.
 */
namespace Selnerex.Mobile.Core.Services
{
    public interface IPushNotificationCancel
    {
        void CancelNotification(int pushNotificationId);
        void CancelAllNotification();
    }
}
