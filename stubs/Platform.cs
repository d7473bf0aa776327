// Stand-in for Unity's input, PlayerPrefs and Resources: the start and the tests set the input, the
// prefs live in a file, and a resource is a data file that ships with the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Buttons by name, mouse buttons as "mouse 0" and "mouse 1"; a press or release and the axes
    /// count for the next frame only.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetButton(string buttonName) => held.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        public static bool GetMouseButton(int button) => held.Contains("mouse " + button);

        public static bool GetMouseButtonUp(int button) => up.Contains("mouse " + button);

        /// <summary>
        /// An axis name that was never set gives 0 here, where Unity throws an ArgumentException
        /// for an axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed && held.Add(buttonName))
                down.Add(buttonName);
            if (!pressed && held.Remove(buttonName))
                up.Add(buttonName);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void Reset()
        {
            held.Clear();
            EndFrame();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
        }
    }

    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PianoGame", "prefs.json");

        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        private static Store store;

        private static Store Prefs => store ??= File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.GetValueOrDefault(key, defaultValue);

        public static float GetFloat(string key, float defaultValue = 0) => Prefs.floats.GetValueOrDefault(key, defaultValue);

        public static void SetInt(string key, int value)
        {
            Prefs.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Prefs.floats[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        /// <summary>
        /// Each SetInt, SetFloat and DeleteAll writes the whole store to the file at once, where
        /// Unity keeps changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        private static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Prefs));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            T asset = (T)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), new JsonSerializerOptions { IncludeFields = true });
            asset.name = path;
            return asset;
        }
    }
}
