// Stand-in for Unity Ads (UnityEngine.Advertisements): there is no ad network here, so no ad is ever ready or shown;
// a Show call answers its callback with ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId) { }
        public static bool IsReady(string placementId) { return false; }
        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
