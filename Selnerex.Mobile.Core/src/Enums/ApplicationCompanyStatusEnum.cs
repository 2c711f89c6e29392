/*
 * Company application states, numbered 1 to 3: Active, Disabled and ByExpire.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum ApplicationCompanyStatusEnum
    {
        Active = 1,
        Disabled = 2,
        ByExpire = 3
    }
}
