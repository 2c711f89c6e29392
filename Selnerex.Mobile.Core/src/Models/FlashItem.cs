/*
 * Carries one flash as the flash lists show it: its identity and type, the colors and short name
 * for its badge, the equipment's name and tag, its state and report texts, and who sent it. It has
 * no behavior; EquipmentFlashesViewModel adds pages of these to its list.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A flash as the lists show it: its number, type badge, equipment and texts.
    /// </summary>
    public class FlashItem
    {
        public Guid FlashId { get; set; }
        public int FlashType { get; set; }
        public string FlashTypeColor { get; set; }
        public string Color { get; set; }
        public string ShortName { get; set; }
        public string Number { get; set; }
        public string Title { get; set; }
        public Guid EquipmentId { get; set; }
        public string Name { get; set; }
        public string Tag { get; set; }
        public DateTime CreatedAt { get; set; }
        public string FlashState { get; set; }
        public string Observations { get; set; }
        public string Evaluation { get; set; }
        public string Comments { get; set; }
        public string Conclusions { get; set; }
        public string Recommendations { get; set; }
        public FlashEmployee SentBy { get; set; }
    }
}
