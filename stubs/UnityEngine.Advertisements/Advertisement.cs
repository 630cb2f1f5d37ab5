// A stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: NOT the real thing.
// It serves no ads. It prints each ad it "shows" and each banner shown or hidden.
// A placement is ready only after Load, and no longer once it was shown, until it is loaded again.
// A shown ad reports Advertisement.NextShowResult (Finished, "watched to the end", unless a test
// sets it to Skipped or Failed; the value stays until it is set again).
// Only the members the game's AdsManager calls are here, shaped on the Unity Ads API.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed, Skipped, Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // The result every shown ad reports.
        public static ShowResult NextShowResult = ShowResult.Finished;

        private static readonly HashSet<string> loaded = new HashSet<string>();

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Print("initialized, game id " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static void Load(string placementId)
        {
            if (!isInitialized)
            {
                Print("cannot load '" + placementId + "': not initialized");
                return;
            }
            loaded.Add(placementId);
        }

        public static bool IsReady(string placementId)
        {
            return loaded.Contains(placementId);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result;
            if (loaded.Remove(placementId))
            {
                result = NextShowResult;
                Print("showing ad '" + placementId + "': " + result);
            }
            else
            {
                result = ShowResult.Failed;
                Print("ad '" + placementId + "' is not ready: " + result);
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        public static class Banner
        {
            private static bool isShown;

            public static void Show(string placementId)
            {
                if (!isInitialized)
                {
                    Print("cannot show banner '" + placementId + "': not initialized");
                    return;
                }
                isShown = true;
                Print("banner '" + placementId + "' shown");
            }

            public static void Hide()
            {
                if (!isShown)
                {
                    return;
                }
                isShown = false;
                Print("banner hidden");
            }
        }

        private static void Print(string message)
        {
            Console.WriteLine("[Unity Ads stand-in] " + message);
        }
    }
}
