/*
 * Gives each test class instance its own temp config folder, and Reset, run by the constructor and
 * within tests, returns the statics of the stubs, the game, Stick Rounds and the SFQoL helpers to
 * their start values.
 */
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;

// The plugin, the engine stand-in and the probes keep static state: every test starts from a new
// world, one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class World {
    /// <summary>
    /// xUnit makes a new instance per test, so each test writes to a folder of its own.
    /// </summary>
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "kj-" + Guid.NewGuid().ToString("N"));

    protected World() { Reset(); }

    protected void Reset() {
        Paths.ConfigPath = Folder;
        UnityEngine.Object.All.Clear();
        Input.Down.Clear();
        Time.frameCount = 0;
        Time.unscaledTime = 0f;
        LayerMask.Layers.Clear();
        Chainloader.PluginInfos.Clear();
        GameManager.stillInMenu = false;
        StickRounds.RoundsMode.Active = StickRounds.RoundsMode.Armed = StickRounds.CardPick.Picking = false;
        ControllerHandler.Instance = null;
        GameManager.Instance = null;
        // Each non-public static field of Compat and Ui goes back to its type's default, zero or
        // false for value types and null for the rest, so earlier probe results are forgotten.
        foreach (var t in new[] { typeof(SFQoL.Compat), typeof(SFQoL.Ui) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
    }

    protected string Write(string name, string text) {
        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, name), text);
        return Path.Combine(Folder, name);
    }
}
