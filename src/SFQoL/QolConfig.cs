using System.Collections.Generic;
using BepInEx.Configuration;
using HarmonyLib;

namespace SFQoL {
    // Shared by the whole suite. A section's "Enabled" master switch.
    internal static class QolConfig {
        public static ConfigEntry<bool> Enabled(ConfigFile config, string section, string description)
            => config.Bind(section, "Enabled", true, description);

        // Entries from the previous build are reclaimed as a user may have set
        // them while upgrading. Read before Bind, then dropped once so the file
        // settles into the current shape.
        static Dictionary<ConfigDefinition, string> Orphans(ConfigFile config)
            => Traverse.Create(config).Property("OrphanedEntries").GetValue<Dictionary<ConfigDefinition, string>>();

        /// <summary>
        /// Returns null when the old entry is absent or the orphan table cannot be read.
        /// </summary>
        public static string Old(ConfigFile config, string section, string key) {
            var o = Orphans(config);
            return o != null && o.TryGetValue(new ConfigDefinition(section, key), out string v) ? v : null;
        }

        /// <summary>
        /// Writing into the orphan table before Bind lets Bind pick the value up as if it were
        /// already saved under the new key.
        /// </summary>
        public static void SetOld(ConfigFile config, string section, string key, string value) {
            var o = Orphans(config);
            if (o != null) o[new ConfigDefinition(section, key)] = value;
        }

        /// <summary>
        /// Skips the save when nothing is orphaned, so an unchanged file is not rewritten on every
        /// start.
        /// </summary>
        public static void DropOld(ConfigFile config) {
            var o = Orphans(config);
            if (o == null || o.Count == 0) return;
            o.Clear();
            config.Save();
        }
    }
}
