// Stand-in for Xam.Plugins.Settings (Plugin.Settings.CrossSettings): settings kept in a JSON file across runs.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Gives the settings store. The host may set FilePath before the first use (or later, to switch
    /// to another file); by default the file lies in the user's application-data folder.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly object Sync = new object();
        private static string _filePath;
        private static ISettings _current;

        public static string FilePath
        {
            get => _filePath ?? (_filePath = DefaultPath());
            set
            {
                lock (Sync)
                {
                    _filePath = value;
                    _current = null;
                }
            }
        }

        public static ISettings Current
        {
            get
            {
                lock (Sync)
                {
                    return _current ?? (_current = new FileSettings(FilePath));
                }
            }
        }

        private static string DefaultPath()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (string.IsNullOrEmpty(folder))
            {
                folder = Directory.GetCurrentDirectory();
            }
            return Path.Combine(folder, "Selnerex", "settings.json");
        }
    }
}
