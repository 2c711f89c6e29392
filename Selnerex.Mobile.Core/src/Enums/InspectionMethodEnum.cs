using System.ComponentModel;

namespace Selnerex.Mobile.Core.Enums
{
    /// <summary>
    /// Inspection methods numbered from 1; each Description holds the display text.
    /// </summary>
    public enum InspectionMethodEnum
    {
        /// <summary>
        /// Visual Inspection
        /// </summary>
        [Description("Visual Testing (VT)")]
        VT = 1,
        /// <summary>
        /// Ultrasound Measure Point
        /// </summary>
        [Description("Thickness Measurement Location (TML)")]
        TML,
        /// <summary>
        /// Test penetrant
        /// </summary>
        [Description("Penetrant testing (PT)")]
        PT,
        /// <summary>
        /// magnetic-particle testing
        /// </summary>
        [Description("Magnetic-particle testing (MT)")]
        MT,
    }
}
