/*
 * Bridges a Unity game to a native Android SDK through Unity's JNI helpers. Static methods build
 * Java parameter objects, move onto the Android main thread through the current activity's
 * runOnUiThread, and call static or singleton methods on cached Java class handles. Results come
 * back through AndroidJavaProxy listener subclasses that implement Java callback interfaces and
 * forward to C# delegates such as Success and Fail. init must run first, because it fills the
 * class handles that most other calls dereference. Native banner and feed ads are kept in static
 * hashtables under generated string keys, which later load, show and close calls look up.
 */
using System.Collections;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LWSDK
{
    /// <summary>
    /// All members are static, so every caller shares the same cached Java class handles and ad
    /// tables.
    /// </summary>
    public class UnityWrapper
    {
        /// <summary>
        /// Set by init and dereferenced by login, the report calls and the update and sign checks,
        /// so init must have run before any of them.
        /// </summary>
        private static AndroidJavaClass _LWSDKClass;
        /// <summary>
        /// Set by init; used for the ad module singleton returned by getInstance and for the static
        /// autoRunFeed and closeAutoAd calls.
        /// </summary>
        private static AndroidJavaClass _AdModuleClass;
        private static AndroidJavaClass _BasicAPIClass;

        /// <summary>
        /// Caches the Java class handles, fills an init-parameter object and an ad-parameter object
        /// from the arguments, then queues both native init calls on the UI thread. The returned
        /// task completes with true once both calls have run there. The caller's thread is not
        /// blocked, so awaiting the task is how a caller knows the native side has been
        /// initialised.
        /// </summary>
        public static Task init(string chn, bool debug, string host, string debugHost, string resourceHost, string oppoAppId, string oppoAppsecret,string oppoAppDesc,string oppoAppTitle)
        {
            _LWSDKClass = new AndroidJavaClass("com.garvemex.gsdk.LWSDK");
            _AdModuleClass = new AndroidJavaClass("com.garvemex.gsdk.ad.AdModule");
            _BasicAPIClass = new AndroidJavaClass("com.garvemex.gsdk.api.BasicAPI");

            // Fields are set by Java field name through JNI, so each string must exactly match a
            // field on the Java class.
            AndroidJavaObject paramObject = new AndroidJavaObject("com.garvemex.gsdk.InitParam");
            paramObject.Set("chn", chn);
            paramObject.Set("debug", debug);
            paramObject.Set("host", host);
            paramObject.Set("debugHost", debugHost);
            paramObject.Set("resourceHost", resourceHost);

            AndroidJavaObject adObject = new AndroidJavaObject("com.garvemex.gsdk.AdInitParam");
            adObject.Set("oppoAppId", oppoAppId);
            adObject.Set("oppoAppsecret", oppoAppsecret);
            adObject.Set("oppoAppDesc", oppoAppDesc);
            adObject.Set("oppoAppTitle", oppoAppTitle);
            // The ad module's debug flag and channel are fixed here and do not follow the debug
            // argument.
            adObject.Set("debug", false);
            adObject.Set("channel", "home");

            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            // UnityPlayer.currentActivity is the running Android activity; its runOnUiThread
            // queues the lambda on the Android main thread instead of running it on Unity's
            // thread.
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // Within the one queued task, the core SDK init runs before the ad module init.
                _LWSDKClass.CallStatic("init", paramObject, activity);
                _AdModuleClass.CallStatic("init", adObject, activity);
                // Reached only after both native inits return; if either throws, this line is
                // skipped and the task stays pending.
                taskCompletionSource.SetResult(true);
            }));
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Carries a result code, a message, the parsed data object (an empty JObject when there is
        /// none) and a raw string payload.
        /// </summary>
        public delegate void Success(int code, string msg, JObject data, string strData);

        public delegate void Fail(int code, string msg);

        /// <summary>
        /// Unlike the other API calls, login uses a listener that also queues video ad preloading
        /// once login succeeds.
        /// </summary>
        public static void login(Success success, Fail fail)
        {
            AndroidJavaProxy listener = new ILOGINAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("login", listener);
            }));
        }

        /// <summary>
        /// Has the same shape as IAPICallListener, but its success path calls prepareVideoAd before
        /// calling back.
        /// </summary>
        private sealed class ILOGINAPICallListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            /// <summary>
            /// The base constructor names the Java interface this proxy implements; JNI dispatches
            /// that interface's callbacks to methods with matching names here.
            /// </summary>
            public ILOGINAPICallListener(Success success, Fail fail) : base("com.garvemex.gsdk.api.IAPICallListener")
            {
                _success = success;
                _fail = fail;
            }

            /// <summary>
            /// Reads the code, message and strData fields off the Java result. When its data field
            /// is not null, the field is turned into text with toString and parsed into a JObject;
            /// otherwise an empty JObject is passed. The text must be a JSON object, because the
            /// cast to JObject fails for anything else.
            /// </summary>
            public void onSuccess(AndroidJavaObject androidJavaObject)
            {
                var jsonObject = new JObject();
                // Get is called twice on data: once for the null check and once to read the value.
                if (androidJavaObject.Get<AndroidJavaObject>("data") != null)
                {
                    var json =
                        androidJavaObject.Get<AndroidJavaObject>("data").Call<string>("toString");
                    Debug.Log(json);
                    jsonObject = (JObject)JsonConvert.DeserializeObject(json);
                }

                var code = androidJavaObject.Get<int>("code");
                var msg = androidJavaObject.Get<string>("message");
                var strData = androidJavaObject.Get<string>("strData");
                // This only queues the preload on the UI thread, so it does not delay the success
                // callback that follows.
                prepareVideoAd();
                _success(code, msg, jsonObject, strData);
            }

            public void onFail(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Asks the ad module singleton, on the UI thread, to preload all video ads; the login
        /// listener calls this after each successful login.
        /// </summary>
        public static void prepareVideoAd()
        {
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance").Call("prepareAllVideoAd");
            }));
        }

        /// <summary>
        /// Serializes the archive JObject to text and rebuilds it as an org.json.JSONObject,
        /// because a Newtonsoft object cannot cross JNI. version and useClientVersion are passed
        /// through unchanged.
        /// </summary>
        public static void updateArchiveInfo(JObject archiveObj, int version, bool useClientVersion, Success success,
            Fail fail)
        {
            var json = archiveObj.ToString();
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            // The Java JSON object is built on the calling thread, before the move to the UI
            // thread.
            AndroidJavaObject javaObject = new AndroidJavaObject("org.json.JSONObject", json);
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("updateArchiveInfo", javaObject, version, useClientVersion, listener);
            }));
        }

        /// <summary>
        /// This and the following report and check methods share one pattern: wrap the delegates in
        /// an IAPICallListener, then call the named static SDK method on the UI thread with the
        /// arguments in order.
        /// </summary>
        public static void reportUserGuide(int guideId, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("reportUserGuide", guideId, listener);
            }));
        }

        public static void reportEnterStage(int stage, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("reportEnterStage", stage, listener);
            }));
        }

        /// <summary>
        /// Arguments are passed by position, so their order must match the Java method's parameter
        /// list.
        /// </summary>
        public static void reportEndStage(int stage, int status, int continueTimes, int operateTimes, int costTime,
            Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("reportEndStage", stage, status, continueTimes, operateTimes, costTime,
                    listener);
            }));
        }

        /// <summary>
        /// Takes no arguments beyond the listener; the outcome arrives only through success or
        /// fail.
        /// </summary>
        public static void checkAndroidUpdate(Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("checkAndroidUpdate", listener);
            }));
        }

        /// <summary>
        /// Same pattern as checkAndroidUpdate, calling the native verifyApkSign.
        /// </summary>
        public static void verifyApkSign(Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAPICallListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _LWSDKClass.CallStatic("verifyApkSign", listener);
            }));
        }

        /// <summary>
        /// General listener for SDK API calls. It turns the Java result object into the four
        /// Success arguments and passes failures through unchanged.
        /// </summary>
        private sealed class IAPICallListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IAPICallListener(Success success, Fail fail) : base("com.garvemex.gsdk.api.IAPICallListener")
            {
                _success = success;
                _fail = fail;
            }

            /// <summary>
            /// Parses data the same way as the login listener but does not trigger ad preloading.
            /// </summary>
            public void onSuccess(AndroidJavaObject androidJavaObject)
            {
                var jsonObject = new JObject();
                if (androidJavaObject.Get<AndroidJavaObject>("data") != null)
                {
                    var json =
                        androidJavaObject.Get<AndroidJavaObject>("data").Call<string>("toString");
                    Debug.Log(json);
                    jsonObject = (JObject)JsonConvert.DeserializeObject(json);
                }

                var code = androidJavaObject.Get<int>("code");
                var msg = androidJavaObject.Get<string>("message");
                var strData = androidJavaObject.Get<string>("strData");
                _success(code, msg, jsonObject, strData);
            }

            public void onFail(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Splash, fullscreen and reward ads are shown through the ad module singleton, given a
        /// location string and a listener; only some native events reach the C# delegates.
        /// </summary>
        public static void showSplashAd(string loc, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new ISplashAdListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance").Call("showSplashAd", loc, listener);
            }));
        }

        /// <summary>
        /// Only onAdShow and onError are forwarded; the load, close and click methods accept their
        /// events and do nothing.
        /// </summary>
        private sealed class ISplashAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public ISplashAdListener(Success success, Fail fail) : base("com.garvemex.gsdk.ad.ISplashAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            /// <summary>
            /// Reports success as soon as the ad is shown, with code 0, a fixed message, an empty
            /// JObject and empty strData.
            /// </summary>
            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var jsonObject = new JObject();
                var code = 0;
                var msg = "播放成功";
                var strData = "";
                _success(code, msg, jsonObject, strData);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            /// <summary>
            /// The native error code and message go straight to fail.
            /// </summary>
            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// Success fires when the ad is shown, not when it completes or is skipped.
        /// </summary>
        public static void showFullscreenVideo(string loc, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IFullScreenVideoAdListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance").Call("showFullscreenVideo", loc, listener);
            }));
        }

        /// <summary>
        /// Forwards only show and error events; skip, complete, close, click and load are accepted
        /// and do nothing.
        /// </summary>
        private sealed class IFullScreenVideoAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IFullScreenVideoAdListener(Success success, Fail fail) : base(
                "com.garvemex.gsdk.ad.IFullScreenVideoAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var jsonObject = new JObject();
                var code = 0;
                var msg = "播放成功";
                var strData = "";
                _success(code, msg, jsonObject, strData);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdSkip(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdComplete(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        /// <summary>
        /// For reward videos, success depends on reward verification rather than on the ad
        /// appearing.
        /// </summary>
        public static void showRewardVideo(string loc, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IRewardVideoAdListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance").Call("showRewardVideo", loc, listener);
            }));
        }

        /// <summary>
        /// onAdVerify is the only event here that calls success; errors still go to fail.
        /// </summary>
        private sealed class IRewardVideoAdListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IRewardVideoAdListener(Success success, Fail fail) : base(
                "com.garvemex.gsdk.ad.IRewardVideoAdListener")
            {
                _success = success;
                _fail = fail;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
            }

            /// <summary>
            /// The reward callback fires on verification. A passed check reports code 0 with an
            /// empty JObject and empty strData; a failed one reports the failure, so no reward is
            /// given.
            /// </summary>
            public void onAdVerify(AndroidJavaObject androidJavaObject, bool verify)
            {
                var jsonObject = new JObject();
                var code = 0;
                var msg = "播放成功";
                var strData = "";
                // Failed verification reports code -1 with a fixed message and returns early, so
                // each verify event produces exactly one callback.
                if (!verify)
                {
                    _fail(-1, "奖励验证失败");
                    return;
                }
                _success(code, msg, jsonObject, strData);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onAdComplete(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _fail(code, msg);
            }
        }

        #region banner

        /// <summary>
        /// Receives the key under which a newly created banner or feed is stored; every later call
        /// on that ad uses this key as its handle.
        /// </summary>
        public delegate void CallBack(string key);

        /// <summary>
        /// The load, show, close and error callbacks each carry a code and a message; the banner
        /// and feed listeners pass 0 for load, show and close.
        /// </summary>
        public delegate void LoadCallBack(int code, string msg);

        public delegate void ShowCallBack(int code, string msg);

        public delegate void CloseCallBack(int code, string msg);

        public delegate void ErrorCallBack(int code, string msg);

        /// <summary>
        /// Maps generated keys to native banner objects. Closing a banner hides it but keeps its
        /// entry, so the key still works for later load and show calls.
        /// </summary>
        private static Hashtable _bannerHashtable = new Hashtable();
        /// <summary>
        /// Counter behind the keys: the first banner gets "key1", the second "key2". Feeds use
        /// their own counter, so both tables can hold "key1".
        /// </summary>
        private static int _bannerNum = 0;

        /// <summary>
        /// The native banner is created on the UI thread, so its key reaches callBack
        /// asynchronously. A loadBannerAd or showBannerAd call made before callBack fires finds no
        /// entry and does nothing.
        /// </summary>
        public static void createBanner(string loc, CallBack callBack, LoadCallBack loadCallBack,
            ShowCallBack showCallBack, CloseCallBack closeCallBack, ErrorCallBack errorCallBack)
        {
            AndroidJavaProxy listener =
                new IBannerAdListener(callBack, loadCallBack, showCallBack, closeCallBack, errorCallBack);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var banner = _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance")
                    .Call<AndroidJavaObject>("createBanner", loc, listener);
                // The increment, the insert and the callback run together on the UI thread, so
                // keys follow the order in which creations run there.
                _bannerNum++;
                var key = "key" + _bannerNum;
                _bannerHashtable.Add(key, banner);
                callBack(key);
            }));
        }

        /// <summary>
        /// An unknown key is ignored silently; otherwise width and height are passed to the native
        /// loadAd as floats.
        /// </summary>
        public static void loadBannerAd(string key, float width, float height)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                var banner = (AndroidJavaObject)_bannerHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { banner.Call("loadAd", width, height); }));
            }
        }

        /// <summary>
        /// Passes x and y to the native showAd on the UI thread; an unknown key does nothing.
        /// </summary>
        public static void showBannerAd(string key, float x, float y)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                var banner = (AndroidJavaObject)_bannerHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { banner.Call("showAd", x, y); }));
            }
        }

        /// <summary>
        /// Hides the banner through the native hideAd; the table entry stays in place.
        /// </summary>
        public static void closeBannerAd(string key)
        {
            if (_bannerHashtable.ContainsKey(key))
            {
                var banner = (AndroidJavaObject)_bannerHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { banner.Call("hideAd"); }));
            }
        }

        /// <summary>
        /// Routes each native banner event to its own delegate with a fixed message; click events
        /// are accepted and do nothing.
        /// </summary>
        private sealed class IBannerAdListener : AndroidJavaProxy
        {
            private CallBack _callBack;
            private LoadCallBack _loadCallBack;
            private ShowCallBack _showCallBack;
            private CloseCallBack _closeCallBack;
            private ErrorCallBack _errorCallBack;

            public IBannerAdListener(CallBack callBack, LoadCallBack loadCallBack, ShowCallBack showCallBack,
                CloseCallBack closeCallBack, ErrorCallBack errorCallBack) : base(
                "com.garvemex.gsdk.ad.IBannerAdListener")
            {
                _callBack = callBack;
                _loadCallBack = loadCallBack;
                _showCallBack = showCallBack;
                _closeCallBack = closeCallBack;
                _errorCallBack = errorCallBack;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 加载成功";
                _loadCallBack(code, msg);
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 展示成功";
                _showCallBack(code, msg);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "banner 关闭成功";
                _closeCallBack(code, msg);
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _errorCallBack(code, msg);
            }
        }

        #endregion

        #region Feed

        /// <summary>
        /// Feed counterpart of the banner table, with keys "key1", "key2" and so on counted
        /// separately from banners.
        /// </summary>
        private static Hashtable _feedHashtable = new Hashtable();
        private static int _feedNum = 0;

        /// <summary>
        /// Same create-then-key flow as createBanner, using the feed listener and the feed table.
        /// </summary>
        public static void createFeed(string loc, CallBack callBack, LoadCallBack loadCallBack, ShowCallBack showCallBack,
            CloseCallBack closeCallBack, ErrorCallBack errorCallBack)
        {
            AndroidJavaProxy listener =
                new IFeedAdListener(callBack, loadCallBack, showCallBack, closeCallBack, errorCallBack);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                var feed = _AdModuleClass.CallStatic<AndroidJavaObject>("getInstance")
                    .Call<AndroidJavaObject>("createFeed", loc, listener);
                _feedNum++;
                var key = "key" + _feedNum;
                _feedHashtable.Add(key, feed);
                callBack(key);
            }));
        }

        /// <summary>
        /// Calls the native init with a leading 0, followed by the three flags and the delay in
        /// that order; an unknown key does nothing.
        /// </summary>
        public static void initFeedAdConfig(string key, bool isCloseButtonInLeft, bool isCloseButtonClickToWatchAd,
            bool isShowWatchAdButton, int delay)
        {
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread",
                    new AndroidJavaRunnable(() =>
                    {
                        feed.Call("init", 0, isCloseButtonInLeft, isCloseButtonClickToWatchAd, isShowWatchAdButton,
                            delay);
                    }));
            }
        }

        /// <summary>
        /// An unknown key returns 0 without queuing anything.
        /// </summary>
        public static float getFeedWindowHeight(string key)
        {
            var height = 0f;
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread",
                    new AndroidJavaRunnable(() => { height = feed.Call<float>("getWindowHeight"); }));
            }

            return height;
        }

        /// <summary>
        /// Same pattern as getFeedWindowHeight, reading the native getAdHeight instead.
        /// </summary>
        public static float getFeedAdHeight(string key)
        {
            var height = 0f;
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread",
                    new AndroidJavaRunnable(() => { height = feed.Call<float>("getAdHeight"); }));
            }

            return height;
        }

        /// <summary>
        /// In one UI-thread task, loadAd receives the size first, then the one-argument init
        /// receives report_ad_show.
        /// </summary>
        public static void loadFeedAd(string key, int report_ad_show, float width, float height)
        {
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    feed.Call("loadAd", width, height);
                    feed.Call("init", report_ad_show);
                }));
            }
        }

        public static void showFeedAd(string key, float x, float y)
        {
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { feed.Call("showAd", x, y); }));
            }
        }

        /// <summary>
        /// Sets a static flag on a native feed class directly, without moving to the UI thread;
        /// closeFeedAd calls it from inside its own UI-thread task.
        /// </summary>
        public static void setIsAutoRun(bool isAuto)
        {
            var oppoFeedAd = new AndroidJavaClass("com.garvemex.gsdk.backend.oppo.OppoFeedAd");
            oppoFeedAd.CallStatic("setIsAutoRun", isAuto);
        }

        /// <summary>
        /// Before hiding the feed, sets the auto-run flag to true, so closing any keyed feed turns
        /// that flag on.
        /// </summary>
        public static void closeFeedAd(string key)
        {
            if (_feedHashtable.ContainsKey(key))
            {
                var feed = (AndroidJavaObject)_feedHashtable[key];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    setIsAutoRun(true);
                    feed.Call("hideAd");
                }));
            }
        }

        /// <summary>
        /// Stops the ad module's automatic feed through its static closeAutoAd; no key is involved.
        /// </summary>
        public static void closeAutoFeedAd()
        {
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { _AdModuleClass.CallStatic("closeAutoAd"); }));
        }

        /// <summary>
        /// Starts automatic feeds through a static ad module call with location, interval and size.
        /// No key or table entry is created, and results come only through IAutoFeedListener.
        /// </summary>
        public static void autoRunFeed(string loc, int interval, float width, float height, Success success, Fail fail)
        {
            AndroidJavaProxy listener = new IAutoFeedListener(success, fail);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread",
                new AndroidJavaRunnable(() =>
                {
                    _AdModuleClass.CallStatic("autoRunFeed", loc, interval, width, height, listener);
                }));
        }

        /// <summary>
        /// Forwards a back press to the keyed feed's native onClickBack; an unknown key does
        /// nothing.
        /// </summary>
        public static void onClickBack(string feedKey)
        {
            if (_feedHashtable.ContainsKey(feedKey))
            {
                var feed = (AndroidJavaObject)_feedHashtable[feedKey];
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { feed.Call("onClickBack"); }));
            }
        }


        /// <summary>
        /// Routes each native feed event to its own delegate with code 0 and a fixed message;
        /// errors keep the native code and message, and clicks do nothing.
        /// </summary>
        private sealed class IFeedAdListener : AndroidJavaProxy
        {
            private CallBack _callBack;
            private LoadCallBack _loadCallBack;
            private ShowCallBack _showCallBack;
            private CloseCallBack _closeCallBack;
            private ErrorCallBack _errorCallBack;

            public IFeedAdListener(CallBack callBack, LoadCallBack loadCallBack, ShowCallBack showCallBack,
                CloseCallBack closeCallBack, ErrorCallBack errorCallBack) : base("com.garvemex.gsdk.ad.IFeedAdListener")
            {
                _callBack = callBack;
                _loadCallBack = loadCallBack;
                _showCallBack = showCallBack;
                _closeCallBack = closeCallBack;
                _errorCallBack = errorCallBack;
            }

            public void onAdLoaded(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "信息流加载成功";
                _loadCallBack(code, msg);
            }

            public void onAdShow(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "信息流展示成功";
                _showCallBack(code, msg);
            }

            public void onAdClose(AndroidJavaObject androidJavaObject)
            {
                var code = 0;
                var msg = "信息流关闭成功";
                _closeCallBack(code, msg);
            }

            public void onAdClick(AndroidJavaObject androidJavaObject)
            {
            }

            public void onError(AndroidJavaObject androidJavaObject, int code, string msg)
            {
                _errorCallBack(code, msg);
            }
        }

        /// <summary>
        /// Adapts the auto-feed Java interface to the Success and Fail delegates.
        /// </summary>
        private sealed class IAutoFeedListener : AndroidJavaProxy
        {
            private Success _success;
            private Fail _fail;

            public IAutoFeedListener(Success success, Fail fail) : base("com.garvemex.gsdk.ad.IAutoFeedListener")
            {
                _success = success;
                _fail = fail;
            }

            /// <summary>
            /// The incoming code and message are replaced, so success always reports 0 with a fixed
            /// message, an empty JObject and empty strData.
            /// </summary>
            public void onSuccess(int code, string msg)
            {
                var jsonObject = new JObject();
                code = 0;
                msg = "自动加载成功";
                var strData = "";
                _success(code, msg, jsonObject, strData);
            }

            /// <summary>
            /// Errors keep the native code and message.
            /// </summary>
            public void onError(int code, string msg)
            {
                _fail(code, msg);
            }
        }

        #endregion

        /// <summary>
        /// Calls a static method on a native backend class on the UI thread. It takes no arguments
        /// and registers no listener, so the caller gets no result back.
        /// </summary>
        public static void oppoLogin()
        {
            var oppAD = new AndroidJavaClass("com.garvemex.gsdk.backend.oppo.OppoBackend");
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => { oppAD.CallStatic("oppoAdAccess"); }));
        }
    }
}
