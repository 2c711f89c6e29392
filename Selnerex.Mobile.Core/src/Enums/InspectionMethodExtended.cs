/*
 * Plain data holder pairing an integer Id with a Name.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public class InspectionMethodExtended
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
