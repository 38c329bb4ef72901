using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using InControl;
using UnityEngine;

namespace KeyboardJoin {
    // The key that lets a keyboard player join: one key from this list, any key,
    // or none at all.
    public enum JoinKey { Enter, Space, Tab, Backspace, RightShift, AnyKey, Off }

    [BepInPlugin(Guid, Name, Version)]
    public class Plugin : BaseUnityPlugin {
        public const string Guid = "stickfight.keyboardjoinkey";
        public const string Name = "Keyboard Join Key";
        public const string Version = "1.0.0";

        internal static ConfigEntry<JoinKey> Key;

        void Awake() {
            // The previous build split this across two settings; carry them over
            // once so upgrading does not reset a disabled join or a remap.
            string old = SFQoL.QolConfig.Old(Config, "Keyboard", "KeyboardJoin");
            string oldKey = SFQoL.QolConfig.Old(Config, "Keyboard", "JoinKey");
            // An old join setting of Off or AnyKey overrides any old key, since the new setting
            // holds both in one value.
            if (old == "Off" || old == "AnyKey") SFQoL.QolConfig.SetOld(Config, "Keyboard", "JoinKey", old);
            else if (oldKey != null && System.Array.IndexOf(System.Enum.GetNames(typeof(JoinKey)), oldKey) < 0)
                // A key this list does not offer falls back to Enter.
                SFQoL.QolConfig.SetOld(Config, "Keyboard", "JoinKey", JoinKey.Enter.ToString());

            // Bind must come after SetOld so the carried value is read in, and before DropOld so
            // it is saved under the new name.
            Key = Config.Bind("Keyboard", "JoinKey", JoinKey.Enter,
                "The key that adds a keyboard player. " +
                "AnyKey: any key or click (the game's normal behaviour). Off: no keyboard player.");

            SFQoL.QolConfig.DropOld(Config);
            new Harmony(Guid).PatchAll(typeof(Plugin).Assembly);
            Logger.LogInfo(Name + " " + Version + " loaded.");
        }

        internal static KeyCode Code(JoinKey k) {
            switch (k) {
                case JoinKey.Enter: return KeyCode.Return;
                case JoinKey.Space: return KeyCode.Space;
                case JoinKey.Tab: return KeyCode.Tab;
                case JoinKey.Backspace: return KeyCode.Backspace;
                case JoinKey.RightShift: return KeyCode.RightShift;
                // AnyKey and Off map to None; the patch handles AnyKey earlier, so None here means
                // no key joins.
                default: return KeyCode.None;
            }
        }
    }

    // The check the game uses to tell whether a keyboard player wants to join.
    [HarmonyPatch(typeof(ControllerHandler), "IsPressingKeyBoardButton")]
    static class KeyboardPressPatch {
        static bool Prefix(ref bool __result) {
            JoinKey key = Plugin.Key.Value;
            // Returning true runs the original check unchanged.
            if (key == JoinKey.AnyKey) return true; // the game's "any key or click"

            KeyCode code = Plugin.Code(key);
            // Off gives None, so the result is always false and no keyboard player can join.
            __result = code != KeyCode.None && (Input.GetKeyDown(code)
                || (key == JoinKey.Enter && Input.GetKeyDown(KeyCode.KeypadEnter))); // Enter's usual twin
            return false; // skip the original
        }
    }
}
