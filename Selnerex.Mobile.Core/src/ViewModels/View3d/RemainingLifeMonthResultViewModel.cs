using System;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    /// <summary>
    /// The remaining life of a TML point from the events chosen in CorrosionRatePage: thickness
    /// month by month at the short (TCC) and long (TCL) rates, against the minimum and the minimum
    /// with safety factor, and the thickness at a number of months the user enters.
    /// </summary>
    public class RemainingLifeMonthResultViewModel : BaseViewModel
    {
        private string _months;
        private bool _loading;
        private DateTime? _minAsmeDate;
        private DateTime? _minAsmeFsDate;
        private double? _calculatedTcc, _calculatedTcl, _calculatedTccFs, _calculatedTclFs;

        public RateCorrosionModel RateCorrosion { get; }

        public string Months { get => _months; set => Set(ref _months, value); }
        public bool Loading { get => _loading; set => Set(ref _loading, value); }
        public DateTime? MinAsmeDate { get => _minAsmeDate; set => Set(ref _minAsmeDate, value); }
        public DateTime? MinAsmeFsDate { get => _minAsmeFsDate; set => Set(ref _minAsmeFsDate, value); }
        public double? CalculatedTCC { get => _calculatedTcc; set => Set(ref _calculatedTcc, value); }
        public double? CalculatedTCL { get => _calculatedTcl; set => Set(ref _calculatedTcl, value); }
        public double? CalculatedTCCFs { get => _calculatedTccFs; set => Set(ref _calculatedTccFs, value); }
        public double? CalculatedTCLFs { get => _calculatedTclFs; set => Set(ref _calculatedTclFs, value); }

        public ICommand CalculateNewMonthsCommand { get; set; }
        public ICommand ClosePageCommand { get; set; }

        public RemainingLifeMonthResultViewModel(RateCorrosionModel rateCorrosion)
        {
            RateCorrosion = rateCorrosion;
            CalculateNewMonthsCommand = new RelayCommand(CalculateNewMonths);
            ClosePageCommand = new RelayCommand(async () => await NavigationService.PopAsync());
        }

        /// <summary>
        /// Asks the server for the periods up to the months entered (extraMonth), for the TCC and
        /// the TCL events, and shows the thickness of that month.
        /// </summary>
        private async void CalculateNewMonths()
        {
            if (!int.TryParse(Months?.Trim(), out var months) || months <= 0)
            {
                Toast.ShowToast(ResourceContainerService.GetString("EnterMonths"));
                return;
            }

            try
            {
                Loading = true;
                var tcc = await RemainingLifeService.GetRemainingLifeMonthTmlPoint(RateCorrosion.TmlPoint, RateCorrosion.InitTCCProyect, RateCorrosion.EndTCCProyect, months);
                var tcl = await RemainingLifeService.GetRemainingLifeMonthTmlPoint(RateCorrosion.TmlPoint, RateCorrosion.InitTCLProyect, RateCorrosion.EndTCLProyect, months);
                var tccPeriod = PeriodAt(tcc, months);
                var tclPeriod = PeriodAt(tcl, months);
                MinAsmeDate = MinAsmeFsDate = (tccPeriod ?? tclPeriod)?.Date;
                CalculatedTCC = tccPeriod?.TccValue;
                CalculatedTCCFs = tccPeriod?.TccValueFs;
                CalculatedTCL = tclPeriod?.TclValue;
                CalculatedTCLFs = tclPeriod?.TclValueFs;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                Loading = false;
            }
        }

        private static RemainingPeriodDetailModel PeriodAt(RemainingPeriodModel result, int months)
        {
            return result?.Periods?.FirstOrDefault(p => p.Period == months) ?? result?.Periods?.LastOrDefault();
        }
    }
}
