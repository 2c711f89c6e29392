/*
 * Groups RER entries under a named component and gives each entry its part, transmitter,
 * responsible, release and corrective-action details. Every date is nullable, so an entry can lack
 * any of them, and each entry carries its own controls and company.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class FlightInformationComponent
    {
        public Guid ComponentId { get; set; }
        public string ComponentName { get; set; }
        public List<RERFlightInformationModel> Rers { get; set; }
    }

    public class RERFlightInformationModel
    {
        public Guid FlashId { get; set; }
        public string FlashNumber { get; set; }
        public DateTime? FlashDate { get; set; }
        public Guid? PartId { get; set; }
        public string PartName { get; set; }
        public Guid? TransmitterId { get; set; }
        public string TransmitterName { get; set; }
        public string TransmitterPosition { get; set; }
        public string TransmitterCompany { get; set; }
        public string Description { get; set; }
        public double Progress { get; set; }
        public Guid? ResponsibleId { get; set; }
        public FlashEmployee Responsible { get; set; }
        public DateTime? ResponsibleDate { get; set; }
        public string ResponsibleCompany { get; set; }
        public DateTime? FinishedDate { get; set; }
        public bool IsReleased { get; set; }
        public FlashEmployee ReleasedUser { get; set; }
        /// <summary>
        /// No ReleasedUser yields "-", while a user whose Name is null yields an empty string, so
        /// the two cases read differently.
        /// </summary>
        public string ReleasedUserFullName => ReleasedUser != null ? ReleasedUser.Name ?? "" : "-";
        public DateTime? ReleasedDate { get; set; }
        public string ReleaseObservation { get; set; }
        public string CorrectiveAction { get; set; }
        public DateTime? CorrectiveActionDate { get; set; }
        /// <summary>
        /// Controls is not initialised here and stays null unless it is filled.
        /// </summary>
        public List<RerControlModel> Controls { get; set; }
        public CompanyModel Company { get; set; }
    }
}
