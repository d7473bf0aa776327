// Stand-in for Unity's Localization package: string tables are data files that ship with the game,
// Localization/<table>.json, each key holding a value per locale code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    public class Locale
    {
        internal string code;

        public override string ToString() => $"{CultureInfo.GetCultureInfo(code).EnglishName} ({code})";
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        public string Value { get; internal set; }
    }

    public class StringTable : Dictionary<string, StringTableEntry> { }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
        public static Locale SelectedLocale { get; set; } = AvailableLocales.GetLocale("en");
    }

    public class LocalesProvider
    {
        /// <summary>
        /// Any code gives a new Locale, even one with no strings; Unity's provider returns one of
        /// its listed locales, or null.
        /// </summary>
        public Locale GetLocale(string code) => new Locale { code = code };
    }

    public class LocalizedStringDatabase
    {
        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables;

        private Dictionary<string, Dictionary<string, Dictionary<string, string>>> Tables => tables ??=
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Localization"), "*.json").ToDictionary(
                Path.GetFileNameWithoutExtension,
                file => JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file)));

        /// <summary>
        /// The table in the selected locale; a missing table fails, and so does a missing key.
        /// </summary>
        public StringTable GetTable(string tableReference)
        {
            StringTable table = new StringTable();
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in Tables[tableReference])
                table[entry.Key] = new StringTableEntry { Value = entry.Value.GetValueOrDefault(LocalizationSettings.SelectedLocale.code) };
            return table;
        }

        public AsyncOperationHandle<string> GetLocalizedStringAsync(string tableReference, string tableEntryReference)
        {
            try {
                return new AsyncOperationHandle<string>(AsyncOperationStatus.Succeeded, GetTable(tableReference)[tableEntryReference].Value);
            }
            catch (KeyNotFoundException) {
                return new AsyncOperationHandle<string>(AsyncOperationStatus.Failed, null);
            }
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>
    /// Finished when it is made, so a Completed handler is called as it is added.
    /// </summary>
    public class AsyncOperationHandle<TObject>
    {
        public AsyncOperationStatus Status { get; }
        public TObject Result { get; }

        internal AsyncOperationHandle(AsyncOperationStatus status, TObject result)
        {
            Status = status;
            Result = result;
        }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => value(this);
            remove { }
        }
    }
}
