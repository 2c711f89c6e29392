/*
 * Shapes the remaining-life data: 3D point sets with their project range, flags for a point query,
 * per-period values with color strings, per-point thresholds with real readings, and the
 * RateCorrosionModel summary keyed by project ids. Most values are nullable doubles, so a missing
 * reading stays null rather than zero. RateCorrosionModel takes its four thresholds from Settings
 * instead of holding them.
 */
using System.Collections.Generic;
using Selnerex.Mobile.Core.Helpers;

namespace Selnerex.Mobile.Core.Models
{
    public class RemainingLife3dModel
    {
        public List<TmlPointVisor3d> Points { get; set; }
        public Project ProjectInit { get; set; }
        public Project ProjectEnd { get; set; }
    }

    public class RemainingLife3dPointReport
    {
        /// <summary>
        /// Point ids are strings here, unlike the Guid ids used elsewhere in this file.
        /// </summary>
        public List<string> TmlPointIds { get; set; }
    }

    public class RemainingLife3dPointModel
    {
        public System.Guid ProjectId { get; set; }
     
        public System.Guid AssetId { get; set; }
  
        public bool WithTcl { get; set; }
     
        public bool WithTcc { get; set; }

        public bool WithTce { get; set; }
     
        public int Month { get; set; }
      
        public bool WithFs { get; set; }
      
        /// <summary>
        /// ProjectIdInit and ProjectIdEnd are nullable, so a request can omit either project bound.
        /// </summary>
        public System.Guid? ProjectIdInit { get; set; }
       
        public System.Guid? ProjectIdEnd { get; set; }


    }

    public class RemainingLifePeriodModel
    {
        public int Period { get; set; }
        public System.DateTime Date { get; set; }
        public double TccValue { get; set; }
        public double TclValue { get; set; }
        public double TceValue { get; set; }
        public double TccPnValue { get; set; }
        public double TclPnValue { get; set; }

        /// <summary>
        /// Each numeric value has a ColorMin and a ColorMinWithFs string beside it, so a period row
        /// carries two colorings per value.
        /// </summary>
        public string TclValueColorMin { get; set; }
        public string TclValueColorMinWithFs { get; set; }
        public string TceValueColorMin { get; set; }
        public string TceValueColorMinWithFs { get; set; }
        public string TccValueColorMin { get; set; }
        public string TccValueColorMinWithFs { get; set; }
        public string TccPnValueColorMin { get; set; }
        public string TccPnValueColorMinWithFs { get; set; }
        public string TclPnValueColorMin { get; set; }
        public string TclPnValueColorMinWithFs { get; set; }

    }

    public class RemainingLifeTmlPointModel
    {

        public double? Nominal { get; set; }
        public double? Base { get; set; }
        public double? Alert { get; set; }
        public double? Min { get; set; }
        public double? Fs { get; set; }
        /// <summary>
        /// Null unless both Min and Fs are set; for Min 3.2 and Fs 0.5 it gives 3.7. It is computed
        /// here, unlike MinWithFs, which is set separately and can differ.
        /// </summary>
        public double? MinFs => (Min.HasValue && Fs.HasValue) ? Min + Fs : (double?)null;
        public double? MinWithFs { get; set; }
        public double? TCP { get; set; }
        public double? TccPn { get; set; }
        public double? TclPn { get; set; }
        /// <summary>
        /// Real holds dated readings, each with Value, ValueFs, two color strings, DeltaMonth and
        /// Lost.
        /// </summary>
        public List<RemainingLifePointValueModel> Real { get; set; }
        public TCModel TCC { get; set; }
        public TCModel TCL { get; set; }
        public List<Project> Projects { get; set; }
        public System.Guid TmlPointId { get; set; }

    }


    public class RemainingLifePointValueModel
    {
        public System.DateTime Date { get; set; }
        public double? Value { get; set; }
        public double? ValueFs { get; set; }
        public string ColorMin { get; set; }
        public string ColorMinWithFs { get; set; }
        public int? DeltaMonth { get; set; }
        public double? Lost { get; set; }

    }

    public class TCModel
    {
        public double? Value { get; set; }
        public System.DateTime InitDate { get; set; }
        public System.DateTime EndDate { get; set; }

    }
    /// <summary>
    /// TCModel and TCLModel have the same shape; the TCC and TCL members of
    /// RemainingLifeTmlPointModel both use TCModel.
    /// </summary>
    public class TCLModel
    {
        public double? Value { get; set; }
        public System.DateTime InitDate { get; set; }
        public System.DateTime EndDate { get; set; }

    }


    public class RemainingPeriodModel
    {
        /// <summary>
        /// Each value is paired with a cut date and an Fs cut date, all nullable, so a value can be
        /// present without its dates.
        /// </summary>
        public double? Tcc { get; set; }
        public System.DateTime? DateTccCut { get; set; }
        public System.DateTime? DateTccFsCut { get; set; }
        public double? Tcl { get; set; }
        public System.DateTime? DateTclCut { get; set; }
        public System.DateTime? DateTclFsCut { get; set; }
        public double? Tce { get; set; }
        public System.DateTime? DateTceCut { get; set; }
        public System.DateTime? DateTceFsCut { get; set; }
        public double? TccPn { get; set; }
        public System.DateTime? DateTccPnCut { get; set; }
        public System.DateTime? DateTccPnFsCut { get; set; }
        public double? TclPn { get; set; }
        public System.DateTime? DateTclPnCut { get; set; }
        public System.DateTime? DateTclPnFsCut { get; set; }
        /// <summary>
        /// MinASME is a decimal while the other quantities are doubles, so combining them needs a
        /// cast.
        /// </summary>
        public decimal? MinASME { get; set; }
        public double? Fs { get; set; }
        public List<RemainingPeriodDetailModel> Periods { get; set; }
    }

    public class RemainingPeriodDetailModel
    {
        public int Period { get; set; }
        public System.DateTime Date { get; set; }
        public double TccValue { get; set; }
        public double TclValue { get; set; }
        public double TccPnValue { get; set; }
        public double TclPnValue { get; set; }

        public string TclValueColorMin { get; set; }
        public string TclValueColorMinWithFs { get; set; }
        public string TccValueColorMin { get; set; }
        public string TccValueColorMinWithFs { get; set; }
        public string TccPnValueColorMin { get; set; }
        public string TccPnValueColorMinWithFs { get; set; }
        public string TclPnValueColorMin { get; set; }
        public string TclPnValueColorMinWithFs { get; set; }

        /// <summary>
        /// These Fs variants exist only on this detail model; RemainingLifePeriodModel has none of
        /// them but carries Tce values instead.
        /// </summary>
        public double TccValueFs { get; set; }
        public double TclValueFs { get; set; }
        public double TccPnValueFs { get; set; }
        public double TclPnValueFs { get; set; }
    }

    public class RateCorrosionModel
    {
        public RemainingPeriodModel TCC { get; set; }
        public RemainingPeriodModel TCL { get; set; }
        /// <summary>
        /// The Proyect ids hold separate start and end projects for TCC and TCL.
        /// </summary>
        public System.Guid TmlPoint { get; set; }
        public System.Guid InitTCCProyect { get; set; }
        public System.Guid InitTCLProyect { get; set; }
        public System.Guid EndTCCProyect { get; set; }
        public System.Guid EndTCLProyect { get; set; }


        /// <summary>
        /// The four thresholds are read through Settings on every access rather than stored, so
        /// they follow Settings and are not carried by the instance.
        /// </summary>
        public double Alert => Settings.NominalAlert;
        public double Min => Settings.NominalMin;
        public double Base => Settings.NominalBase;
        public double Nominal => Settings.NominalNominal;

    }
}
