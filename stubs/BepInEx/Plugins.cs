// Stand-in for BepInEx (plug-in base class, attributes, paths, chainloader): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = System.Version.TryParse(Version, out Version v) ? v : new Version(0, 0);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }
    }

    /// <summary>
    /// PluginInfo here holds only Instance, whereas BepInEx's PluginInfo also carries the plug-in's
    /// metadata, dependencies and file location.
    /// </summary>
    public class PluginInfo
    {
        public BaseUnityPlugin Instance { get; internal set; }
    }

    public static class Paths
    {
        // The host chooses the folder; `\` in paths the mod builds is treated as a separator by ConfigFile.
        public static string ConfigPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin meta = GetType().GetCustomAttribute<BepInPlugin>()
                ?? throw new InvalidOperationException($"{GetType().FullName} has no BepInPlugin attribute");
            if (!Chainloader.PluginInfos.TryGetValue(meta.GUID, out PluginInfo info))
                Chainloader.PluginInfos[meta.GUID] = info = new PluginInfo();
            info.Instance = this;
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, meta.GUID + ".cfg"), false, meta);
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();

        // Host-facing: loads a plug-in as BepInEx would: checks its hard dependencies, records its
        // PluginInfo and adds it to a new scene object, so its Awake runs now.
        public static BaseUnityPlugin LoadPlugin(Type pluginType)
        {
            BepInPlugin meta = pluginType.GetCustomAttribute<BepInPlugin>()
                ?? throw new ArgumentException($"{pluginType.FullName} has no BepInPlugin attribute");
            if (PluginInfos.TryGetValue(meta.GUID, out PluginInfo existing) && existing.Instance)
                throw new InvalidOperationException($"plug-in {meta.GUID} is already loaded");
            foreach (BepInDependency dep in pluginType.GetCustomAttributes<BepInDependency>())
            {
                if ((dep.Flags & BepInDependency.DependencyFlags.HardDependency) != 0 && !PluginInfos.ContainsKey(dep.DependencyGUID))
                {
                    StandIn.Log($"[Error  :BepInEx] Could not load [{meta.Name} {meta.Version}] because it has missing dependencies: {dep.DependencyGUID}");
                    return null;
                }
            }
            PluginInfos[meta.GUID] = new PluginInfo();
            StandIn.Log($"[Info   :BepInEx] Loading [{meta.Name} {meta.Version}]");
            var holder = new GameObject(meta.GUID);
            return (BaseUnityPlugin)holder.AddComponent(pluginType);
        }
    }
}
