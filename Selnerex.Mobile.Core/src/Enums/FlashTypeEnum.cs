/*
 * Flash kinds numbered 1 to 9; Resend.SaveFlash matches FlashTypeId against these values.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum FlashTypeEnum
    {
        Rer = 1,
        Sla,
        Tr,
        Pre,
        Fre,
        Fc,
        Cl,
        RerA,
        Gi
    }
}
