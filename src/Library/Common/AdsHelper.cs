/*
 * Wraps the Appodeal SDK to show a bottom banner and non-skippable videos, and to run a caller's
 * callback when a video is watched to the end. Start sets callbacks, permission checks and
 * networks, then initializes the SDK; a banner visibility requested earlier is stored and applied
 * at the end of Start. PlayVideo stores one pending callback, which the close event hands to
 * ThreadHelper's queue and which a scene load discards. The remaining listener methods only log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

namespace Branovia.PotatoBaron.Library.Common
{
    public class AdsHelper : MonoBehaviour, INonSkippableVideoAdListener, IBannerAdListener
    {
        [SerializeField] private string _iosAppodealId;
        [SerializeField] private string _androidAppodealId;

        /// <summary>
        /// One pending callback; a later PlayVideo replaces an earlier one before it fires.
        /// </summary>
        private VideoShownHandler _onVideoShown;
        private volatile ThreadHelper _threadHelper;
        private bool _initialized;
        private bool _bannerVisible;

        private void Start()
        {
            Debug.Log("[AdsHelper] Start : ");

            Appodeal.disableLocationPermissionCheck();
            Appodeal.disableWriteExternalStoragePermissionCheck();
            Appodeal.setNonSkippableVideoCallbacks(this);
            Appodeal.setBannerCallbacks(this);
            // Turns off one ad network by name before initialization.
            Appodeal.disableNetwork("vungle");
            Appodeal.setTabletBanners(false);

            Appodeal.initialize(_androidAppodealId, Appodeal.NON_SKIPPABLE_VIDEO | Appodeal.BANNER, false);

            // Set before SetBannerVisible so the stored state reaches the SDK now.
            _initialized = true;

            SetBannerVisible(_bannerVisible);
        }

        #region Unity functions

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Appodeal.onResume();
            }
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            // Dropped on scene load so a video closed after the scene changes does not call into
            // the old scene.
            _onVideoShown = null;
        }

        #endregion

        public void SetBannerVisible(bool bannerVisible)
        {
            Debug.Log("[AdsHelper] SetBannerVisible : " + bannerVisible);
            // Before Start only the requested state is stored, and Start replays it.
            if (_initialized)
            {
                if (bannerVisible)
                {
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                }
                else
                {
                    Appodeal.hide(Appodeal.BANNER);
                }
            }
            _bannerVisible = bannerVisible;
        }

        public void PlayVideo(VideoShownHandler callback)
        {
            // ThreadHelper is fetched from this GameObject on the first PlayVideo.
            if (_threadHelper == null)
            {
                _threadHelper = GetComponent<ThreadHelper>();
            }
            Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
            _onVideoShown = callback;
        }

        #region INonSkippableVideoAdListener implementation

        public void onNonSkippableVideoLoaded(bool isPrecache)
        {
            Debug.Log("[Appodeal] onNonSkippableVideoLoaded : " + isPrecache);
        }

        public void onNonSkippableVideoFailedToLoad()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFailedToLoad : ");
        }

        public void onNonSkippableVideoShown()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoShown : ");
        }

        public void onNonSkippableVideoFinished()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFinished : ");
        }

        public void onNonSkippableVideoClosed(bool finished)
        {
            Debug.Log("[Appodeal] onNonSkippableVideoClosed : " + finished);
            // Queued on ThreadHelper rather than run inside the SDK callback; the handler fires
            // only for a finished video and is cleared either way, so it runs at most once.
            _threadHelper.Enqueue(() => {
                if (_onVideoShown != null && finished)
                {
                    _onVideoShown();
                }
                _onVideoShown = null;
            });
        }

        #endregion

        #region IBannerAdListener implementation

        public void onBannerLoaded(bool isPrecache)
        {
            Debug.Log("[Appodeal] onBannerLoaded : " + isPrecache);
        }

        public void onBannerFailedToLoad()
        {
            Debug.Log("[Appodeal] onBannerFailedToLoad : ");
        }

        public void onBannerShown()
        {
            Debug.Log("[Appodeal] onBannerShown : ");
        }

        public void onBannerClicked()
        {
            Debug.Log("[Appodeal] onBannerClicked : ");
        }

        #endregion

        public delegate void VideoShownHandler();
    }
}
