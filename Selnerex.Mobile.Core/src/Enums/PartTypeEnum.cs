/*
 * Part kinds; only Singularity, with the value 1, is defined.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum PartTypeEnum
    {
        Singularity = 1,
    }
}
