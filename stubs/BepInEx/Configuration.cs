// Stand-in for BepInEx.Configuration (config files, entries, keyboard shortcuts): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BepInEx.Configuration
{
    public class ConfigDefinition : IEquatable<ConfigDefinition>
    {
        public string Section { get; }
        public string Key { get; }

        public ConfigDefinition(string section, string key)
        {
            if (string.IsNullOrWhiteSpace(section) || section.IndexOfAny(new[] { '\n', '\r', '[', ']' }) >= 0)
                throw new ArgumentException($"invalid config section '{section}'");
            if (string.IsNullOrWhiteSpace(key) || key.IndexOfAny(new[] { '\n', '\r', '[', ']', '=' }) >= 0)
                throw new ArgumentException($"invalid config key '{key}'");
            // Leading and trailing spaces are trimmed off here, whereas BepInEx throws an
            // ArgumentException for them.
            Section = section.Trim();
            Key = key.Trim();
        }

        public bool Equals(ConfigDefinition other) => other != null && Section == other.Section && Key == other.Key;
        public override bool Equals(object obj) => Equals(obj as ConfigDefinition);
        public override int GetHashCode() => HashCode.Combine(Section, Key);
        public override string ToString() => $"{Section}.{Key}";
    }

    public abstract class AcceptableValueBase
    {
        /// <summary>
        /// Only Clamp is declared, so Save writes no acceptable-values line for an entry, which
        /// BepInEx does write.
        /// </summary>
        public abstract object Clamp(object value);
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            // Tags are dropped and a null description becomes empty, whereas BepInEx stores the
            // tags and throws an ArgumentNullException for a null description.
            Description = description ?? "";
            AcceptableValues = acceptableValues;
        }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile file, ConfigDefinition definition, Type type, object defaultValue, ConfigDescription description)
        {
            ConfigFile = file;
            Definition = definition;
            SettingType = type;
            DefaultValue = defaultValue;
            Description = description ?? new ConfigDescription("");
        }

        public string GetSerializedValue() => ConfigText.Write(BoxedValue, SettingType);
        public void SetSerializedValue(string text) => BoxedValue = ConfigText.Read(text, SettingType);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;
        public event EventHandler SettingChanged;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(file, definition, typeof(T), defaultValue, description)
        {
            value = Clamp(defaultValue);
        }

        public T Value
        {
            get => value;
            set
            {
                T v = Clamp(value);
                if (Equals(this.value, v)) return;
                this.value = v;
                SettingChanged?.Invoke(this, EventArgs.Empty);
                ConfigFile.OnEntryChanged();
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }

        private T Clamp(T v) => Description.AcceptableValues == null ? v : (T)Description.AcceptableValues.Clamp(v);
    }

    /// <summary>
    /// Entries can only be enumerated here, whereas BepInEx's ConfigFile is also a dictionary of
    /// definitions to entries.
    /// </summary>
    public class ConfigFile : IEnumerable<KeyValuePair<ConfigDefinition, ConfigEntryBase>>
    {
        private readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new Dictionary<ConfigDefinition, ConfigEntryBase>();
        // Values read from the file for keys not bound (yet); they are kept and written back.
        private readonly Dictionary<ConfigDefinition, string> orphans = new Dictionary<ConfigDefinition, string>();
        private readonly BepInPlugin owner;
        private bool loading;

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigFile(string configPath, bool saveOnInit) : this(configPath, saveOnInit, null) { }

        internal ConfigFile(string configPath, bool saveOnInit, BepInPlugin owner)
        {
            ConfigFilePath = Path.GetFullPath(configPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
            this.owner = owner;
            if (File.Exists(ConfigFilePath)) Reload();
            else if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
            => Bind(section, key, defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            if (!ConfigText.Supports(typeof(T))) throw new ArgumentException($"config values of type {typeof(T).Name} are not supported");
            var def = new ConfigDefinition(section, key);
            if (entries.TryGetValue(def, out ConfigEntryBase found))
                return found as ConfigEntry<T> ?? throw new InvalidOperationException($"{def} is already bound with type {found.SettingType.Name}");
            var entry = new ConfigEntry<T>(this, def, defaultValue, configDescription);
            entries[def] = entry;
            Apply(entry);
            if (SaveOnConfigSet) Save();
            return entry;
        }

        internal void OnEntryChanged()
        {
            if (SaveOnConfigSet && !loading) Save();
        }

        /// <summary>
        /// No ConfigReloaded or file-level SettingChanged event is raised here, unlike BepInEx's
        /// ConfigFile, which has both.
        /// </summary>
        public void Reload()
        {
            orphans.Clear();
            string section = null;
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2).Trim(); continue; }
                int eq = line.IndexOf('=');
                if (eq <= 0 || section == null) continue;
                try { orphans[new ConfigDefinition(section, line.Substring(0, eq))] = line.Substring(eq + 1).Trim(); }
                catch (ArgumentException) { StandIn.Log($"[Warning:BepInEx] {ConfigFilePath}: skipped line '{line}'"); }
            }
            foreach (ConfigEntryBase entry in entries.Values) Apply(entry);
        }

        // A value read from the file replaces the entry's value; a value that does not parse keeps the current one.
        private void Apply(ConfigEntryBase entry)
        {
            if (!orphans.Remove(entry.Definition, out string text)) return;
            loading = true;
            try { entry.SetSerializedValue(text); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                StandIn.Log($"[Warning:BepInEx] {ConfigFilePath}: bad value '{text}' for {entry.Definition}, kept {entry.GetSerializedValue()}");
            }
            finally { loading = false; }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            var sb = new StringBuilder();
            if (owner != null) sb.Append($"## Settings file was created by plugin {owner.Name} v{owner.Version}\n## Plugin GUID: {owner.GUID}\n\n");
            var sections = entries.Keys.Concat(orphans.Keys).Select(d => d.Section).Distinct().OrderBy(s => s, StringComparer.Ordinal);
            foreach (string section in sections)
            {
                sb.Append('[').Append(section).Append("]\n\n");
                foreach (var pair in entries.Where(p => p.Key.Section == section).OrderBy(p => p.Key.Key, StringComparer.Ordinal))
                {
                    ConfigEntryBase e = pair.Value;
                    foreach (string d in e.Description.Description.Split('\n'))
                        if (d.Trim().Length > 0) sb.Append("## ").Append(d.TrimEnd('\r')).Append('\n');
                    sb.Append("# Setting type: ").Append(e.SettingType.Name).Append('\n');
                    sb.Append("# Default value: ").Append(ConfigText.Write(e.DefaultValue, e.SettingType)).Append('\n');
                    sb.Append(pair.Key.Key).Append(" = ").Append(e.GetSerializedValue()).Append("\n\n");
                }
                foreach (var pair in orphans.Where(p => p.Key.Section == section).OrderBy(p => p.Key.Key, StringComparer.Ordinal))
                    sb.Append(pair.Key.Key).Append(" = ").Append(pair.Value).Append("\n\n");
            }
            File.WriteAllText(ConfigFilePath, sb.ToString(), new UTF8Encoding(false));
        }

        public IEnumerator<KeyValuePair<ConfigDefinition, ConfigEntryBase>> GetEnumerator() => entries.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct KeyboardShortcut : IEquatable<KeyboardShortcut>
    {
        private readonly KeyCode[] modifiers;

        public static readonly KeyboardShortcut Empty = new KeyboardShortcut();

        public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
        {
            MainKey = mainKey;
            this.modifiers = (modifiers ?? new KeyCode[0]).Where(k => k != KeyCode.None && k != mainKey).Distinct().ToArray();
        }

        public KeyCode MainKey { get; }
        public IEnumerable<KeyCode> Modifiers => modifiers ?? Enumerable.Empty<KeyCode>();

        /// <summary>
        /// Extra keys held besides the modifiers do not block the shortcut here. In BepInEx,
        /// holding an unlisted modifier key makes IsDown and IsPressed false.
        /// </summary>
        private bool ModifiersHeld() => Modifiers.All(k => Input.GetKey(k));
        public bool IsDown() => MainKey != KeyCode.None && Input.GetKeyDown(MainKey) && ModifiersHeld();
        public bool IsPressed() => MainKey != KeyCode.None && Input.GetKey(MainKey) && ModifiersHeld();

        // Written as the modifiers, then the main key: "LeftControl + F".
        public override string ToString() => MainKey == KeyCode.None ? "None" : string.Join(" + ", Modifiers.Append(MainKey));

        public static KeyboardShortcut Deserialize(string text)
        {
            KeyCode[] keys = text.Split('+').Select(s => s.Trim()).Where(s => s.Length > 0)
                .Select(s => (KeyCode)Enum.Parse(typeof(KeyCode), s, true)).ToArray();
            return keys.Length == 0 ? Empty : new KeyboardShortcut(keys[keys.Length - 1], keys.Take(keys.Length - 1).ToArray());
        }

        public bool Equals(KeyboardShortcut other) => MainKey == other.MainKey && Modifiers.OrderBy(k => k).SequenceEqual(other.Modifiers.OrderBy(k => k));
        public override bool Equals(object obj) => obj is KeyboardShortcut k && Equals(k);
        public override int GetHashCode() => (int)MainKey;
    }

    // Turns config values into the text of a .cfg file and back (InvariantCulture).
    internal static class ConfigText
    {
        /// <summary>
        /// Vector2, Vector3, Vector4 and Quaternion settings, which BepInEx can store, are refused
        /// here.
        /// </summary>
        public static bool Supports(Type t) => t == typeof(string) || t == typeof(bool) || t.IsEnum || t == typeof(Color)
            || t == typeof(KeyboardShortcut) || (t.IsPrimitive && typeof(IConvertible).IsAssignableFrom(t)) || t == typeof(decimal);

        public static string Write(object value, Type t)
        {
            switch (value)
            {
                case null: return "";
                case string s: return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "");
                case bool b: return b ? "true" : "false";
                case KeyboardShortcut k: return k.ToString();
                case Color c: return Hex(c.r) + Hex(c.g) + Hex(c.b) + Hex(c.a);
                case Enum e: return e.ToString();
                case IConvertible n: return n.ToString(CultureInfo.InvariantCulture);
                default: throw new ArgumentException($"cannot write config value of type {t.Name}");
            }
        }

        public static object Read(string text, Type t)
        {
            text = text.Trim();
            if (t == typeof(string)) return Unescape(text);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t == typeof(KeyboardShortcut)) return KeyboardShortcut.Deserialize(text);
            if (t.IsEnum) return Enum.Parse(t, text, true);
            if (t == typeof(Color))
            {
                string h = text.TrimStart('#');
                if (h.Length != 6 && h.Length != 8) throw new FormatException($"'{text}' is not an RRGGBB(AA) colour");
                float P(int i) => i < h.Length ? int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
                return new Color(P(0), P(2), P(4), P(6));
            }
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        private static string Hex(float f) => ((int)Math.Round(Math.Clamp(f, 0f, 1f) * 255f)).ToString("X2");
    }
}
