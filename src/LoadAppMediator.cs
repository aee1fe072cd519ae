/*
 * Starts the game once and keeps play time and saves in step with the app's lifecycle. StartGame
 * brings up the social and config units, then either gives a new save its starting tips and saves
 * it, or counts a session on an existing save. After that it starts analytics and pushes the map
 * window. Until StartGame has run, Update, pause and quit do nothing.
 */
using UnityEngine;

public class LoadAppMediator : MonoBehaviour {

    public static LoadAppMediator instance;

    bool isStarted;
    float timeDelta;

    /// <summary>
    /// Seconds played over all sessions.
    /// </summary>
    public int gameTime {
        get { return Saves.instance.getGameTime(); }
    }

    public void Awake() {
        instance = this;
    }

    /// <summary>
    /// Only the first call starts the game.
    /// </summary>
    public void StartGame() {
        if (isStarted) {
            return;
        }
        isStarted = true;
        SocialManager.instance.StartUnit();
        ConfigManager.instance.StartUnit();
        if (!Saves.isSaveCreated()) {
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForItem("item_tip_hide_two"), ConfigManager.tipHideTwoStartCount());
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForItem("item_tip_refresh"), ConfigManager.tipRefreshStartCount());
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForItem("item_tip_skip"), ConfigManager.tipSkipStartCount());
            Saves.instance.save();
        } else {
            Saves.instance.addSessionNumber(1);
        }
        Analitycs.StartSession();
        WinManager.instance.PushWin(WinType.WinTypeMap, 0);
    }

    public void Update() {
        if (!isStarted) {
            return;
        }
        timeDelta += Time.deltaTime;
        if (timeDelta >= 1) {
            // Whole seconds go to the saves and the fraction carries over; e.g. 1.4 s adds 1 and
            // keeps 0.4 for the next frame.
            int seconds = (int)timeDelta;
            Saves.instance.addGameTime(seconds);
            timeDelta -= seconds;
        }
    }

    public void OnApplicationPause(bool pause) {
        if (!isStarted) {
            return;
        }
        // Pause writes the saves and stops the analytics session; resume starts a new session and
        // asks for new configs.
        if (pause) {
            Saves.instance.save();
            Analitycs.StopSession();
        } else {
            Analitycs.StartSession();
            ConfigManager.instance.ReloadNewConfigs();
        }
    }

    public void OnApplicationQuit() {
        if (isStarted) {
            Saves.instance.save();
        }
    }
}
