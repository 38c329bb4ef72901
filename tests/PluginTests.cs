/*
 * Drives the KeyboardJoin plugin through the stub chainloader and checks what it saves and when
 * its join check says yes: a fresh load binds JoinKey under [Keyboard] with Enter as default, an
 * older KeyboardJoin/JoinKey pair becomes a single JoinKey value with the old key dropped from the
 * file, and only the chosen key joins.
 */
using System.IO;
using BepInEx.Bootstrap;
using KeyboardJoin;
using UnityEngine;
using Xunit;

public class PluginTests : World {
    const string Cfg = Plugin.Guid + ".cfg";

    bool Joins(params KeyCode[] keys) {
        Input.Down.Clear();
        Input.Down.UnionWith(keys);
        return ControllerHandler.Instance.IsPressingKeyBoardButton();
    }

    [Fact]
    public void LoadBindsEnterAndSavesIt() {
        Chainloader.Load<Plugin>(Plugin.Guid);
        Assert.Equal(JoinKey.Enter, Plugin.Key.Value);
        string file = File.ReadAllText(Path.Combine(Folder, Cfg));
        Assert.Contains("[Keyboard]\n# The key that adds a keyboard player.", file);
        Assert.Contains("JoinKey = Enter", file);
    }

    [Theory]
    [InlineData("KeyboardJoin = Off\nJoinKey = Tab", JoinKey.Off)]
    [InlineData("KeyboardJoin = AnyKey\nJoinKey = Tab", JoinKey.AnyKey)]
    [InlineData("KeyboardJoin = On\nJoinKey = F5", JoinKey.Enter)]
    [InlineData("KeyboardJoin = On\nJoinKey = Space", JoinKey.Space)]
    public void OldSettingsAreCarriedOverOnce(string old, JoinKey expected) {
        string path = Write(Cfg, "[Keyboard]\n" + old + "\n");
        Chainloader.Load<Plugin>(Plugin.Guid);
        Assert.Equal(expected, Plugin.Key.Value);
        string file = File.ReadAllText(path);
        Assert.Contains("JoinKey = " + expected, file);
        Assert.DoesNotContain("KeyboardJoin", file);
    }

    [Fact]
    public void OnlyTheChosenKeyJoins() {
        Chainloader.Load<Plugin>(Plugin.Guid);
        // Made after Load, as the host does; its Awake sets the Instance that Joins calls.
        new GameObject("ControllerHandler").AddComponent<ControllerHandler>();

        Plugin.Key.Value = JoinKey.Space;
        Assert.True(Joins(KeyCode.Space));
        Assert.False(Joins(KeyCode.Return));

        Plugin.Key.Value = JoinKey.Enter;
        Assert.True(Joins(KeyCode.KeypadEnter));

        Plugin.Key.Value = JoinKey.AnyKey;
        Assert.True(Joins(KeyCode.Mouse0));
        Assert.False(Joins());

        Plugin.Key.Value = JoinKey.Off;
        Assert.False(Joins(KeyCode.Return, KeyCode.Space, KeyCode.KeypadEnter));
    }
}
