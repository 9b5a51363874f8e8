// Stand-in for the native SDK's ad side: com.garvemex.gsdk.ad.AdModule, the banner and feed objects
// it creates, and the ad backend's com.garvemex.gsdk.backend.oppo.OppoFeedAd / OppoBackend. There is
// no ad network: every ad shows and closes at once, and a rewarded video is watched to the end
// (its reward, complete and close callbacks run). Each ad call is logged with its placement.
using UnityEngine;

namespace com.garvemex.gsdk.ad
{
    /// <summary>The ad object passed to listener callbacks.</summary>
    public class AdInfo
    {
        public string loc;

        public AdInfo(string loc) => this.loc = loc;
    }

    public class AdModule
    {
        private static readonly AdModule _instance = new AdModule();

        public static void init(AdInitParam param, object activity) => Debug.Log("Ad: init, channel " + param.channel);

        public static AdModule getInstance() => _instance;

        public static void closeAutoAd() => Debug.Log("Ad: auto feed closed");

        public static void autoRunFeed(string loc, int interval, float width, float height, AndroidJavaProxy listener)
        {
            Debug.Log($"Ad: auto feed '{loc}' every {interval}s");
            listener.Invoke("onSuccess", new object[] { 0, "ok" });
        }

        public void prepareAllVideoAd() => Debug.Log("Ad: videos prepared");

        public void showSplashAd(string loc, AndroidJavaProxy listener) => Show($"splash '{loc}' shown", loc, listener);

        public void showFullscreenVideo(string loc, AndroidJavaProxy listener) =>
            Show($"fullscreen video '{loc}' shown", loc, listener, "onAdComplete");

        public void showRewardVideo(string loc, AndroidJavaProxy listener) =>
            Show($"rewarded video '{loc}' watched", loc, listener, "onAdVerify", "onAdComplete");

        /// <summary>The ad shows, runs its callbacks in order and closes.</summary>
        private static void Show(string what, string loc, AndroidJavaProxy listener, params string[] callbacks)
        {
            Debug.Log("Ad: " + what);
            var ad = new AdInfo(loc);
            listener.Invoke("onAdShow", new object[] { ad });
            foreach (var callback in callbacks)
                listener.Invoke(callback, callback == "onAdVerify" ? new object[] { ad, true } : new object[] { ad });
            listener.Invoke("onAdClose", new object[] { ad });
        }

        public BannerAd createBanner(string loc, AndroidJavaProxy listener) => new BannerAd(loc, listener);

        public FeedAd createFeed(string loc, AndroidJavaProxy listener) => new FeedAd(loc, listener);
    }

    /// <summary>A banner or feed ad placed on screen: load, show and hide answer at once.</summary>
    public class BannerAd
    {
        private readonly string _kind;
        private readonly AdInfo _ad;
        private readonly AndroidJavaProxy _listener;

        public BannerAd(string loc, AndroidJavaProxy listener) : this("banner", loc, listener) { }

        protected BannerAd(string kind, string loc, AndroidJavaProxy listener)
        {
            _kind = kind;
            _ad = new AdInfo(loc);
            _listener = listener;
        }

        protected string loc => _ad.loc;

        public virtual void loadAd(float width, float height) => Answer("loaded", "onAdLoaded");
        public void showAd(float x, float y) => Answer("shown", "onAdShow");
        public void hideAd() => Answer("closed", "onAdClose");

        private void Answer(string what, string callback)
        {
            Debug.Log($"Ad: {_kind} '{_ad.loc}' {what}");
            _listener.Invoke(callback, new object[] { _ad });
        }
    }

    public class FeedAd : BannerAd
    {
        private float _adHeight;

        public FeedAd(string loc, AndroidJavaProxy listener) : base("feed", loc, listener) { }

        public void init(int type, bool isCloseButtonInLeft, bool isCloseButtonClickToWatchAd, bool isShowWatchAdButton,
            int delay)
        {
        }

        public void init(int reportAdShow)
        {
        }

        /// <summary>The whole screen's height.</summary>
        public float getWindowHeight() => Screen.height;

        /// <summary>The height the feed was last loaded with.</summary>
        public float getAdHeight() => _adHeight;

        public override void loadAd(float width, float height)
        {
            _adHeight = height;
            base.loadAd(width, height);
        }

        public void onClickBack() => Debug.Log($"Ad: feed '{loc}' back pressed");
    }
}

namespace com.garvemex.gsdk.backend.oppo
{
    public class OppoFeedAd
    {
        public static void setIsAutoRun(bool isAuto) => Debug.Log("Ad: auto feed " + (isAuto ? "on" : "off"));
    }

    public class OppoBackend
    {
        public static void oppoAdAccess() => Debug.Log("Ad: backend access");
    }
}
