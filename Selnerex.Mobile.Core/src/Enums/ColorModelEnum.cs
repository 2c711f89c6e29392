/*
 * Color model kinds numbered from 1; END follows Welding with the value 4.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum ColorModelEnum
    {
        Changes = 1,
        Statuses,
        Welding,
        END
    }
}
