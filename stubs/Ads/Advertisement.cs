// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is always ready and is
// reported as watched to the end when shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string zoneId)
        {
            return true;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            options.resultCallback(ShowResult.Finished);
        }
    }
}
