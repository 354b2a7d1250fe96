// Stand-in for the ad network (UnityEngine.Advertisements): nothing is shown or fetched; it keeps
// which ads were shown. The rewarded video is ready only when a test makes it so.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>host: placements with an ad ready; the interstitial "video" always is.</summary>
        public static readonly HashSet<string> readyPlacements = new HashSet<string> { "video" };
        /// <summary>host: how the next ad shown ends.</summary>
        public static ShowResult nextResult { get; set; } = ShowResult.Finished;
        /// <summary>host: every placement shown, in order.</summary>
        public static readonly List<string> shown = new List<string>();

        public static bool IsReady(string placementId) { return readyPlacements.Contains(placementId); }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            ShowResult result = IsReady(placementId) ? nextResult : ShowResult.Failed;
            if (result != ShowResult.Failed) shown.Add(placementId);
            Debug.Log("Ad " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
