// Stand-in for Unity Ads: no ad network here, so no ad is ever ready and any show fails.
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
        public static void Initialize(string gameId, bool testMode) { Debug.Log("Ads: initialized (" + gameId + ", test mode " + testMode + "); no ad network available"); }
        public static bool IsReady(string placementId) { return false; }
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ads: cannot show '" + placementId + "': no ad available");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
