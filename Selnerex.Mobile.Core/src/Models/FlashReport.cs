using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A consolidated flash report: the PDF in base64.
    /// </summary>
    public class FlashReport
    {
        public string Report { get; set; }
    }

    /// <summary>
    /// A person named on a flash (who sent or released it).
    /// </summary>
    public class FlashEmployee
    {
        public string Name { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// The repairs (RER) of an equipment, grouped by component.
    /// </summary>
    public class FlightInformationRERModel
    {
        public List<FlightInformationComponent> Components { get; set; }
    }
}
