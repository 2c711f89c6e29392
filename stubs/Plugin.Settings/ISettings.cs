// Stand-in for Xam.Plugins.Settings (Plugin.Settings.Abstractions.ISettings): the members the app calls.
using System;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// A key-value store of the app's settings.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Unlike Xam.Plugins.Settings, no optional fileName argument here, and no long, float or
        /// decimal overloads.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        double GetValueOrDefault(string key, double defaultValue);
        Guid GetValueOrDefault(string key, Guid defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, double value);
        bool AddOrUpdateValue(string key, Guid value);
        bool AddOrUpdateValue(string key, DateTime value);

        void Remove(string key);
    }
}
