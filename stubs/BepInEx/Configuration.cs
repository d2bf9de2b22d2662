// Stand-in for the BepInEx loader's config files (BepInEx.Configuration): a small working config
// file of sections, descriptions and "key = value" lines. Bind reads a value already in the file,
// Save writes every entry, Reload reads the file back and throws on a line it can't read (leaving
// every value as it was), values are clamped to their range and a change raises SettingChanged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> m_entries = new List<ConfigEntryBase>();
        private readonly Dictionary<string, string> m_unboundValues = new Dictionary<string, string>();
        private readonly BepInPlugin m_owner;
        private bool m_reloading;

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata)
        {
            ConfigFilePath = configPath;
            m_owner = ownerMetadata;
            if (File.Exists(ConfigFilePath)) Reload();
            else if (saveOnInit) Save();
        }

        public string ConfigFilePath { get; }

        /// <summary>Off until the plug-in turns it on: values set before that are saved later.</summary>
        public bool SaveOnConfigSet { get; set; }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            var existing = Find(section, key);
            if (existing != null) return (ConfigEntry<T>)existing;
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, configDescription);
            m_entries.Add(entry);
            if (m_unboundValues.TryGetValue(UnboundKey(section, key), out var text))
            {
                // A stored text that Parse can't read throws out of Bind here, whereas BepInEx
                // logs a warning and keeps the default.
                entry.BoxedValue = entry.Parse(text);
                m_unboundValues.Remove(UnboundKey(section, key));
            }
            if (SaveOnConfigSet) Save();
            return entry;
        }

        public void Reload()
        {
            var values = new List<(ConfigEntryBase Entry, object Value)>();
            var unbound = new Dictionary<string, string>();
            var section = "";
            var lineNumber = 0;
            foreach (var rawLine in File.ReadAllLines(ConfigFilePath))
            {
                lineNumber++;
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                    continue;
                }
                var split = line.IndexOf('=');
                // This stub throws on a line without '=', so no value from the file is applied.
                // BepInEx's Reload skips such a line and reads the rest.
                if (split < 0) throw new FormatException($"{ConfigFilePath}, line {lineNumber}: {line}");
                var key = line.Substring(0, split).Trim();
                var text = line.Substring(split + 1).Trim();
                // Parse throws on text it can't convert, such as an unknown enum name or a bad
                // number, which ends the whole reload. BepInEx logs a warning for that entry and
                // keeps its value.
                var entry = Find(section, key);
                if (entry == null) unbound[UnboundKey(section, key)] = text;
                else values.Add((entry, entry.Parse(text)));
            }

            m_reloading = true;
            try
            {
                foreach (var (entry, value) in values) entry.BoxedValue = value;
                foreach (var pair in unbound) m_unboundValues[pair.Key] = pair.Value;
            }
            finally
            {
                m_reloading = false;
            }
        }

        public void Save()
        {
            var text = new StringBuilder();
            if (m_owner != null)
                text.Append($"## Settings file was created by plugin {m_owner.Name} v{m_owner.Version}\n## Plugin GUID: {m_owner.GUID}\n\n");
            // Only bound entries are written, so values held in m_unboundValues vanish from the
            // file on save, while BepInEx writes its orphaned entries back as well.
            foreach (var group in m_entries.GroupBy(e => e.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                text.Append($"[{group.Key}]\n\n");
                foreach (var entry in group)
                {
                    foreach (var line in (entry.Description?.Description ?? "").Split('\n'))
                        text.Append($"## {line}\n");
                    text.Append($"# Setting type: {entry.SettingType.Name}\n");
                    text.Append($"# Default value: {entry.Format(entry.DefaultValue)}\n");
                    if (entry.Description?.AcceptableValues != null)
                        text.Append($"# {entry.Description.AcceptableValues.ToDescriptionString()}\n");
                    else if (entry.SettingType.IsEnum)
                        text.Append($"# Acceptable values: {string.Join(", ", Enum.GetNames(entry.SettingType))}\n");
                    text.Append($"{entry.Key} = {entry.Format(entry.BoxedValue)}\n\n");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath)!);
            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        private ConfigEntryBase Find(string section, string key) => m_entries.FirstOrDefault(e => e.Section == section && e.Key == key);

        private static string UnboundKey(string section, string key) => section + "\n" + key;

        internal void OnSettingChanged()
        {
            if (SaveOnConfigSet && !m_reloading) Save();
        }
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigFile file, string section, string key, Type settingType, object defaultValue, ConfigDescription description)
        {
            ConfigFile = file;
            Section = section;
            Key = key;
            SettingType = settingType;
            DefaultValue = defaultValue;
            Description = description;
        }

        public ConfigFile ConfigFile { get; }
        public string Section { get; }
        public string Key { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public ConfigDescription Description { get; }
        public abstract object BoxedValue { get; set; }

        internal string Format(object value)
        {
            switch (value)
            {
                // A Color is written and read as four invariant-culture floats joined by commas,
                // whereas BepInEx stores a Color as an RGBA hex string, so the two write different
                // files.
                case Color c:
                    return string.Join(", ", new[] { c.r, c.g, c.b, c.a }.Select(f => f.ToString(CultureInfo.InvariantCulture)));
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value?.ToString() ?? "";
            }
        }

        internal object Parse(string text)
        {
            if (SettingType == typeof(string)) return text;
            if (SettingType.IsEnum) return Enum.Parse(SettingType, text, true);
            if (SettingType == typeof(Color))
            {
                var c = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return new Color(c[0], c[1], c[2], c[3]);
            }
            return Convert.ChangeType(text, SettingType, CultureInfo.InvariantCulture);
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T m_value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, ConfigDescription description)
            : base(file, section, key, typeof(T), defaultValue, description)
        {
            m_value = Clamp(defaultValue);
        }

        public event EventHandler SettingChanged;

        public T Value
        {
            get => m_value;
            set
            {
                value = Clamp(value);
                if (Equals(m_value, value)) return;
                m_value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
                ConfigFile.OnSettingChanged();
            }
        }

        public override object BoxedValue
        {
            get => Value;
            set => Value = (T)value;
        }

        private T Clamp(T value) => Description?.AcceptableValues is { } range ? (T)range.Clamp(value) : value;
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags ?? new object[0];
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
        public abstract string ToDescriptionString();
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        /// <summary>
        /// Nothing checks the bounds here, whereas BepInEx's constructor throws ArgumentException
        /// when MinValue is not lower than MaxValue.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public T MinValue { get; }
        public T MaxValue { get; }

        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0) return MinValue;
            if (MaxValue.CompareTo(value) < 0) return MaxValue;
            return value;
        }

        public override string ToDescriptionString() =>
            string.Format(CultureInfo.InvariantCulture, "Acceptable value range: From {0} to {1}", MinValue, MaxValue);
    }
}
