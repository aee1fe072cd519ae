/*
 * Windows are pushed as prefab instances under this object and popped by PullWin, which destroys
 * the top window and reactivates the one below. At Awake every sprite under Resources/Sprites is
 * loaded and kept by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stack of windows on the canvas. Only the top window is shown; the ones below are hidden
/// until it is removed.
/// </summary>
public class WinManager : MonoBehaviour {

    public static WinManager instance;

    public static bool isLongScreen {
        // True when the screen is taller than 16:9; e.g. 1080×2340 gives 2.17, which is above
        // 1.78.
        get { return (float)Screen.height / (float)Screen.width > 16.0f / 9.0f; }
    }

    public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    static Dictionary<WinType, string> winPrefabs = new Dictionary<WinType, string>() {
        { WinType.WinTypeMap, "Prefabs/Map" },
        { WinType.WinTypeOffer, "Prefabs/OfferWin" },
        { WinType.WinTypeShop, "Prefabs/ShopWin" },
        { WinType.WinTypeResult, "Prefabs/ResultWin" },
        { WinType.WinTypeEventTask, "Prefabs/EventWin" },
        { WinType.WinTypeLevelUp, "Prefabs/LevelUp" },
        { WinType.WinQuestion, "Prefabs/FirstTypeQuiz" }
    };

    List<GameObject> wins = new List<GameObject>();

    public void Awake() {
        instance = this;
        foreach (Sprite sprite in Resources.LoadAll<Sprite>("Sprites")) {
            // A later sprite with the same name replaces an earlier one.
            sprites[sprite.name] = sprite;
        }
    }

    public GameObject getPrefab(string path) {
        return Resources.Load(path) as GameObject;
    }

    public GameObject PushWin(WinType type, float delay) {
        // The type must have an entry in winPrefabs, or the lookup throws.
        GameObject win = Instantiate(getPrefab(winPrefabs[type])) as GameObject;
        win.transform.SetParent(transform, false);
        if (wins.Count > 0) {
            GameObject below = getCurreintWin();
            // The window below is told it is no longer active before it is hidden.
            below.GetComponent<Window>().dontActive();
            below.SetActive(false);
        }
        wins.Add(win);
        return win;
    }

    public void PullWin() {
        GameObject top = getCurreintWin();
        wins.RemoveAt(wins.Count - 1);
        Destroy(top);
        // This needs a window left below the removed one, since the new top is read straight after
        // the removal.
        getCurreintWin().SetActive(true);
        ActiveCurrent();
    }

    public void goToBackWin() {
        PullWin();
    }

    public GameObject getCurreintWin() {
        return wins[wins.Count - 1];
    }

    public void ActiveCurrent() {
        getCurreintWin().GetComponent<Window>().active();
    }
}
