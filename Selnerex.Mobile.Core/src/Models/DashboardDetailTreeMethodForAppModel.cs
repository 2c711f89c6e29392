/*
 * Pairs an inspection method with its coverage and an accomplished flag.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class DashboardDetailTreeMethodForAppModel
    {
        public InspectionMethod InspectionMethod { get; set; }

        public Coverage Coverage { get; set; }

        public bool IsAccomplished {get;set;}
    }
}
