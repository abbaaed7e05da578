// Stand-in for Silverlight's IsolatedStorageSettings: the application's settings, kept for real
// in a file of the phone's isolated storage folder; loaded at first use, written by Save and when
// the application closes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using WindowsPhone;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        internal static IsolatedStorageSettings loaded;
        readonly Dictionary<string, object> values;

        IsolatedStorageSettings()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                values[pair.Key] = pair.Value.ValueKind == JsonValueKind.String ? pair.Value.GetString() : (object)pair.Value.GetDouble();
        }

        static string FilePath
        {
            get { return Path.Combine(Device.StorageFolder, "ApplicationSettings.json"); }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return loaded ?? (loaded = new IsolatedStorageSettings()); }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        /// <summary>Gives default(T) when the key is absent.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            object found;
            bool present = values.TryGetValue(key, out found);
            value = present ? (T)found : default(T);
            return present;
        }

        /// <summary>Throws on a key that is already there.</summary>
        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        public void Save()
        {
            Directory.CreateDirectory(Device.StorageFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values.ToDictionary(p => p.Key, p => p.Value)));
        }
    }
}
