/*
 * Project row keyed by ProjectId that also raises change notifications for its selection state and
 * background color.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class Project : ObservableObject
    {
        [JsonIgnore]
        private bool _isSelected;

        private string _backgroundColor;

        [PrimaryKey]
        public Guid ProjectId { get; set; }
        public string ProjectName { get; set; }
        public Guid BranchId { get; set; }
        public DateTime InitDate { get; set; }

        /// <summary>
        /// An unset InitDate shows ProjectName instead; otherwise it shows the month abbreviation
        /// and four-digit year in the current culture.
        /// </summary>
        public string GetDateToString => InitDate == default(DateTime) ? ProjectName : InitDate.ToString("MMM yyyy");
        public DateTime EndDate { get; set; }

        [JsonIgnore]
        public int SqlId { get; set; }


        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                Set(ref _isSelected, value); 
                // SelectedIcon has no setter and is derived from IsSelected, so its change has to
                // be raised here by hand.
                OnPropertyChanged(nameof(SelectedIcon));
            }
        }

        public string BackgroundColor
        {
            get => _backgroundColor;
            set => Set(ref _backgroundColor,value);
        }

        public string SelectedIcon => !IsSelected ? "checkbox_off.svg" : "checkbox_on.svg";
    }
}
