/*
 * Plain data holder that pairs a flash identifier and number with a date and with equipment,
 * component and part text.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ControlRerRepositoryModel
    {
        public Guid FlashId { get; set; }
        public string NumberFlash { get; set; }
        public DateTime Date { get; set; }
        public string Equipment { get; set; }
        public string Component { get; set; }
        public string Part { get; set; }

    }
}
