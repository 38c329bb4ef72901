// The host's part: what BepInEx and the game do to load the plugin and ask whether a keyboard
// player joins; with "overlay", what a suite plugin does with the shared helpers.
using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using SFQoL;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program {
    static int Main(string[] args) {
        // && binds tighter than ||, so usage is printed for no arguments at all or for "overlay"
        // with no folder after it; exit code 2 marks bad arguments.
        if (args.Length < 1 || args[0] == "overlay" && args.Length < 2) {
            Console.WriteLine("usage: <config folder> <key>...  |  overlay <config folder> [rounds]");
            return 2;
        }
        // Only an exact third argument "rounds" loads Stick Rounds; any other third argument is
        // ignored.
        if (args[0] == "overlay") return Overlay(args[1], args.Length > 2 && args[2] == "rounds");

        // Must come before Load: the plugin's base constructor builds its settings path from
        // Paths.ConfigPath and the plugin GUID, here <folder>/<guid>.cfg.
        Paths.ConfigPath = args[0];
        Chainloader.Load<KeyboardJoin.Plugin>(KeyboardJoin.Plugin.Guid);
        var handler = new GameObject("ControllerHandler").AddComponent<ControllerHandler>();
        // One frame a key: that key alone is down.
        for (int i = 1; i < args.Length; i++) {
            if (!Enum.IsDefined(typeof(KeyCode), args[i])) {
                Console.WriteLine(args[i] + ": no such key");
                continue;
            }
            // Input.Down persists between checks, so without the Clear every earlier key would
            // still count as down; the frame counter is advanced so each key stands on a frame of
            // its own.
            Input.Down.Clear();
            Input.Down.Add((KeyCode)Enum.Parse(typeof(KeyCode), args[i]));
            Time.frameCount++;
            // The game's own check is Input.anyKeyDown, which would say joins for every key; with
            // the plugin loaded the answer is narrowed to the chosen join key, as PluginTests
            // checks.
            Console.WriteLine(args[i] + ": " + (handler.IsPressingKeyBoardButton() ? "joins" : "does not join"));
        }
        return 0;
    }

    static int Overlay(string folder, bool rounds) {
        Paths.ConfigPath = folder;
        // What the game holds that the helpers look for.
        LayerMask.Layers["MENU"] = 5;
        // A culling mask of 1 << 5 = 32 sees layer 5, the MENU layer, which is what makes a pause
        // camera eligible for the overlay canvas in SharedTests.
        new GameObject("Camera_Pause").AddComponent<Camera>().cullingMask = 1 << 5;
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.winText = new GameObject("WinText").AddComponent<TextMeshProUGUI>();
        gm.winText.font = new TMP_FontAsset { name = "Anton SDF" };
        new Sprite { name = "box", border = new Vector4(12, 12, 12, 12) };
        new GameObject("ControllerHandler").AddComponent<ControllerHandler>().colors =
            new[] { new Material { color = new Color(1f, 0.25f, 0.25f) }, new Material { color = new Color(0.25f, 0.5f, 1f) } };
        if (rounds) {
            Chainloader.Load<StickRounds.Plugin>("stickfight.stickrounds");
            StickRounds.RoundsMode.Active = true;
        }

        // A suite plugin's own part.
        var config = new ConfigFile(Path.Combine(folder, "stickfight.overlayexample.cfg"));
        // With no saved value the switch is on (an empty file reads true in SharedTests), so the
        // overlay is built unless [Overlay] holds Enabled = false.
        if (!QolConfig.Enabled(config, "Overlay", "Show the example overlay.").Value) {
            Console.WriteLine("[Overlay] is off: nothing built.");
            return 0;
        }
        var canvas = Ui.MakeCanvas("ExampleOverlay", 50);
        var box = Ui.Box(canvas.transform, "Panel", Ui.Panel, Vector2.zero, new Vector2(800, 120), true);
        Ui.Fill((RectTransform)box.transform, 40f);
        var text = Ui.Text(box.transform, "Label", Ui.Colored("Player 1", Ui.SlotColor(0)) + " rounds: " + Compat.Rounds
            + ", match: " + Compat.RoundsMatch + ", cards: " + Compat.CardScreen, 36f, Color.white, TextAlignmentOptions.Center);

        foreach (Component c in new Component[] { canvas, box, text })
            Console.WriteLine(c.name + " (" + c.GetType().Name + ") on layer " + c.gameObject.layer);
        Console.WriteLine("canvas: " + canvas.renderMode + " drawn by " + (canvas.worldCamera?.name ?? "no camera"));
        Console.WriteLine("box: sprite " + (box.sprite?.name ?? "none") + ", " + box.type);
        Console.WriteLine("text: font " + (text.font?.name ?? "none") + ", \"" + text.text + "\"");
        return 0;
    }
}
