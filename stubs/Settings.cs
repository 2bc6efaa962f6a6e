// Stand-in for the Plugin.Settings plug-in (the phone's key-value settings store), written from
// the game's calls: the values are kept in a JSON file under the user's local application data,
// so a saved run is still there at the next launch.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using loopChamp.Stubs;
using Plugin.Settings.Abstractions;

namespace loopChamp.Stubs
{
    /// <summary>The folder that holds the stand-ins' files, as the phone's app storage.</summary>
    static class AppData
    {
        /// <summary>
        /// SpecialFolderOption.Create makes the local application data folder if it is missing, but
        /// the loopChamp folder under it is made only by the code that writes there, such as Write.
        /// </summary>
        public static string Folder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "loopChamp");
    }
}

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool Contains(string key);
        void Remove(string key);
        void Clear();
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> implementation = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => implementation.Value;
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();

        static string FilePath => Path.Combine(AppData.Folder, "settings.json");

        Dictionary<string, object> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, object>();
            // A file holding only null reads as no settings instead of a null dictionary.
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>();
        }

        void Write(Dictionary<string, object> values)
        {
            Directory.CreateDirectory(AppData.Folder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        bool Update(string key, object value)
        {
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Write(values);
                return true;
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
                return Read().ContainsKey(key);
        }

        public void Remove(string key)
        {
            lock (gate)
            {
                var values = Read();
                if (values.Remove(key))
                    Write(values);
            }
        }

        public void Clear()
        {
            lock (gate)
                Write(new Dictionary<string, object>());
        }

        public bool AddOrUpdateValue(string key, string value) => Update(key, value);

        public bool AddOrUpdateValue(string key, int value) => Update(key, value);

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (gate)
                return Read().TryGetValue(key, out var value) && value != null ? Convert.ToString(value) : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            // Json.NET reads whole numbers back as long, which Convert.ToInt32 narrows to int, and
            // a stored string such as "7" converts too.
            lock (gate)
                return Read().TryGetValue(key, out var value) && value != null ? Convert.ToInt32(value) : defaultValue;
        }
    }
}
