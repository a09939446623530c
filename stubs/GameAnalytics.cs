// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): nothing is sent anywhere; each event is
// logged (Debug.Log).
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Error }

    public static class GameAnalytics
    {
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
            Debug.Log("GameAnalytics " + gameEvent);
        }
    }
}
