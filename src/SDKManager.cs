/*
 * Wraps the LWSDK wrapper's ad, login and report calls, plus static Java methods on the Android
 * player activity, in one MonoBehaviour that other code reaches through
 * GameConst.Instance.sdkManager. Banners follow a create, load, show path: showbanner starts a
 * repeating timer, and each tick builds a replacement banner whose key is swapped into _bannerKey
 * once it loads. Feed ads go through showdrawfeed, which stops the auto-run feed, creates a feed,
 * configures it from GameConst values and places it using heights read back from the SDK. The SDK
 * callbacks share the bool fields: hide flags set before a load finishes are checked in the load
 * callbacks, and the feed shown and closed callbacks keep _isShowingNative current.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using LWSDK;
using DG.Tweening;
using static SDKManager;

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Set by showbanner and hidebanner and read in the banner load callback, so a hide that
    /// arrives before loading finishes keeps that banner from being shown.
    /// </summary>
    public bool _isHideBanner;

    /// <summary>
    /// Set only when a refreshed banner finishes loading; showbanner then shows _bannerKey directly
    /// instead of creating a banner, and hidebanner clears it.
    /// </summary>
    public bool _isBannerLoad = false;

    public bool _isShowFeed = false;

    public bool _isHideFeed;

    public bool _isFeedLoad = false;

    /// <summary>
    /// Makes sure InvokeRepeating is started once for this component; nothing here sets it back to
    /// false.
    /// </summary>
    public bool _isrefleshLoadBanner = false;

    /// <summary>
    /// The refresh swap closes the old banner and shows the new one only while this is true.
    /// </summary>
    public bool _isShowingBanner = false;

    public NativeAdDialogController _nativeController;

    /// <summary>
    /// While true, a newly loaded feed is not shown; the feed shown and closed callbacks and
    /// setShowingNative write it.
    /// </summary>
    public bool _isShowingNative = false;

    public float _phoneWidth;

    public float _phoneHeight;

    /// <summary>
    /// Filled from the SDK in the feed key callback and used by the load callback to work out the
    /// feed's vertical position.
    /// </summary>
    public float _windowHeight;

    public float _adHeight;

    /// <summary>
    /// Empty means no banner has been created yet; hidebanner returns early in that case.
    /// </summary>
    public string _bannerKey = "";

    public string _freedKey = "";

    public string _feedImageUrl = "";

    public string _feedTitleDes = "";

    public string _refleshkey = "";

    /// <summary>
    /// Time.time in seconds of the last auto jump; -1 means none yet, which skips the interval
    /// check.
    /// </summary>
    private float _lastAutoJumpTime = -1;

    public void getPhoneSize()
    {

        // The Java side returns the width and height joined by an underscore, e.g. "1080_2340"
        // gives 1080 and 2340; with no underscore, size[1] throws.
        string[] size = new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic<string>("getSceneSize").Split('_');

        Debug.Log("获取的手机宽高：" + size);

        _phoneWidth = System.Convert.ToSingle(size[0]);

        _phoneHeight = System.Convert.ToSingle(size[1]);

        Debug.Log("获取的手机宽高2：" + _phoneWidth + " " + _phoneHeight);

    }
    //上报用户引导
    public void reportUserGuide(int guideId, Transform transform)
    {
        // The feed ad shows only with a non-empty guide list and audit status 0, once for every
        // matching entry, so a repeated id shows it again; the report below runs in every case.
        if (GameConst.Instance.guide_show != null && GameConst.Instance.guide_show.Count > 0 && ConfigManager.Instance.AuditStatus == 0)
        {
            for (int i = 0; i < GameConst.Instance.guide_show.Count; i++)
            {
                if ((int)GameConst.Instance.guide_show[i] == guideId)
                {
                    showdrawfeed("newer_show_ad", 100, 400, "Mistake", transform);
                }
            }
        }
        LWSDK.UnityWrapper.reportUserGuide(guideId, (code, msg, data, strData) =>
        {
        }, (code, msg) =>
        {

        });
    }

    public void openMoreGame()
    {
        new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("showMoreWonderful");
    }

    public void canBackShowSplash()
    {
        new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("canShowSplash", 1, "launch_game", GameConst.Instance.openscreen_switch_interval);
    }

    public void oppoLogin()
    {
        // Login runs only when enter_moregame is 1; any other value does nothing.
        if (GameConst.Instance.enter_moregame == 1)
        {
            LWSDK.UnityWrapper.oppoLogin();
        }
    }

    public void exitOppo()
    {
        new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("showExit");
    }

    //验证安装包是否官方正式版
    public void verifyApkSign()
    {
        LWSDK.UnityWrapper.verifyApkSign((code, msg, data, strData) =>
        {
            Debug.Log("检测签名成功：" + data.GetValue("is_offical"));
            // A value of 0 opens the update dialog, passing the download URL as text through the
            // string concatenation.
            if ((int)data.GetValue("is_offical") == 0)
            {
                string title = "警告提示";
                string des = "您的安装包是破解版, 请更新到官方版本";
                int type = 1;
                new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("showUpdate", title, des, data.GetValue("offical_download_url") + "", type);
            }
        },
        (code, msg) =>
        {
        });
    }

    public delegate void SuccessBack();

    public void showRewardVideo(string loc, SuccessBack succeedBack)
    {
        // On success the daily video task is counted before the caller's callback runs; on failure
        // a tip is shown and succeedBack is never called.
        LWSDK.UnityWrapper.showRewardVideo(loc, (code, msg, data, strData) =>
        {
            Debug.Log(code + "  " + msg);
            Debug.Log("展示激励视频成功");
            TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_video.ToString());
            succeedBack();
        },
        (code, msg) =>
        {
            Debug.Log("展示激励视频失败");
            GloablCanvasManager.Instance.ShowTips("暂无广告，请稍后重试");
        });
    }

    //显示banner
    public void showbanner(string loc)
    {
        _isHideBanner = false;
        // Reuse path: a refreshed banner already loaded, so no new banner is created.
        if (_isBannerLoad && _bannerKey != "")
        {
            LWSDK.UnityWrapper.showBannerAd(_bannerKey, 0, 100);
        }
        else
        {
            // The key callback loads the new banner; the next callback shows it unless hidebanner
            // ran in the meantime, and starts the refresh timer.
            LWSDK.UnityWrapper.createBanner(loc, (key) =>
            {
                _bannerKey = key;
                LWSDK.UnityWrapper.loadBannerAd(_bannerKey, 100, 100);
            }, (code, msg) =>
            {
                if (!_isHideBanner)
                {
                    _isShowingBanner = true;
                    LWSDK.UnityWrapper.showBannerAd(_bannerKey, 0, 100);
                    if (!_isrefleshLoadBanner)
                    {
                        _isrefleshLoadBanner = true;
                        // refresh_time, in seconds, is both the first delay and the repeat period.
                        InvokeRepeating("refleshBannerOnTime", GameConst.Instance.refresh_time, GameConst.Instance.refresh_time);
                    }
                }
            }, (code, msg) =>
            {
            }, (code, msg) =>
            {
            }, (code, msg) =>
            {
            });
        }
    }

    public void hidebanner()
    {
        // Nothing to close before any banner key exists, but the flag keeps a banner that loads
        // later hidden.
        _isHideBanner = true;
        if (_bannerKey == "")
        { return; }
        // Clearing this makes the next showbanner create a fresh banner instead of showing the
        // closed key.
        _isBannerLoad = false;
        _isShowingBanner = false;
        LWSDK.UnityWrapper.closeBannerAd(_bannerKey);
    }

    public string getBannerKey()
    {
        return _bannerKey;
    }

    public void refleshBanner(string loc)
    {
        // The replacement gets its own key so the visible banner stays up until the new one has
        // loaded.
        LWSDK.UnityWrapper.createBanner(loc, (key) =>
        {
            _refleshkey = key;
            LWSDK.UnityWrapper.loadBannerAd(_refleshkey, 100, 100);
        }, (code, msg) =>
        {
            // Once the replacement loads it is swapped in only if a banner is on screen; either
            // way _bannerKey now points at it, so later hides and shows use the new key.
            _isBannerLoad = true;
            if (_isShowingBanner)
            {
                LWSDK.UnityWrapper.closeBannerAd(_bannerKey);
                LWSDK.UnityWrapper.showBannerAd(_refleshkey, 0, 100);
            }
            _bannerKey = _refleshkey;
        }, (code, msg) =>
        {
        }, (code, msg) =>
        {
        }, (code, msg) =>
        {
        });
    }

    //显示feed广告
    public void showdrawfeed(string loc, float feedY, float height, string showstr, Transform transform = null)
    {
        Debug.Log("打开原生的界面：" + showstr);
        _isHideFeed = false;

        // Turns off the SDK's auto-run feed and closes any auto feed before this feed is created.
        LWSDK.UnityWrapper.setIsAutoRun(false);
        LWSDK.UnityWrapper.closeAutoFeedAd();
        LWSDK.UnityWrapper.createFeed(loc, (key) =>
        {
            _freedKey = key;
            LWSDK.UnityWrapper.loadFeedAd(_freedKey, GameConst.Instance.report_ad_show, 100, height);


            //设置feed广告的样式
            bool buttonPos = checkFeedCloseButtonPos();
            bool ifWatchAdButtonShow = checkFeedWatchAdButtonShow(loc);
            int closeAdDelayShow = checkFeedAdCloseDelayShow(loc);

            LWSDK.UnityWrapper.initFeedAdConfig(_freedKey, buttonPos, false, ifWatchAdButtonShow, closeAdDelayShow);

            // Read here so the load callback can use them; placement depends on this callback
            // running before the load callback.
            _windowHeight = LWSDK.UnityWrapper.getFeedWindowHeight(_freedKey);
            _adHeight = LWSDK.UnityWrapper.getFeedAdHeight(_freedKey);
            Debug.Log("sdk获取到的高度："+ _windowHeight + " "+ _adHeight +" "+ closeAdDelayShow);
        }, (code, msg) =>
        {
            _isShowFeed = true;
            _isFeedLoad = true;
            if (!_isShowingNative)
            {
                // By default the ad sits at the bottom, e.g. window 2000 and ad 600 give 1400;
                // "Mistake" and "noAdShow" centre it (1000 − 300 = 700); "skin_try_ad" overrides
                // both with 0.
                float resouY = _windowHeight - _adHeight;
                if (showstr == "Mistake" || showstr == "noAdShow")
                {
                    resouY = _windowHeight / 2 - _adHeight / 2;
                }

                //如果是轮换的视频广告
                if ("skin_try_ad" == loc)
                {
                    resouY = 0;
                }

                LWSDK.UnityWrapper.showFeedAd(_freedKey, 0, resouY);
            }
        }, (code, msg) =>
        {
            Debug.Log("feed展示");
            _isShowingNative = true;
        }, (code, msg) =>
        {
            Debug.Log("feed关闭");
            _isShowingNative = false;
        }, (code, msg) =>
        {
        });
    }

    private bool checkFeedCloseButtonPos()
    {
        System.Random ran = new System.Random();
        // Next(1, 100) returns 1 to 99, so a rate of 30 gives true for 30 of 99 values; 99 or more
        // is always true, 0 or less never.
        int randomNum = ran.Next(1, 100);
        if (randomNum <= (int)GameConst.Instance.close_switch_rate)
        {
            return true;
        }
        return false;
    }

    private bool checkFeedWatchAdButtonShow(string loc)
    {
        if (loc == "infor_flow_stay")
        {
            return false;
        }
        return true;
    }

    private int checkFeedAdCloseDelayShow(string loc)
    {
        int resNum = 0;
        // "infor_flow_stay" uses the bottom delay, every other location the original delay;
        // seconds become milliseconds, e.g. 3 gives 3000, and any fraction is dropped by the cast
        // before multiplying.
        if (loc == "infor_flow_stay")
        {
            resNum = (int)GameConst.Instance.bottom_close_delayed * 1000;
        }
        else
        {
            resNum = (int)GameConst.Instance.original_close_delayed * 1000;
        }
        return resNum;
    }

    //是否自动跳转信息流：开关打开、审核状态为 0、距上次跳转超过间隔，再按概率（百分比）触发
    public bool checkShowAutoFeed()
    {
        if (GameConst.Instance.auto_jump != 1 || ConfigManager.Instance.AuditStatus != 0)
        {
            return false;
        }
        // E.g. interval 60, last jump at 100 and now 130 gives false; after the first jump this
        // gate applies every time.
        if (_lastAutoJumpTime >= 0 && Time.time - _lastAutoJumpTime < GameConst.Instance.auto_jump_interval)
        {
            return false;
        }
        System.Random ran = new System.Random();
        int randomNum = ran.Next(1, 100);
        return randomNum <= (int)GameConst.Instance.auto_jump_rate;
    }

    //自动跳转信息流
    public void autoJumpFeed()
    {
        // The time is recorded before the feed is requested, so the interval counts from the
        // request, not from when the ad appears.
        _lastAutoJumpTime = Time.time;
        showdrawfeed("auto_jump", 100, 400, "Mistake");
    }

    public void hidedrawfeed()
    {
        LWSDK.UnityWrapper.closeFeedAd(_freedKey);
    }

    public void autoRunFeed(string loc)
    {
        LWSDK.UnityWrapper.autoRunFeed(loc, (int)GameConst.Instance.automate_report_time, 100, 100, (code, msg, data, strData) =>
        {
        }, (code, msg) =>
        {
        });
    }

    public void closeAdClick(string key = "")
    {
        // No key given means the current feed key.
        if (key == "")
        {
            key = _freedKey;
        }
        LWSDK.UnityWrapper.onClickBack(key);
    }

    public void showFullScreenVideoAd(string loc, SuccessBack success)
    {

        // The callback runs on both success and failure, so the caller goes on whether or not the
        // video played.
        LWSDK.UnityWrapper.showFullscreenVideo(loc, (code, msg, data, strData) =>
        {
            success();
        },
        (code, msg) =>
        {
            success();
        });
    }

    public void showSplashAd(string loc)
    {
        LWSDK.UnityWrapper.showSplashAd(loc, (code, msg, data, strData) =>
        {
        },
        (code, msg) =>
        {
        });
    }

    /// <summary>
    /// InvokeRepeating calls this by its name string, so renaming it stops the banner refresh.
    /// </summary>
    public void refleshBannerOnTime()
    {
        refleshBanner("banner_home");
    }

    public string getFeedImageUrl
    {
        get { return _feedImageUrl; }
    }

    public string getFeedTitleDes
    {
        get { return _feedTitleDes; }
    }

    public void closeNativeAd()
    {
        hidedrawfeed();
    }


    /// <summary>
    /// Setting true blocks the next loaded feed from being shown until a closed callback or another
    /// call clears it.
    /// </summary>
    public void setShowingNative(bool value)
    {
        _isShowingNative = value;
    }
    public void showPolicyDialog()
    {
        new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("showPrivacyPolicy");
    }

    //展示隐私政策内容
    public void showPrivacyDialog(SureCallback callBack)
    {
        // The proxy implements the named Java interface; when the Java side calls agreeCall, the
        // stored callback runs.
        IAgreePolicyListener iAgreePolicyListener = new IAgreePolicyListener(callBack);
        new AndroidJavaClass("com.garvemex.gunfps.LWPlayerActivity").CallStatic("showPrivacy", iAgreePolicyListener);
    }

    private sealed class IAgreePolicyListener : AndroidJavaProxy
    {
        private SureCallback _callback;
        public IAgreePolicyListener(SureCallback callback) : base("com.garvemex.gunfps.IAgreePolicyListener")
        {
            _callback = callback;
        }
        public void agreeCall()
        {
            _callback();
        }
    }
    public delegate void SureCallback();
}
