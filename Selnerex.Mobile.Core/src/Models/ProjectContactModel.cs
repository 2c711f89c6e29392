/*
 * Describes one contact of a project: contact details, per-channel notification flags, an optional
 * employee link and the flash types attached to the contact.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ProjectContactModel
    {
        public Guid ProjectContactId { get; set; }
        public Guid ProjectId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Cellphone { get; set; }
        public bool ReceiveVoiceNotification { get; set; }
        public bool ReceiveWhatsappNotification { get; set; }
        public bool ReceiveEmailNotification { get; set; }
        public bool ReceiveSmsNotification { get; set; }
        public bool ReceiveConsolidateRer { get; set; }
        public bool ReceiveConsolidateSla { get; set; }
        /// <summary>
        /// EmployeeId is nullable, so a contact can exist without an employee id.
        /// </summary>
        public Guid? EmployeeId { get; set; }
        public Employee Employee { get; set; }
        public List<FlashType> FlashTypes { get; set; }
    }
}
