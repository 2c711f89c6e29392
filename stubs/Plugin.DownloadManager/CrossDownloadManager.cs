// Stands in for the Plugin.DownloadManager namespace, which PredictiveControlPlanDetailPage
// imports without calling anything in it (downloads go through the app's own IDownloader).
namespace Plugin.DownloadManager
{
    /// <summary>
    /// Keeps the namespace; no member of it is called.
    /// </summary>
    internal static class CrossDownloadManager
    {
    }
}
