/*
 * Builds the game's first scene in code. It creates a screen-sized canvas holding the WinManager,
 * then standalone objects for analytics, the GameSparks backend, web loading, sound and the
 * LoadAppMediator. Last comes the splash screen, parented under the canvas, with its images and
 * label wired in. Its two logos are read from WinManager.instance's sprites at the very end.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's first scene, built in code as the engine's scene would hold it: the canvas with its window
/// manager, the managers of the game and its services, and the splash screen that starts the game.
/// </summary>
public static class FirstScene {

    public static void Build() {
        GameObject canvas = new GameObject("Canvas");
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.AddComponent<WinManager>();

        GameObject analytics = new GameObject("Analitycs");
        // The Analitycs component is given the GoogleAnalyticsV3 added on the same object.
        analytics.AddComponent<Analitycs>().googleAnalytics = analytics.AddComponent<GoogleAnalyticsV3>();

        new GameObject("GameSparks").AddComponent<GameSparksUnity>();
        new GameObject("WebLoader").AddComponent<WebLoader>();

        GameObject sound = new GameObject("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // Each of the four sound fields gets an AudioSource of its own, all on one object.
        soundManager.clickSource = sound.AddComponent<AudioSource>();
        soundManager.winSource = sound.AddComponent<AudioSource>();
        soundManager.loseSource = sound.AddComponent<AudioSource>();
        soundManager.backSource = sound.AddComponent<AudioSource>();

        new GameObject("LoadAppMediator").AddComponent<LoadAppMediator>();

        GameObject splash = new GameObject("SplashScreen");
        // Passing false keeps the splash's local transform instead of its world position.
        splash.transform.SetParent(canvas.transform, false);
        splash.AddComponent<Image>();
        SplashScreen splashScreen = splash.AddComponent<SplashScreen>();
        splashScreen.gameName = Child(splash, "gameName").AddComponent<Image>();
        splashScreen.loader = Child(splash, "loader").AddComponent<Image>();
        splashScreen.loadingLabel = Child(splash, "loadingLabel").AddComponent<Text>();
        splashScreen.ruLogo = WinManager.instance.sprites["logo_ru"];
        splashScreen.enLogo = WinManager.instance.sprites["logo_en"];
    }

    /// <summary>
    /// Creates an object with the given name, parented under parent and keeping its local
    /// transform.
    /// </summary>
    static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
