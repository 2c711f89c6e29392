/*
 * Carries the employee, project and record identifiers as three plain Guids.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class FlashSignalR
    {
        public Guid EmployeeId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid Id { get; set; }
    }
}
