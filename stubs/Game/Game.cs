// Stand-in for the game's own classes that the plugin patches or reads; the host program makes them.
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class ControllerHandler : MonoBehaviour {
    public static ControllerHandler Instance;
    public Material[] colors;

    void Awake() { Instance = this; }

    // The game's own join check: any key or click. Not inlined, so the Harmony patch is seen.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPressingKeyBoardButton() => Input.anyKeyDown;
}

public class GameManager : MonoBehaviour {
    public static GameManager Instance;
    public static bool stillInMenu;
    public TextMeshProUGUI winText;

    void Awake() { Instance = this; }
}

public class Controller : MonoBehaviour {
    public int playerID;
}

public class SetColorWhenDamaged : MonoBehaviour {
    public Color startColor;
}

// An AI player's input device.
public class BotDevice : InControl.InputDevice { }

namespace InControl {
    public class InputDevice { }
}
