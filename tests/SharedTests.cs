/*
 * Checks the SFQoL helpers against the stub world: the saved on/off switch, the probes that read
 * Stick Rounds' static flags only once its plugin is in the chainloader table, bot-device
 * detection, and the Ui builders for canvases, boxes, text and player colours. Each test builds
 * only the objects and layers it needs.
 */
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using SFQoL;
using StickRounds;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SharedTests : World {
    [Fact]
    public void EnabledReadsTheSavedSwitch() {
        // An empty file gives true, the default; Enabled = false under [Overlay] gives false, so
        // the switch is the key Enabled in the named section.
        Assert.True(QolConfig.Enabled(new ConfigFile(Write("a.cfg", "")), "Overlay", "d").Value);
        Assert.False(QolConfig.Enabled(new ConfigFile(Write("b.cfg", "[Overlay]\nEnabled = false\n")), "Overlay", "d").Value);
    }

    [Fact]
    public void ProbesAreFalseWithoutStickRounds() {
        RoundsMode.Active = RoundsMode.Armed = CardPick.Picking = true;
        Time.frameCount = 5;
        Assert.False(Compat.Rounds || Compat.RoundsMatch || Compat.CardScreen);
    }

    [Fact]
    public void ProbesFollowStickRoundsFlags() {
        Chainloader.Load<StickRounds.Plugin>("stickfight.stickrounds");
        // Armed alone makes Rounds true but not RoundsMatch; RoundsMatch needs Active and turns
        // false while stillInMenu is set, when Rounds stays true.
        RoundsMode.Armed = true;
        Assert.True(Compat.Rounds);
        Assert.False(Compat.RoundsMatch);

        RoundsMode.Armed = false;
        RoundsMode.Active = true;
        Assert.True(Compat.RoundsMatch);
        GameManager.stillInMenu = true;
        Assert.False(Compat.RoundsMatch);
        Assert.True(Compat.Rounds);

        Assert.False(Compat.CardScreen);
        CardPick.Picking = true;
        Assert.True(Compat.CardScreen);
    }

    [Fact]
    public void AnEarlyMissIsRetriedButALateOneSettles() {
        RoundsMode.Active = CardPick.Picking = true;
        // A miss on frame 1 is looked up again on frame 2, once the plugin is loaded; after Reset,
        // a miss first seen on frame 2 is kept even after the plugin loads.
        Time.frameCount = 1;
        Assert.False(Compat.Rounds || Compat.CardScreen);
        Chainloader.Load<StickRounds.Plugin>("stickfight.stickrounds");
        Time.frameCount = 2;
        Assert.True(Compat.Rounds && Compat.CardScreen);

        Reset();
        RoundsMode.Active = true;
        Time.frameCount = 2;
        Assert.False(Compat.Rounds);
        Chainloader.Load<StickRounds.Plugin>("stickfight.stickrounds");
        Assert.False(Compat.Rounds);
    }

    [Fact]
    public void BotDevicesAreKnownByName() {
        Assert.True(Compat.IsBotDevice(new BotDevice()));
        Assert.False(Compat.IsBotDevice(new InControl.InputDevice()));
        Assert.False(Compat.IsBotDevice(null));
    }

    [Fact]
    public void CanvasUsesTheActivePauseCameraThatSeesMenu() {
        LayerMask.Layers["MENU"] = 5;
        var blind = new GameObject("Camera_Pause").AddComponent<Camera>();
        // A mask of 1 sees only layer 0, not MENU (layer 5), so this camera is passed over and the
        // canvas stays a screen overlay.
        blind.cullingMask = 1;
        var canvas = Ui.MakeCanvas("Overlay", 10);
        Assert.Equal(5, canvas.gameObject.layer);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);

        var cam = new GameObject("Camera_Pause").AddComponent<Camera>();
        cam.cullingMask = 1 << 5;
        Ui.Attach(canvas);
        // At unscaledTime 0 the new camera is not picked yet; after the clock moves to 1 s, the
        // next Attach switches to camera mode with it.
        Assert.Null(canvas.worldCamera); // searched again only a second later
        Time.unscaledTime = 1f;
        Ui.Attach(canvas);
        Assert.Equal(RenderMode.ScreenSpaceCamera, canvas.renderMode);
        Assert.Same(cam, canvas.worldCamera);

        // Disabling the camera returns the canvas to overlay mode without the clock moving, so
        // losing the camera is not held back by the one-second wait.
        cam.enabled = false;
        Ui.Attach(canvas);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
    }

    [Theory]
    [InlineData(8f, Image.Type.Sliced)]
    [InlineData(0f, Image.Type.Simple)]
    public void RoundedBoxSlicesOnlyABorderedSprite(float border, Image.Type type) {
        // The sprite is found by its name "box" among the objects made; border 8 gives a Sliced
        // image, border 0 a Simple one, and a box made without the last argument has no sprite.
        var sprite = new Sprite { name = "box", border = new Vector4(border, border, border, border) };
        var canvas = Ui.MakeCanvas("Overlay", 0);
        var box = Ui.Box(canvas.transform, "Panel", Ui.Panel, Vector2.zero, Vector2.one, true);
        Assert.Same(sprite, box.sprite);
        Assert.Equal(type, box.type);
        Assert.False(box.raycastTarget);
        Assert.Null(Ui.Box(canvas.transform, "Flat", Ui.Panel, Vector2.zero, Vector2.one).sprite);
    }

    [Theory]
    [InlineData(true, "Win SDF")]
    [InlineData(false, "Anton SDF")]
    public void TextTakesTheGameFontAndTheParentLayer(bool winFont, string font) {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.winText = new GameObject("Win").AddComponent<TextMeshProUGUI>();
        if (winFont) gm.winText.font = new TMP_FontAsset { name = "Win SDF" };
        new TMP_FontAsset { name = "Anton SDF" };
        var canvas = Ui.MakeCanvas("Overlay", 0);
        Assert.Equal(31, canvas.gameObject.layer); // no MENU layer
        var text = Ui.Text(canvas.transform, "Label", "hi", 20f, Color.white, TextAlignmentOptions.Center);
        Assert.Equal(font, text.font.name);
        Assert.Equal(31, text.gameObject.layer);
    }

    [Fact]
    public void PlayerColourIsTheTintElseThePaletteElseWhite() {
        var player = new GameObject("Player").AddComponent<Controller>();
        var body = new GameObject("Body");
        body.transform.SetParent(player.transform, false);
        body.AddComponent<SpriteRenderer>();
        var tint = body.AddComponent<SetColorWhenDamaged>();
        tint.startColor = new Color(0.5f, 0f, 1f, 0.4f);
        Assert.Equal(new Color(0.5f, 0f, 1f), Ui.PlayerColor(player));
        // The tint's alpha 0.4 is dropped; 0.5 gives 7F, that is 127, so 0.5 × 255 = 127.5 is not
        // rounded up.
        Assert.Equal("<color=#7F00FF>x</color>", Ui.Colored("x", Ui.PlayerColor(player)));

        // An all-zero tint gives white; with a palette, the player, ID 0, takes colors[0] with its
        // alpha 0.5 dropped, and slot 1, past the one-entry palette, gives white.
        tint.startColor = default;
        Assert.Equal(Color.white, Ui.PlayerColor(player));
        new GameObject("ControllerHandler").AddComponent<ControllerHandler>().colors =
            new[] { new Material { color = new Color(0f, 1f, 0f, 0.5f) } };
        Assert.Equal("#00FF00", Ui.Hex(Ui.PlayerColor(player)));
        Assert.Equal(new Color(0f, 1f, 0f), Ui.SlotColor(0));
        Assert.Equal(Color.white, Ui.SlotColor(1));
    }
}
