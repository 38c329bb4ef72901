// Stand-in for BepInEx's settings file: reads `[Section]` / `key = value` lines, keeps what is
// not bound yet as orphans, binds typed entries and writes the file back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration {
    public sealed class ConfigDefinition {
        public string Section { get; }
        public string Key { get; }

        public ConfigDefinition(string section, string key) {
            Section = section;
            Key = key;
        }

        public override bool Equals(object o) => o is ConfigDefinition d && d.Section == Section && d.Key == Key;
        public override int GetHashCode() => (Section + "\n" + Key).GetHashCode();
    }

    public abstract class ConfigEntryBase {
        public ConfigDefinition Definition { get; internal set; }
        public string Description { get; internal set; }
        public abstract object BoxedValue { get; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase {
        /// <summary>
        /// Setting Value in this stub only stores it; in BepInEx the setter also raises
        /// SettingChanged and, with SaveOnConfigSet on by default, saves the file.
        /// </summary>
        public T Value { get; set; }
        public override object BoxedValue => Value;
    }

    public class ConfigFile {
        readonly string path;
        readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        // Entries read from the file that nothing has bound yet.
        Dictionary<ConfigDefinition, string> OrphanedEntries { get; } = new Dictionary<ConfigDefinition, string>();

        public ConfigFile(string path) {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path)) {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
                else if (eq > 0)
                    OrphanedEntries[new ConfigDefinition(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
            }
        }

        /// <summary>
        /// Binding a section and key a second time adds another entry here, whereas BepInEx returns
        /// the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) {
            var def = new ConfigDefinition(section, key);
            var entry = new ConfigEntry<T> { Definition = def, Description = description, Value = defaultValue };
            if (OrphanedEntries.TryGetValue(def, out string text)) {
                OrphanedEntries.Remove(def);
                try {
                    entry.Value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text, true)
                        : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch { } // text that does not parse keeps the default
            }
            entries.Add(entry);
            Save();
            return entry;
        }

        public void Save() {
            var lines = entries.Select(e => (def: e.Definition, text: (e.Description == null ? "" : "# " + e.Description + "\n")
                    + e.Definition.Key + " = " + Convert.ToString(e.BoxedValue, CultureInfo.InvariantCulture)))
                .Concat(OrphanedEntries.Select(o => (def: o.Key, text: o.Key.Key + " = " + o.Value)));
            var sb = new StringBuilder();
            foreach (var section in lines.GroupBy(l => l.def.Section)) {
                sb.Append('[').Append(section.Key).Append("]\n");
                foreach (var l in section) sb.Append(l.text).Append('\n');
                sb.Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, sb.ToString());
        }
    }
}
