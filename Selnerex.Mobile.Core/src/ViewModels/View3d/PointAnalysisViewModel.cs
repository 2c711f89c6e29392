using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    /// <summary>
    /// The measurements of a TML point chosen in the 3D viewer: its thresholds, registered and
    /// lost thickness and the trend chart, projected to the minimum at the short (TCC) and long
    /// (TCL) corrosion rates.
    /// </summary>
    public class PointAnalysisViewModel : BaseViewModel
    {
        private RemainingLifeTmlPointModel _remainingLifeTmlPoint;
        private List<TrendGraphInfoModel> _trendGraph;
        private bool _loadingRemainingLife;

        public TmlPointVisor3dValue Point { get; protected set; }

        public RemainingLifeTmlPointModel RemainingLifeTmlPoint
        {
            get => _remainingLifeTmlPoint;
            set => Set(ref _remainingLifeTmlPoint, value);
        }

        public List<TrendGraphInfoModel> TrendGraph
        {
            get => _trendGraph;
            set => Set(ref _trendGraph, value);
        }

        public bool LoadingRemainingLife
        {
            get => _loadingRemainingLife;
            set => Set(ref _loadingRemainingLife, value);
        }

        public string MeasureUnitName => "mm";

        public string LabelFormat => "0.00";

        public string LossName => ResourceContainerService.GetString("Loss_mm_");

        public ICommand GotoProjectionVR { get; set; }

        public PointAnalysisViewModel()
        {
            GotoProjectionVR = new RelayCommand(GoToProjection);
        }

        public PointAnalysisViewModel(TmlPointVisor3dValue point) : this()
        {
            LoadPoint(point);
        }

        /// <summary>
        /// Loads the point's measurements and thresholds from the server.
        /// </summary>
        public async void LoadPoint(TmlPointVisor3dValue point)
        {
            if (point == null)
                return;

            Point = point;
            try
            {
                LoadingRemainingLife = true;
                RemainingLifeTmlPoint = await RemainingLifeService.GetRemainingLifeTmlPoint(point.tmlPointId);
                if (RemainingLifeTmlPoint == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SomethingWentWrong_TryAgain"));
                    return;
                }

                // The point's thresholds are the ones the remaining-life results show (RateCorrosionModel).
                Settings.NominalMin = RemainingLifeTmlPoint.Min ?? 0;
                Settings.NominalAlert = RemainingLifeTmlPoint.Alert ?? 0;
                Settings.NominalBase = RemainingLifeTmlPoint.Base ?? 0;
                Settings.NominalNominal = RemainingLifeTmlPoint.Nominal ?? 0;
                TrendGraph = BuildTrendGraph(RemainingLifeTmlPoint);
                await OnPointLoaded();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                LoadingRemainingLife = false;
            }
        }

        protected virtual System.Threading.Tasks.Task OnPointLoaded()
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private async void GoToProjection()
        {
            if (RemainingLifeTmlPoint == null)
                return;

            // The corrosion-rate page offers the point's measurement events as start and end.
            RemainingLifeTmlPoint.Projects = RemainingLifeTmlPoint.Projects ?? new List<Project>();
            await NavigationService.NavigateToWithParam(AppPages.CorrosionRatePage, RemainingLifeTmlPoint, true);
        }

        /// <summary>
        /// One chart entry per measured value (year as a decimal, e.g. 1 July 2020 is 2020.5) with
        /// the minimum lines; from the last measurement, the thickness is projected at TCC (Yellow)
        /// and TCL (Blue), in units per month (as CorrosionRatePage shows them), to the year each
        /// reaches the minimum, where that line ends.
        /// </summary>
        public static List<TrendGraphInfoModel> BuildTrendGraph(RemainingLifeTmlPointModel point)
        {
            var graph = new List<TrendGraphInfoModel>();
            if (point?.Real == null)
                return graph;

            var min = point.Min ?? 0;
            var minFs = point.MinWithFs ?? point.MinFs ?? min;
            foreach (var real in point.Real.Where(r => r.Value.HasValue).OrderBy(r => r.Date))
            {
                graph.Add(new TrendGraphInfoModel { Year = ToYear(real.Date), Real = real.Value, MinAsme = min, MinAsmeWithFs = minFs });
            }

            var last = graph.LastOrDefault();
            if (last == null)
                return graph;

            var lastValue = last.Real.Value;
            var tcc = point.TCC?.Value > 0 ? point.TCC.Value : null;
            var tcl = point.TCL?.Value > 0 ? point.TCL.Value : null;
            last.Yellow = tcc.HasValue ? lastValue : (double?)null;
            last.Blue = tcl.HasValue ? lastValue : (double?)null;

            double? Cut(double? rate) => rate.HasValue && lastValue > min ? Math.Round(last.Year + (lastValue - min) / (rate.Value * 12), 2) : (double?)null;
            double? At(double? rate, double? cut, double year) => rate.HasValue && year <= cut ? Math.Round(lastValue - rate.Value * 12 * (year - last.Year), 2) : (double?)null;

            var tccCut = Cut(tcc);
            var tclCut = Cut(tcl);
            foreach (var year in new[] { tccCut, tclCut }.Where(y => y.HasValue).Select(y => y.Value).Distinct().OrderBy(y => y))
            {
                graph.Add(new TrendGraphInfoModel { Year = year, MinAsme = min, MinAsmeWithFs = minFs, Yellow = At(tcc, tccCut, year), Blue = At(tcl, tclCut, year) });
            }

            return graph;
        }

        private static double ToYear(DateTime date)
        {
            return Math.Round(date.Year + (date.DayOfYear - 1) / (DateTime.IsLeapYear(date.Year) ? 366d : 365d), 2);
        }
    }
}
