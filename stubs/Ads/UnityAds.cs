// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): not the SDK, and no ad is shown or
// paid for. One rewarded video is ready at the start; after one is shown the next is ready 30 s
// of game time later. Show reports what the viewer did (Host.viewer) on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static double readyAt;

        internal static void Reset()
        {
            readyAt = 0;
        }

        public static bool IsReady(string placementId)
        {
            return Host.time >= readyAt;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            readyAt = Host.time + 30;
            ShowResult result = Host.viewer;
            Host.Later(() => showOptions.resultCallback(result));
        }
    }
}
