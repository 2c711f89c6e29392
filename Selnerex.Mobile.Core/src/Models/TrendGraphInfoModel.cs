/*
 * One trend graph point per Year; Real, Yellow and Blue are nullable, while both MinAsme values
 * are not.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class TrendGraphInfoModel
    {
        public double  Year { get; set; }

        public double? Real { get; set; }

        public double MinAsme { get; set; }

        public double? Yellow { get; set; }

        public double? Blue { get; set; }

        public double MinAsmeWithFs { get; set; }
    }
}
