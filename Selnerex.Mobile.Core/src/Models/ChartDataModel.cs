/*
 * Chart point with a name, a label, a date and a numeric value.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ChartDataModel
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public DateTime Date { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Only Name and Value are set here; Label stays null and Date stays DateTime.MinValue
        /// until assigned.
        /// </summary>
        public ChartDataModel(string name, double value)
        {
            Name = name;
            Value = value;
        }
    }
}
