// Stand-in for the GameAnalytics SDK for Unity (GameAnalyticsSDK), written from how this code calls it:
// it prints what it is sent; with no server its command centre never updates and answers its defaults.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Never raised: there is no command centre server.
#pragma warning disable CS0067
        public static event Action OnCommandCenterUpdatedEvent;
#pragma warning restore CS0067

        public static void Initialize() { Debug.Log("GameAnalytics.Initialize"); }

        public static void NewDesignEvent(string eventName) { Debug.Log("GameAnalytics.NewDesignEvent " + eventName); }

        public static string GetCommandCenterValueAsString(string key, string defaultValue) => defaultValue;
    }
}
