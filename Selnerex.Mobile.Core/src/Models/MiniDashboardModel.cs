namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// The customer's project counters: activity progress and repairs.
    /// </summary>
    public class MiniDashboardModel
    {
        public double InProgress { get; set; }
        public int Pending { get; set; }
        public int Released { get; set; }
        public int Scheduled { get; set; }
        public int RerInformed { get; set; }
        public int RerReleased { get; set; }
        public int RerRepaired { get; set; }
    }
}
