/*
 * Progress kinds Percentaje, Hito and Check, valued 1 to 3.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum ProgressTypeEnum
    {
        Percentaje = 1,
        Hito = 2,
        Check = 3
    }
}
