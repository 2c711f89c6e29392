/*
 * Length units with ids 5 and 15; their Description attributes hold the short labels.
 */
using System.ComponentModel;

namespace Selnerex.Mobile.Core.Enums
{
    public enum UnitTypeEnum
    {
        [Description("in")]
        inches = 5,
        [Description("mm")]
        mm = 15,
    }
}
