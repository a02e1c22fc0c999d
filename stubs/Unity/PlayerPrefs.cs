// Stand-in for Unity (UnityEngine): PlayerPrefs kept in one JSON file whose path the host sets (FilePath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The stored values, one map per type (a key lives in one of them).</summary>
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static string _filePath;
        static Store _store;
        static string _loadedPath;

        /// <summary>Stand-in only: the file holding the prefs (default "player.prefs" in the working folder).</summary>
        public static string FilePath
        {
            get { return _filePath ?? "player.prefs"; }
            set { _filePath = value; }
        }

        /// <summary>Loads the file on first use and again whenever FilePath has changed.</summary>
        static Store Data
        {
            get
            {
                string path = FilePath;
                if (_store == null || _loadedPath != path)
                {
                    _store = Read(path);
                    _loadedPath = path;
                }
                return _store;
            }
        }

        static Store Read(string path)
        {
            Store store = null;
            if (File.Exists(path))
            {
                try
                {
                    store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                }
                catch (JsonException)
                {
                    store = null;
                }
            }
            store = store ?? new Store();
            store.Ints = store.Ints ?? new Dictionary<string, int>();
            store.Floats = store.Floats ?? new Dictionary<string, float>();
            store.Strings = store.Strings ?? new Dictionary<string, string>();
            return store;
        }

        public static void Save()
        {
            Store store = Data;
            string dir = Path.GetDirectoryName(Path.GetFullPath(_loadedPath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(_loadedPath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Remove(Store store, string key)
        {
            store.Ints.Remove(key);
            store.Floats.Remove(key);
            store.Strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Store store = Data;
            Remove(store, key);
            store.Ints[key] = value;
            // Writes the file on every set, unlike Unity, which keeps changes in memory until Save
            // is called or the application quits; the same holds for SetFloat and SetString below.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Store store = Data;
            Remove(store, key);
            store.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Store store = Data;
            Remove(store, key);
            store.Strings[key] = value ?? string.Empty;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Data.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Data.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Data.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Store store = Data;
            return store.Ints.ContainsKey(key) || store.Floats.ContainsKey(key) || store.Strings.ContainsKey(key);
        }
    }
}
