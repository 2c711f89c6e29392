/*
 * Builds on PointAnalysisViewModel through OnPointLoaded. Once the point is loaded, it takes the
 * latest valued measurement, loads and date-sorts the measurement events, and presets the Tcc, Tcl
 * and remaining-life pairs. There are six pairs of start and end events. Each pair asks LoadRate
 * again whenever either of its ends changes, and keeps only its own part of the server's reply.
 * The presets write the start field directly and the end through its property, so each preset pair
 * sends one request instead of two.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.View3d;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Trend tab and remaining-life tab of a TML point (TrendTabPage): the point's measurements
    /// and trend, its measurement events, the corrosion rates between the events chosen for each
    /// rate and the remaining life month by month between the chosen start and end events.
    /// </summary>
    public class TrendViewModel : PointAnalysisViewModel
    {
        private RemainingLifePointValueModel _lastMeasurement;
        private ObservableCollection<Project> _projects;
        private List<RemainingPeriodDetailModel> _periods;
        /// <summary>
        /// These are the start and end events of each pair. Each pair feeds one value below, or
        /// Periods for ProjectInit and ProjectEnd.
        /// </summary>
        private Project _dateTccInit, _dateTccEnd, _dateTclInit, _dateTclEnd, _dateTceInit, _dateTceEnd;
        private Project _dateTccPnInit, _dateTccPnEnd, _dateTclPnInit, _dateTclPnEnd, _projectInit, _projectEnd;
        /// <summary>
        /// A value stays null until both ends of its pair are set and differ. It is set back to
        /// null when they are equal or the reply is null.
        /// </summary>
        private double? _dateTccValue, _dateTclValue, _dateTceValue, _dateTccPnValue, _dateTclPnValue;

        public RemainingLifePointValueModel LastMeasurement { get => _lastMeasurement; set => Set(ref _lastMeasurement, value); }
        public ObservableCollection<Project> Projects { get => _projects; set => Set(ref _projects, value); }
        public List<RemainingPeriodDetailModel> Periods { get => _periods; set => Set(ref _periods, value); }
        public string MeasureUnitShortName => MeasureUnitName;
        /// <summary>
        /// The rate unit label always comes from the resource key mm_month.
        /// </summary>
        public string MeasureUnitShortNameMonth => ResourceContainerService.GetString("mm_month");

        /// <summary>
        /// Changing either end sends a new request with the pair's current two ends. Only the Tcc
        /// field of the reply is kept.
        /// </summary>
        public Project DateTccInit { get => _dateTccInit; set => Set(ref _dateTccInit, value, () => LoadRate(DateTccInit, DateTccEnd, r => DateTccValue = r?.Tcc)); }
        public Project DateTccEnd { get => _dateTccEnd; set => Set(ref _dateTccEnd, value, () => LoadRate(DateTccInit, DateTccEnd, r => DateTccValue = r?.Tcc)); }
        public Project DateTclInit { get => _dateTclInit; set => Set(ref _dateTclInit, value, () => LoadRate(DateTclInit, DateTclEnd, r => DateTclValue = r?.Tcl)); }
        public Project DateTclEnd { get => _dateTclEnd; set => Set(ref _dateTclEnd, value, () => LoadRate(DateTclInit, DateTclEnd, r => DateTclValue = r?.Tcl)); }
        public Project DateTceInit { get => _dateTceInit; set => Set(ref _dateTceInit, value, () => LoadRate(DateTceInit, DateTceEnd, r => DateTceValue = r?.Tce)); }
        public Project DateTceEnd { get => _dateTceEnd; set => Set(ref _dateTceEnd, value, () => LoadRate(DateTceInit, DateTceEnd, r => DateTceValue = r?.Tce)); }
        public Project DateTccPnInit { get => _dateTccPnInit; set => Set(ref _dateTccPnInit, value, () => LoadRate(DateTccPnInit, DateTccPnEnd, r => DateTccPnValue = r?.TccPn)); }
        public Project DateTccPnEnd { get => _dateTccPnEnd; set => Set(ref _dateTccPnEnd, value, () => LoadRate(DateTccPnInit, DateTccPnEnd, r => DateTccPnValue = r?.TccPn)); }
        public Project DateTclPnInit { get => _dateTclPnInit; set => Set(ref _dateTclPnInit, value, () => LoadRate(DateTclPnInit, DateTclPnEnd, r => DateTclPnValue = r?.TclPn)); }
        public Project DateTclPnEnd { get => _dateTclPnEnd; set => Set(ref _dateTclPnEnd, value, () => LoadRate(DateTclPnInit, DateTclPnEnd, r => DateTclPnValue = r?.TclPn)); }
        /// <summary>
        /// The remaining-life pair keeps the reply's Periods, the month-by-month list, rather than
        /// a single rate.
        /// </summary>
        public Project ProjectInit { get => _projectInit; set => Set(ref _projectInit, value, () => LoadRate(ProjectInit, ProjectEnd, r => Periods = r?.Periods)); }
        public Project ProjectEnd { get => _projectEnd; set => Set(ref _projectEnd, value, () => LoadRate(ProjectInit, ProjectEnd, r => Periods = r?.Periods)); }

        public double? DateTccValue { get => _dateTccValue; set => Set(ref _dateTccValue, value); }
        public double? DateTclValue { get => _dateTclValue; set => Set(ref _dateTclValue, value); }
        public double? DateTceValue { get => _dateTceValue; set => Set(ref _dateTceValue, value); }
        public double? DateTccPnValue { get => _dateTccPnValue; set => Set(ref _dateTccPnValue, value); }
        public double? DateTclPnValue { get => _dateTclPnValue; set => Set(ref _dateTclPnValue, value); }

        /// <summary>
        /// After the point's measurements: its measurement events, with the short rate between
        /// the last two, the long rate and the remaining life between the first and the last.
        /// </summary>
        protected override async Task OnPointLoaded()
        {
            // This is the last real measurement that has a value, so trailing entries without a
            // value do not hide the latest reading.
            LastMeasurement = RemainingLifeTmlPoint.Real?.LastOrDefault(r => r.Value.HasValue);
            // The server's events are used first. If that call returns null, the events already on
            // RemainingLifeTmlPoint are used, and then an empty list.
            var events = await RemainingLifeService.GetMeasurementEvent(Point.tmlPointId) ?? RemainingLifeTmlPoint.Projects ?? new List<Project>();
            // Sorting by InitDate makes First the oldest event and Last the newest, which the
            // presets below rely on.
            Projects = new ObservableCollection<Project>(events.OrderBy(p => p.InitDate));
            // With fewer than two events nothing can be preset, because LoadRate refuses the same
            // event at both ends.
            if (Projects.Count < 2)
                return;

            var first = Projects.First();
            var last = Projects.Last();
            // Example: with events A, B and C in date order, Tcc runs from B to C, while Tcl and
            // the remaining life run from A to C. Tce, TccPn and TclPn stay unset until the user
            // picks their events.
            _dateTccInit = Projects[Projects.Count - 2];
            DateTccEnd = last;
            // The start was written to the field without notifying the view, so its change is
            // announced here, after the end's request has started.
            OnPropertyChanged(nameof(DateTccInit));
            _dateTclInit = first;
            DateTclEnd = last;
            OnPropertyChanged(nameof(DateTclInit));
            _projectInit = first;
            ProjectEnd = last;
            OnPropertyChanged(nameof(ProjectInit));
        }

        /// <summary>
        /// Asks the server for the rates and periods between two events once both are chosen; the
        /// same event at both ends is refused.
        /// </summary>
        private async void LoadRate(Project init, Project end, Action<RemainingPeriodModel> apply)
        {
            try
            {
                // A missing end or an unloaded point leaves the pair's value unchanged.
                if (init == null || end == null || Point == null)
                    return;

                // Events are compared by ProjectId, so two instances of the same event are also
                // refused.
                if (init.ProjectId == end.ProjectId)
                {
                    Toast.ShowDialog("Ups!", ResourceContainerService.GetString("EventsMushBeDifferents"));
                    // The pair's value is cleared, so an old rate is not shown next to two equal
                    // events.
                    apply(null);
                    return;
                }

                // A null reply sets the pair's value to null through the null check in each apply
                // delegate.
                apply(await RemainingLifeService.GetRemainingLifeMonthTmlPoint(Point.tmlPointId, init.ProjectId, end.ProjectId));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
