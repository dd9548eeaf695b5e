// Stand-in for Unity's PlayerPrefs: typed keys kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object _lock = new object();
        private static Store _store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    _store = new Store();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            _store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals }) ?? new Store();
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
                        }
                    }
                }
                return _store;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            lock (_lock)
            {
                return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) => Change(key, s => s.Ints[key] = value);

        public static void SetFloat(string key, float value) => Change(key, s => s.Floats[key] = value);

        public static void SetString(string key, string value) => Change(key, s => s.Strings[key] = value ?? "");

        public static void DeleteKey(string key) => Change(key, s => { });

        public static void DeleteAll()
        {
            lock (_lock)
            {
                _store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                Write();
            }
        }

        /// <summary>
        /// Each Set and DeleteKey, like DeleteAll, writes the whole file straight away. Unity keeps
        /// changes in memory and writes them only on Save or when the application quits.
        /// </summary>
        private static void Change(string key, System.Action<Store> set)
        {
            lock (_lock)
            {
                Store s = Data;
                s.Ints.Remove(key);
                s.Floats.Remove(key);
                s.Strings.Remove(key);
                set(s);
                Write();
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            string temp = FilePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals }));
            File.Move(temp, FilePath, true);
        }

        /// <summary>Forgets the keys in memory; they are read again from the file under the current persistentDataPath.</summary>
        internal static void Reload()
        {
            lock (_lock)
            {
                _store = null;
            }
        }
    }
}
