// Stand-in for the AppsFlyer plugin (AppsFlyer): prints each call and sends nothing.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer.trackAppLaunch");
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        Debug.Log("AppsFlyer.trackEvent " + eventName + " " + eventValue);
    }
}
