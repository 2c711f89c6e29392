namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A message from the 3D viewer page: its type ("progress", "ready", "screenshot", "view",
    /// "load", "pointTouched") and what that type carries.
    /// </summary>
    public class LoadingProgress
    {
        public string type { get; set; }
        public string id { get; set; }
        public double progress { get; set; }
        public string image { get; set; }
        public string data { get; set; }
        public TmlPointVisor3dValue point { get; set; }
    }
}
