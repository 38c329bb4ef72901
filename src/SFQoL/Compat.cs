/*
 * Finds another BepInEx plugin, registered under the GUID stickfight.stickrounds, and reads static
 * boolean members from its types by reflection. Lookups are cached in static fields and are
 * retried while the plugin is missing during the first frame. Once a lookup is settled it is never
 * repeated. Each public property returns false when a member is missing, is not a bool, or throws
 * when read.
 */
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using InControl;
using UnityEngine;

namespace SFQoL {
    // External-plugin probes, kept as reflection so the suite works with or
    // without Stick Rounds installed.
    internal static class Compat {
        /// <summary>
        /// Set once the RoundsMode lookup is settled, whether or not the type was found.
        /// </summary>
        static bool searched;
        static FieldInfo roundsActive;
        static PropertyInfo roundsArmed;
        static FieldInfo cardPicking;
        static bool cardSearched;

        /// <summary>
        /// Returns null when the plugin is not registered or has no Instance; otherwise it resolves
        /// the full type name inside that plugin's assembly.
        /// </summary>
        static Type RoundsType(string name) {
            if (!Chainloader.PluginInfos.TryGetValue("stickfight.stickrounds", out PluginInfo info)
                || info.Instance == null) return null;
            return info.Instance.GetType().Assembly.GetType(name);
        }

        static void Find() {
            if (searched) return;
            Type t = RoundsType("StickRounds.RoundsMode");
            // Example: if the type is missing at frame 1, the flag stays false and the next call
            // searches again. From frame 2 on, a missing type settles the search for good.
            searched = t != null || Time.frameCount > 1; // retry until the plugin loads (order-safe)
            if (t == null) return;
            const BindingFlags f = BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic;
            roundsActive = t.GetField("Active", f);
            roundsArmed = t.GetProperty("Armed", f);
        }

        public static bool Rounds {
            get {
                Find();
                try {
                    // Armed is checked before Active, and either one being true is enough; a
                    // non-bool value makes the cast throw, which yields false.
                    if (roundsArmed != null && (bool)roundsArmed.GetValue(null, null)) return true;
                    if (roundsActive != null && (bool)roundsActive.GetValue(null)) return true;
                }
                catch { }
                return false;
            }
        }

        // Stick Rounds' card-choice screen is open.
        public static bool CardScreen {
            get {
                if (!cardSearched) {
                    Type t = RoundsType("StickRounds.CardPick");
                    // Uses the same settling rule as Find, tracked by its own flag.
                    cardSearched = t != null || Time.frameCount > 1;
                    if (t != null)
                        cardPicking = t.GetField("Picking", BindingFlags.Public | BindingFlags.Static |
                                                            BindingFlags.NonPublic);
                }
                try { return cardPicking != null && (bool)cardPicking.GetValue(null); }
                catch { return false; }
            }
        }

        // Active rounds match, outside the menu.
        public static bool RoundsMatch {
            get {
                Find();
                try {
                    // Unlike Rounds, this ignores Armed and also requires that the game has left
                    // the menu.
                    return roundsActive != null && (bool)roundsActive.GetValue(null) && !GameManager.stillInMenu;
                }
                catch { return false; }
            }
        }

        // A bot device, recognised by its type name.
        public static bool IsBotDevice(InputDevice d) => d != null && d.GetType().Name == "BotDevice";
    }
}
