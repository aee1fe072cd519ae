// Stand-in for the Google Analytics plugin's component (GoogleAnalyticsV3): prints each call and
// sends nothing.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("GoogleAnalyticsV3.StartSession");
    }

    public void StopSession()
    {
        Debug.Log("GoogleAnalyticsV3.StopSession");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalyticsV3.LogEvent " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
