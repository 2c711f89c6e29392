// Stand-in for Xam.Plugins.Settings: the device store, here a JSON file written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Values are kept as invariant strings (DateTime as ToBinary, so its Kind survives) in one JSON
    /// object; every access locks, and every change rewrites the file.
    /// </summary>
    public class FileSettings : ISettings
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        /// <summary>
        /// Unlike the plugin, which keeps values in the platform's own preference store
        /// (SharedPreferences on Android, NSUserDefaults on iOS), this stub reads them once from
        /// the JSON file at path; a missing file, or one holding JSON null, starts an empty store.
        /// </summary>
        public FileSettings(string path)
        {
            _path = path;
            _values = System.IO.File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
        public Guid GetValueOrDefault(string key, Guid defaultValue) => Get(key, defaultValue, Guid.Parse);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, double value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, Guid value) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        public void Remove(string key)
        {
            lock (_values)
            {
                if (_values.Remove(key))
                {
                    Save();
                }
            }
        }

        private T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_values)
            {
                return _values.TryGetValue(key, out var s) && s != null ? parse(s) : defaultValue;
            }
        }

        private bool Set(string key, string value)
        {
            lock (_values)
            {
                if (value == null)
                {
                    _values.Remove(key);
                }
                else
                {
                    _values[key] = value;
                }
                Save();
                return true;
            }
        }

        /// <summary>
        /// Every change rewrites the whole store into a sibling .tmp file and only then swaps it in
        /// with File.Replace or File.Move, so a write that fails part way leaves the previous file
        /// in place.
        /// </summary>
        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            var temp = _path + ".tmp";
            System.IO.File.WriteAllText(temp, JsonConvert.SerializeObject(_values, Formatting.Indented));
            if (System.IO.File.Exists(_path))
            {
                System.IO.File.Replace(temp, _path, null);
            }
            else
            {
                System.IO.File.Move(temp, _path);
            }
        }
    }
}
