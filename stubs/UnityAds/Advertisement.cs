// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): ready once initialized, and no
// video is ever served, so Show answers Failed through the result callback. Only a test may set
// another answer, for its own run.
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
        /// <summary>The answer of every Show; the Player never changes it.</summary>
        public static ShowResult answer = ShowResult.Failed;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show(string placementId, ShowOptions options) => options.resultCallback?.Invoke(answer);
    }
}
