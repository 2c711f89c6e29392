/*
 * TML point states, running from Planned at 1 through to NoAccess at 3.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum TmlPointStatus
    {
        Planned = 1,
        Measured,
		NoAccess
    }
}
