// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): nothing is sent anywhere; each event is
// logged (Debug.Log) and kept in GameAnalytics.Events, in the order the game raised them.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Error }

    public static class GameAnalytics
    {
        // "design: <eventName>" or "error: <severity>: <message>"
        public static readonly List<string> Events = new List<string>();

        public static void Initialize()
        {
            Debug.Log("GameAnalytics: initialized");
        }

        public static void NewDesignEvent(string eventName)
        {
            Add("design: " + eventName);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Add("error: " + severity + ": " + message);
        }

        static void Add(string gameEvent)
        {
            Events.Add(gameEvent);
            Debug.Log("GameAnalytics " + gameEvent);
        }
    }
}
