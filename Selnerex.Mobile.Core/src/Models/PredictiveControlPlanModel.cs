/*
 * Summarizes a predictive control plan: status, percentages, planned and measured point counts,
 * END counts and planned activities, with display strings derived from those counts.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
	public class PredictiveControlPlanModel
	{
        public PredictiveStatus Status { get; set; }
        public double PercentageAdvance { get; set; }
        public double PercentageCloseRer { get; set; }
        public double PercentageCloseSla { get; set; }
        public double AmountActivity { get; set; }
        public double AmountActivityClose { get; set; }
        public int NumberOfPointPlanned { get; set; }
        public int NumberOfPointMeasured { get; set; }
        public int NumberEndPlanned { get; set; }
        public int NumberEndClose { get; set; }
        public List<PlannedActivity> Planned { get; set; }
        public string PointPlanned => $"{NumberOfPointPlanned} pts";
        public string PointMeasured => $"{NumberOfPointMeasured} pts";
        /// <summary>
        /// Planned minus measured, so more measured than planned points gives a negative count.
        /// </summary>
        public string PointPendings => $"{NumberOfPointPlanned - NumberOfPointMeasured} pts";
        public string ENDPlanned => $"{NumberEndPlanned} c/u";
        public string ENDClosed => $"{NumberEndClose} c/u";
        /// <summary>
        /// Integer division truncates: 3 planned and 1 closed give (2 * 100) / 3 = 66, shown as "66
        /// %". Zero planned gives "0 %" instead of dividing by zero.
        /// </summary>
        public string ENDPercentedPending => NumberEndPlanned == 0 ? "0 %" : $"{((NumberEndPlanned - NumberEndClose) * 100)/NumberEndPlanned} %";

        /// <summary>
        /// Subtracts the advance from 100 and shows at most two decimals, with a trailing space and
        /// no percent sign: 37.5 gives "62.5 ".
        /// </summary>
        public string GeneralPending => $"{100-PercentageAdvance:0.##} ";
	}

    public class PredictiveStatus
    {
        public int StatusId { get; set; }
        public string Name { get; set; }
    }

    public class PlannedActivity
    {
        public Guid PlannedAssetId { get; set; }
        public Guid AssetId { get; set; }
        public string PartName { get; set; }
        public double PartCode { get; set; }
        public Guid? ParentAssetId { get; set; }
        public int Order { get; set; }
        public int AmountRer { get; set; }
        public int AmountSla { get; set; }
        public int AmountCl { get; set; }
        public int AmountRera { get; set; }
        public double PercentageAdvance { get; set; }
        public DateTime? PreDate { get; set; }
        public List<InspectionMethod> Methods { get; set; }

    }
}
