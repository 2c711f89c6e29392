using System;
using Xamarin.Forms;

namespace Selnerex.Mobile.Converters
{
    /// <summary>
    /// The colours the converters hand out (the values of the App.xaml keys named beside them) and
    /// the rules that pick them from a status, dates or progress.
    /// </summary>
    internal static class ConverterColors
    {
        internal static readonly Color Primary = Color.FromHex("#E84E1B");     // NavigationPrimary
        internal static readonly Color Rer = Color.FromHex("#E91F1F");         // RerColor
        internal static readonly Color Ahead = Color.FromHex("#64F473");       // AheadGanttColor
        internal static readonly Color Delayed = Color.FromHex("#FF9840");     // DelayedGanttColor
        internal static readonly Color OnTime = Color.FromHex("#6CEAF0");      // OnTimeGanttColor
        internal static readonly Color Finished = Color.FromHex("#00FF98");    // Finished
        internal static readonly Color NotStarted = Color.FromHex("#F3F3F3");  // NotStarted
        internal static readonly Color DarkGreen = Color.FromHex("#186622");   // ColorGreen
        internal static readonly Color LightGreen = Color.FromHex("#46BF94");  // ColorLightGreen
        internal static readonly Color LightGray = Color.FromHex("#E3E3E3");   // ColorLightGray

        /// <summary>
        /// Repair states in RepairState order: RCOrange, RCYellow, RCLightBlue, RCGreen.
        /// </summary>
        internal static readonly Color[] RepairStates =
        {
            Color.FromHex("#ED7D31"), Color.FromHex("#FFFF00"), Color.FromHex("#00B0F1"), Color.FromHex("#00FF99")
        };

        internal enum StatusKind { None, NotStarted, InProgress, Finished }

        /// <summary>
        /// Reads an activity status by its name, as the Gantt filters of CostumerGanttControlViewModel
        /// do ("Finalizado", "En progreso", "No iniciado").
        /// </summary>
        internal static StatusKind KindOf(string statusName)
        {
            var name = statusName?.ToLowerInvariant() ?? string.Empty;
            if (name.Contains("finalizad"))
                return StatusKind.Finished;
            if (name.Contains("progreso"))
                return StatusKind.InProgress;
            return name.Contains("no") ? StatusKind.NotStarted : StatusKind.None;
        }

        /// <summary>
        /// Compares the real start day with the planned one: not started yet, ahead, delayed or
        /// on time (also when nothing was planned).
        /// </summary>
        internal static Color RealStart(DateTime? plannedStart, DateTime? realStart)
        {
            if (!realStart.HasValue)
                return NotStarted;
            if (!plannedStart.HasValue || realStart.Value.Date == plannedStart.Value.Date)
                return OnTime;
            return realStart.Value.Date < plannedStart.Value.Date ? Ahead : Delayed;
        }

        /// <summary>
        /// State of a repair (RER): 0 pending, 1 in process, 2 finished, 3 released.
        /// </summary>
        internal static int RepairState(bool isReleased, double progress)
        {
            if (isReleased)
                return 3;
            if (progress >= 100)
                return 2;
            return progress > 0 ? 1 : 0;
        }

        /// <summary>
        /// White text on dark backgrounds, black on light ones (perceived brightness).
        /// </summary>
        internal static Color TextOn(Color background)
        {
            var brightness = 0.299 * background.R + 0.587 * background.G + 0.114 * background.B;
            return brightness < 0.6 ? Color.White : Color.Black;
        }
    }
}
