// Stand-in for the Appodeal ads plug-in (AppodealAds.Unity.Api / .Common), rewarded videos only:
// cache() loads an ad at once, show() plays it at once (shown, finished(1, placement),
// closed(true)) and uses it up until the next cache(). The other calls are accepted and do nothing.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    // Every ad here is a rewarded video, whatever ad type is passed.
    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        static IRewardedVideoAdListener listener;
        static bool loaded;

        public static void initialize(string appKey, int adType) { }
        public static void disableLocationPermissionCheck() { }
        public static void setAutoCache(int adType, bool autoCache) { }
        public static void onResume() { }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            Appodeal.listener = listener;
        }

        public static void cache(int adType)
        {
            loaded = true;
            if (listener != null) listener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adType)
        {
            return loaded;
        }

        public static bool isPrecache(int adType)
        {
            return loaded;
        }

        // The listener re-caches from inside its callbacks, so the ad is used up before they run.
        public static bool show(int adType, string placement)
        {
            if (!loaded) return false;
            loaded = false;
            IRewardedVideoAdListener current = listener;
            if (current != null)
            {
                current.onRewardedVideoShown();
                current.onRewardedVideoFinished(1, placement);
                current.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}
