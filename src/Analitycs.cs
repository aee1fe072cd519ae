/*
 * Static front for the analytics libraries: Awake stores the scene component in a static field,
 * and the static methods then forward session starts, session stops and events through it to
 * Flurry, Google Analytics and AppsFlyer.
 */
using UnityEngine;

public class Analitycs : MonoBehaviour {

    public GoogleAnalyticsV3 googleAnalytics;
    static Analitycs instanse;

    public void Awake(){
        instanse = this;
    }

    /// <summary>
    /// Awake must have run first; otherwise instanse is null and the Google Analytics call throws.
    /// </summary>
    public static void StartSession(){
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.StartSession("FLURRY_KEY_PLACEHOLDER_1","FLURRY_KEY_PLACEHOLDER_2");

        instanse.googleAnalytics.StartSession();
        AppsFlyer.setAppsFlyerKey("APPSFLYER_KEY_PLACEHOLDER");
        AppsFlyer.trackAppLaunch();
    }

	public static void StopSession () {
        instanse.googleAnalytics.StopSession();
	}

    public static void sendEsepesialyEvent(string name, string value)
    {
        AppsFlyer.trackEvent(name, value);
    }

    /// <summary>
    /// Every event carries the current level under "lvl". An empty secondParamName sends only that
    /// key to Flurry, but Google Analytics receives secondParam either way. A secondParamName of
    /// "lvl" makes Add throw, because that key already exists.
    /// </summary>
    public static void  senEvent(string name, string secondParamName = "", string secondParam = ""){
        

            System.Collections.Generic.Dictionary<string, string> flurryParams = new System.Collections.Generic.Dictionary<string, string>()
                {
                    {"lvl", Saves.instance.getLevel().ToString() }
                };

            if (secondParamName.Length > 0)
            {
                flurryParams.Add(secondParamName, secondParam);
            }

            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(name, flurryParams);
            instanse.googleAnalytics.LogEvent(name, Saves.instance.getLevel().ToString(), secondParam, 0);
    }
}
