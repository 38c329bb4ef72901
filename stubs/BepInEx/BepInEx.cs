// Stand-in for BepInEx, the mod loader: the plugin attribute, the base plugin class with its
// config file and log, and the chainloader's table of loaded plugins. The host sets Paths.ConfigPath.
using System;
using System.Collections.Generic;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx {
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string guid, string name, string version) {
            GUID = guid;
            Name = name;
            Version = version;
        }
    }

    public static class Paths {
        public static string ConfigPath = "config";
    }

    public class PluginInfo {
        public BaseUnityPlugin Instance { get; set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour {
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin() {
            var meta = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, meta.GUID + ".cfg"));
            Logger = new ManualLogSource(meta.Name);
        }
    }
}

namespace BepInEx.Bootstrap {
    public static class Chainloader {
        public static readonly Dictionary<string, PluginInfo> PluginInfos = new Dictionary<string, PluginInfo>();

        // The host's call: the plugin on a GameObject (which runs its Awake), then its entry in the table.
        public static void Load<T>(string guid) where T : BaseUnityPlugin
            => PluginInfos[guid] = new PluginInfo { Instance = new GameObject(guid).AddComponent<T>() };
    }
}

namespace BepInEx.Logging {
    public class ManualLogSource {
        readonly string source;

        public ManualLogSource(string source) { this.source = source; }

        public void LogInfo(object data) => Console.WriteLine("[Info   :" + source + "] " + data);
    }
}
