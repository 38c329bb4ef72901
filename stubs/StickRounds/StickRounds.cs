// Stand-in for the Stick Rounds plugin, which the suite probes by reflection: its plugin class
// and, in the same assembly, the static flags the probes read.
using BepInEx;

namespace StickRounds {
    [BepInPlugin("stickfight.stickrounds", "Stick Rounds", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }

    public static class RoundsMode {
        public static bool Active;
        public static bool Armed { get; set; }
    }

    public static class CardPick {
        public static bool Picking;
    }
}
