// Stand-in for Plugin.Settings (Xam.Plugins.Settings): string settings kept in a JSON file at
// $SETTINGS_PATH, else LocalApplicationData/CysaVik/settings.json; read on every get and
// rewritten on every change (no cache), so deleting the file starts clean.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string values exist here. The plugin's ISettings also has overloads for other value
    /// types and takes an optional file name.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    /// <summary>
    /// Values go to a file on the computer. The plugin on Android keeps them in the app's
    /// SharedPreferences.
    /// </summary>
    class FileSettings : ISettings
    {
        static readonly object Gate = new object();
        static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(
            typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SETTINGS_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CysaVik", "settings.json")
                    : path;
            }
        }

        static Dictionary<string, string> Load()
        {
            try
            {
                using (var stream = File.OpenRead(FilePath))
                    return (Dictionary<string, string>)Serializer.ReadObject(stream) ?? new Dictionary<string, string>();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is System.Runtime.Serialization.SerializationException)
            {
                return new Dictionary<string, string>(); // missing or unreadable file: no settings
            }
        }

        static void Save(Dictionary<string, string> values)
        {
            string path = FilePath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(path))
                Serializer.WriteObject(stream, values);
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (Gate)
            {
                string value;
                return Load().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                string old;
                bool changed = !values.TryGetValue(key, out old) || old != value;
                values[key] = value;
                Save(values);
                return changed;
            }
        }

        public void Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                if (values.Remove(key))
                    Save(values);
            }
        }
    }
}
