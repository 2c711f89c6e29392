/*
 * Notification kinds with explicit ids 1, 2 and 5; 3 and 4 have no member.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum NotificationTypeEnum
    {
        Notify = 1,
        Commitment = 2,
        SlaReminder = 5
    }
}
