// Stand-in for Plugin.Settings (Xam.Plugins.Settings), which no registry here serves: only the
// members the app calls. Values are kept in a JSON file under the user's local application data,
// so that they survive a restart as the phone's preferences do.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        static readonly object gate = new object();

        static string PathOf(string fileName) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Telrenex", (fileName ?? "settings") + ".json");

        static Dictionary<string, string> Load(string fileName)
        {
            var path = PathOf(fileName);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        string Get(string key, string fileName)
        {
            lock (gate)
                return Load(fileName).TryGetValue(key, out var value) ? value : null;
        }

        bool Set(string key, string value, string fileName)
        {
            lock (gate)
            {
                var values = Load(fileName);
                values[key] = value;
                var path = PathOf(fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
            => bool.TryParse(Get(key, fileName), out var value) ? value : defaultValue;

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            => Get(key, fileName) ?? defaultValue;

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
            => Set(key, value.ToString(), fileName);

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
            => Set(key, value, fileName);
    }
}
