/*
 * Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api) and its missing video listener. No ad
 * is played: showing a non-skippable video reports it loaded, shown, finished and closed as
 * finished to the registered listener at once, and banner show and hide are logged and the show
 * reported to the banner listener.
 */
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded(bool isPrecache);

        void onNonSkippableVideoFailedToLoad();

        void onNonSkippableVideoShown();

        void onNonSkippableVideoFinished();

        void onNonSkippableVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int NON_SKIPPABLE_VIDEO = 256;

        private static INonSkippableVideoAdListener _videoListener;
        private static IBannerAdListener _bannerListener;

        /// <summary>
        /// Whether a banner is on screen, for the host's screen view.
        /// </summary>
        public static bool BannerVisible { get; private set; }

        public static void disableLocationPermissionCheck() {}

        public static void disableWriteExternalStoragePermissionCheck() {}

        public static void disableNetwork(string network) {}

        public static void setTabletBanners(bool value) {}

        public static void onResume() {}

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
            _videoListener = listener;
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            _bannerListener = listener;
        }

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Debug.Log("[Appodeal stand-in] initialize: types=" + adTypes);
        }

        public static bool show(int adTypes)
        {
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0)
            {
                Debug.Log("[Appodeal stand-in] video played");
                _videoListener?.onNonSkippableVideoLoaded(false);
                _videoListener?.onNonSkippableVideoShown();
                _videoListener?.onNonSkippableVideoFinished();
                _videoListener?.onNonSkippableVideoClosed(true);
            }
            if ((adTypes & (BANNER | BANNER_BOTTOM)) != 0)
            {
                Debug.Log("[Appodeal stand-in] banner shown");
                BannerVisible = true;
                _bannerListener?.onBannerLoaded(false);
                _bannerListener?.onBannerShown();
            }
            return true;
        }

        public static void hide(int adTypes)
        {
            Debug.Log("[Appodeal stand-in] banner hidden");
            BannerVisible = false;
        }
    }
}
