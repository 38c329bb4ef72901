/*
 * Builds overlay UI in the game's own style. Cached lookups supply the font, the panel sprite, the
 * MENU layer and the pause camera. MakeCanvas creates a persistent canvas and routes it through
 * Attach, which switches between the pause camera and a plain overlay. Rect, Box, Fill and Text
 * build centred children that take their parent's layer. The colour helpers take player tints from
 * the game's palette, and Hex and Colored turn a colour into TextMeshPro rich-text tags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SFQoL {
    // Shared screen-space overlay helpers for the pause-menu UI scripts.
    internal static class Ui {
        /// <summary>
        /// There is no searched flag for the font, so a failed lookup runs again on every get.
        /// </summary>
        static TMP_FontAsset font;
        static Sprite box;
        /// <summary>
        /// The box sprite is searched for only once; if it is not found, it stays null for the rest
        /// of the session.
        /// </summary>
        static bool boxSearched;
        static Camera menuCam;
        /// <summary>
        /// Uses unscaled time, so the one-second throttle keeps working while timeScale is zero.
        /// </summary>
        static float menuCamSearchAt;

        // The game's own UI face (the "Anton" family matching the pause menu).
        public static TMP_FontAsset Font {
            get {
                if (font == null) {
                    var gm = GameManager.Instance;
                    // The win text's font is preferred; otherwise the first loaded font asset
                    // whose name starts with Anton is used.
                    if (gm != null && gm.winText != null) font = gm.winText.font;
                    if (font == null) {
                        foreach (var f in Resources.FindObjectsOfTypeAll<TMP_FontAsset>())
                            if (f.name.StartsWith("Anton")) { font = f; break; }
                    }
                }
                return font;
            }
        }

        // The game's own rounded panel plate, 9-sliced when it has borders.
        public static Sprite BoxSprite {
            get {
                if (box == null && !boxSearched) {
                    boxSearched = true;
                    // FindObjectsOfTypeAll also returns loaded assets that are not in the scene.
                    // The first sprite named box is used.
                    foreach (var s in Resources.FindObjectsOfTypeAll<Sprite>())
                        if (s.name == "box") { box = s; break; }
                }
                return box;
            }
        }

        // The game's MENU layer, or 31 when it does not exist.
        public static int MenuLayer {
            get {
                int l = LayerMask.NameToLayer("MENU");
                // NameToLayer returns -1 for an undefined name.
                return l >= 0 ? l : 31;
            }
        }

        // Draws the canvas with the pause camera (named Camera_Pause and able to
        // see the MENU layer) while that camera is active, else as a screen-space
        // overlay. The camera is searched for at most once a second.
        public static void Attach(Canvas c) {
            if (c == null) return;
            if (menuCam == null || !menuCam.isActiveAndEnabled) {
                // Example: a search at t=10.2 blocks the next one until t=11.2, and calls in
                // between keep whatever the last search found.
                if (Time.unscaledTime >= menuCamSearchAt) {
                    menuCamSearchAt = Time.unscaledTime + 1f;
                    // Cleared first, so a stale inactive camera is dropped when no match turns up.
                    menuCam = null;
                    foreach (var cam in Camera.allCameras) {
                        if (cam.name != "Camera_Pause") continue;
                        // This checks the MENU layer's bit; with the fallback layer 31, the mask
                        // tested is 1<<31.
                        if ((cam.cullingMask & (1 << MenuLayer)) == 0) continue;
                        menuCam = cam;
                        break;
                    }
                }
            }
            if (menuCam != null && menuCam.isActiveAndEnabled) {
                // The canvas is written only when its mode or camera differs, so calling this
                // every frame does not keep reassigning it.
                if (c.renderMode != RenderMode.ScreenSpaceCamera || c.worldCamera != menuCam) {
                    c.renderMode = RenderMode.ScreenSpaceCamera;
                    c.worldCamera = menuCam;
                    c.planeDistance = 1f;
                }
                return;
            }
            // If the pause camera is missing or inactive, the canvas falls back to an overlay.
            if (c.renderMode != RenderMode.ScreenSpaceOverlay)
                c.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        // Full-screen canvas on the MENU layer, kept across scene loads.
        public static Canvas MakeCanvas(string name, int order) {
            var go = new GameObject(name) { layer = MenuLayer };
            Object.DontDestroyOnLoad(go);
            var c = go.AddComponent<Canvas>();
            // The mode is set to overlay first, so the canvas has a known mode; Attach may then
            // switch it to the pause camera.
            c.renderMode = RenderMode.ScreenSpaceOverlay;
            c.sortingOrder = order;
            Attach(c);
            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            // A match of 0.5 blends width and height scaling; at 3840x2160, for example, the scale
            // factor is 2.
            scaler.matchWidthOrHeight = 0.5f;
            return c;
        }

        public static RectTransform Rect(Transform parent, string name) {
            var go = new GameObject(name, typeof(RectTransform)) { layer = parent.gameObject.layer };
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            // Anchors and pivot are centred, so anchoredPosition is measured from the parent's
            // centre.
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            return rt;
        }

        // Rounded, flat panel (box sprite, 9-sliced) or a flat colour block.
        public static Image Box(Transform parent, string name, Color color, Vector2 pos, Vector2 size,
                                bool rounded = false) {
            var rt = Rect(parent, name);
            rt.anchoredPosition = pos;
            rt.sizeDelta = size;
            var img = rt.gameObject.AddComponent<Image>();
            img.color = color;
            // The image does not take raycasts, so panels never catch clicks meant for the menu
            // beneath.
            img.raycastTarget = false;
            if (rounded && BoxSprite != null) {
                img.sprite = BoxSprite;
                // Slicing is used only when the sprite has borders; without them, the image stays
                // Simple and stretches.
                if (BoxSprite.border.sqrMagnitude > 0f) img.type = Image.Type.Sliced;
            }
            return img;
        }

        // Stretch a child to fill its parent minus a uniform inset.
        public static void Fill(RectTransform rt, float inset) {
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            // Example: an inset of 10 inside a 200x100 parent leaves a 180x80 rect.
            rt.offsetMin = new Vector2(inset, inset);
            rt.offsetMax = new Vector2(-inset, -inset);
        }

        public static TextMeshProUGUI Text(Transform parent, string name, string text, float size,
                                           Color color, TextAlignmentOptions align) {
            var t = Rect(parent, name).gameObject.AddComponent<TextMeshProUGUI>();
            // If no font was found, TextMeshPro keeps its default font.
            if (Font != null) t.font = Font;
            t.fontSize = size;
            t.color = color;
            t.alignment = align;
            // Wrapping is off, so long text runs past the rect instead of breaking onto new lines.
            t.enableWordWrapping = false;
            t.richText = true;
            t.raycastTarget = false;
            t.text = text;
            return t;
        }

        // --- player colours: the same palette every in-game name is drawn with ---
        public static Color PlayerColor(Controller c) {
            if (c != null) {
                // SetColorWhenDamaged.startColor is the player's tint;
                // ControllerHandler.colors is a fallback.
                var sp = c.GetComponentInChildren<SpriteRenderer>();
                // The first SpriteRenderer's own SetColorWhenDamaged is tried first, then any
                // child's, including inactive ones.
                var scd = sp != null ? sp.GetComponent<SetColorWhenDamaged>() : null;
                if (scd == null) scd = c.GetComponentInChildren<SetColorWhenDamaged>(true);
                // An alpha of zero is treated as no tint set; a tint that is found is returned
                // fully opaque.
                if (scd != null && scd.startColor.a > 0f) {
                    var dc = scd.startColor;
                    dc.a = 1f;
                    return dc;
                }
                var handler = ControllerHandler.Instance;
                // This palette fallback returns the colour's alpha unchanged, unlike SlotColor,
                // which forces it to 1.
                if (handler != null && handler.colors != null && c.playerID >= 0 &&
                    c.playerID < handler.colors.Length && handler.colors[c.playerID] != null)
                    return handler.colors[c.playerID].color;
            }
            return Color.white;
        }

        // Slot's colour from the same palette, for a player who has no Controller.
        public static Color SlotColor(int id) {
            var handler = ControllerHandler.Instance;
            if (handler != null && handler.colors != null && id >= 0 && id < handler.colors.Length &&
                handler.colors[id] != null) {
                var c = handler.colors[id].color;
                c.a = 1f;
                return c;
            }
            return Color.white;
        }

        /// <summary>
        /// Each channel is clamped and then truncated: r=0.5 gives 127, which becomes 7F. Alpha is
        /// dropped.
        /// </summary>
        public static string Hex(Color c)
            => "#" + ((int)(Mathf.Clamp01(c.r) * 255f)).ToString("X2")
                   + ((int)(Mathf.Clamp01(c.g) * 255f)).ToString("X2")
                   + ((int)(Mathf.Clamp01(c.b) * 255f)).ToString("X2");

        /// <summary>
        /// The tag only renders where rich text is on, which Text enables.
        /// </summary>
        public static string Colored(string text, Color c) => "<color=" + Hex(c) + ">" + text + "</color>";

        public static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        // --- the menu palette ---
        public static readonly Color Panel = new Color(0.176f, 0.176f, 0.176f);  // 45 45 45
        public static readonly Color Strip = new Color(0.147f, 0.147f, 0.147f);  // 37 37 37
        public static readonly Color Item  = new Color(0.265f, 0.265f, 0.265f);  // 68 68 68
        public static readonly Color Grey  = new Color(0.600f, 0.600f, 0.600f);
    }
}
