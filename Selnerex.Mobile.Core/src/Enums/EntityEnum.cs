/*
 * Internal entity kinds, numbered from 0 in declaration order from Notify to Asset.
 */
namespace Selnerex.Mobile.Core.Enums
{
    internal enum EntityEnum
    {
        Notify,
        Flash,
        Draft,
        ProductionControl,
        Commitment,
        Discontinuity,
        Asset
    }
}
