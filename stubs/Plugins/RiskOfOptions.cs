// Stand-in for the in-game settings menu plug-in (options for config entries): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using UnityEngine;

namespace RiskOfOptions
{
    [BepInPlugin(GUID, "Risk Of Options", "1.0.0")]
    public class RiskOfOptionsPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.rune580.riskofoptions";
    }

    // The settings menu: the options each mod gave it, and (host-facing) a way to change one as the menu would.
    public static class ModSettingsManager
    {
        public static readonly List<BaseOption> Options = new List<BaseOption>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddOption(BaseOption option)
        {
            option.ModName = Assembly.GetCallingAssembly().GetName().Name;
            Options.Add(option);
        }

        public static void SetModIcon(Sprite icon) { }

        // Host-facing: finds the option whose config entry has this key (or "Section.Key").
        public static BaseOption Find(string key) =>
            Options.Find(o => o.Entry.Definition.Key == key || o.Entry.Definition.Section + "." + o.Entry.Definition.Key == key);

        // Host-facing: what the menu does when the player changes an option.
        public static void SetOption(string key, object value) =>
            (Find(key) ?? throw new KeyNotFoundException("no settings option for " + key)).SetValue(value);
    }
}

namespace RiskOfOptions.OptionConfigs
{
    public class SliderConfig
    {
        public float min = 0f;
        public float max = 100f;
    }
}

namespace RiskOfOptions.Options
{
    public abstract class BaseOption
    {
        public string ModName;
        public abstract ConfigEntryBase Entry { get; }
        // Writes the entry's Value, so its SettingChanged handlers run.
        public abstract void SetValue(object value);
    }

    public abstract class EntryOption<T> : BaseOption
    {
        protected readonly ConfigEntry<T> entry;
        protected EntryOption(ConfigEntry<T> entry) { this.entry = entry ?? throw new ArgumentNullException(nameof(entry)); }
        public override ConfigEntryBase Entry => entry;
        protected virtual T Accept(T value) => value;

        public override void SetValue(object value)
        {
            T v = value is T t ? t : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            entry.Value = Accept(v);
            StandIn.Log($"Settings menu: {entry.Definition.Key} = {entry.Value}");
        }
    }

    public class CheckBoxOption : EntryOption<bool> { public CheckBoxOption(ConfigEntry<bool> e) : base(e) { } }

    public class ColorOption : EntryOption<Color> { public ColorOption(ConfigEntry<Color> e) : base(e) { } }

    public class KeyBindOption : EntryOption<KeyboardShortcut> { public KeyBindOption(ConfigEntry<KeyboardShortcut> e) : base(e) { } }

    public class SliderOption : EntryOption<float>
    {
        public readonly SliderConfig config;
        public SliderOption(ConfigEntry<float> e, SliderConfig c) : base(e) { config = c ?? new SliderConfig(); }
        protected override float Accept(float value) => Mathf.Clamp(value, config.min, config.max);
    }
}
