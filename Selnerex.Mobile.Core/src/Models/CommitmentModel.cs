/*
 * Commitment raised from a meeting item, with a description, an optional date, a responsible name,
 * progress and an optional service provider. The [JsonIgnore] members are display values computed
 * on each read and never sent. They replace missing values with Spanish placeholder text or an
 * empty logo, and format the date with the current culture's "D" long-date pattern.
 */
using Newtonsoft.Json;
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class CommitmentModel
    {
        public Guid CommitmentId { get; set; }
        public Guid MeetingItemId { get; set; }
        public MeetingItemModel MeetingItem { get; set; }
        public string Description { get; set; }
        public DateTime? DateTime { get; set; }
        public Guid? ServiceProviderId { get; set; }
        public string ResponsibleName { get; set; }
        public Guid? ActivityId { get; set; }
        public int Progress { get; set; }
        public CompanyModel ServiceProvider { get; set; }
        public string Note { get; set; }
        [JsonIgnore]
        public bool ServiceProviderInfoVisible => ServiceProvider != null;
        [JsonIgnore]
        public string ResponsibleNameToShow => !string.IsNullOrEmpty(ResponsibleName) ? ResponsibleName : "Sin responsable";
        /// <summary>
        /// Only the provider object is checked, so a provider whose CompanyName is null still
        /// yields null.
        /// </summary>
        [JsonIgnore]
        public string ServiceProviderName => ServiceProvider == null ? "No definido" : ServiceProvider.CompanyName;
        [JsonIgnore]
        public string ServiceProviderLogo => ServiceProvider == null ? "" : ServiceProvider.LogoUrl;
        [JsonIgnore]
        public string DateTimeToShow => DateTime == null ? "Sin Fecha" : DateTime.Value.ToString("D");
    }
}
