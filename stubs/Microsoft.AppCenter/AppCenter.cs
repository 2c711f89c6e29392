// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): what is reported is appended to a log file and stderr.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts the reporting services. Reports go to LogPath (settable by the host; by default
    /// appcenter.log in the user's application-data folder) and to stderr.
    /// </summary>
    public static class AppCenter
    {
        private static readonly object Sync = new object();
        private static string _logPath;

        public static string LogPath
        {
            get => _logPath ?? (_logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Selnerex", "appcenter.log"));
            set => _logPath = value;
        }

        public static void Start(string appSecret, params Type[] services)
        {
            Log("Start", string.Join(", ", services.Select(s => s.Name)), null);
        }

        internal static void Log(string kind, string text, IDictionary<string, string> properties)
        {
            var line = $"{DateTime.Now:O} {kind}: {text}";
            if (properties != null && properties.Count > 0)
            {
                line += " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            }
            Console.Error.WriteLine(line);
            lock (Sync)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogPath)));
                    System.IO.File.AppendAllText(LogPath, line + Environment.NewLine);
                }
                catch (Exception)
                {
                    // An unwritable log file loses nothing: stderr still holds the report.
                }
            }
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Events the app tracks.
    /// </summary>
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            AppCenter.Log("Event", name, properties);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Errors the app reports.
    /// </summary>
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            AppCenter.Log("Error", exception?.ToString(), properties);
        }
    }
}
