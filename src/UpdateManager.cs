/*
 * A lazily created singleton holding app update and contact info. Init fetches the store version
 * and reads the update flag, update URL, description list and contact texts from GameConst's
 * update config. If no store version comes back, it asks UnityWrapper.checkAndroidUpdate, whose
 * success callback overwrites the version, force flag, download URL and description. UpdateApp
 * opens the stored URL through UpdateUtils, and CheckUpdateStatus runs the Android check and
 * reports whether its success callback fired.
 */
using ElreRel;
using LWSDK;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class UpdateManager
{
    private static UpdateManager _instance;
    public static UpdateManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UpdateManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// 公告是否展示
    /// </summary>
    private bool _displayAbout;
    public bool DispaliedAbout
    {
        get
        {
            return _displayAbout;
        }
        set
        {
            _displayAbout = value;
        }
    }

    private string _version;
    public string Version
    {
        get
        {
            return _version;
        }
    }

    private int _mustUpdate;
    public int MustUpdate
    {
        get
        {
            return _mustUpdate;
        }
    }

    private string _qqText;

 

    private string _wxText;

    public string WXText
    {
        get
        {
            return _wxText;
        }
    }

    private string _gzhText;

    public string GZHText
    {
        get
        {
            return _gzhText;
        }
    }

    private string _updateUrl;

    private JArray _updateParam;

    public JArray UpdateParam
    {
        get
        {
            return _updateParam;
        }
    }
    private string _gzhName;

    public string GZHName
    {
        get
        {
            return _gzhName;
        }
    }
    /// <summary>
    /// async void cannot be awaited, so fields read right after calling Init may still hold
    /// defaults until the version request completes.
    /// </summary>
    public async void Init()
    {
        ElreRel.UpdateUtils.Init("YOUR_APP_STORE_ID");
        _version = await ElreRel.UpdateUtils.GetAppStoreVersionAsync ();
        _mustUpdate = (int) GameConst.Instance.GetUpdateConfig["must_update"];
        _updateUrl = (string) GameConst.Instance.GetUpdateConfig["update_url"];
        _updateParam = (JArray) GameConst.Instance.GetUpdateConfig["update_desc"];
        // A null store version starts the Android check, whose callback may run later than the
        // config reads below.
        if (_version == null)
        {
            
            UnityWrapper.checkAndroidUpdate(
                (int code, string msg, JObject data, string strData) =>
                {
                    // The version becomes an empty string, no longer null, when this callback
                    // runs.
                    _version = "";
                    _mustUpdate = (int)data.GetValue("force_update");
                    _updateUrl = (string) data.GetValue("download_url");
                    _updateParam = (JArray) data.GetValue("description");
                }, (int code, string msg) =>
                {
                    
                });
        }
        _gzhText = (string) GameConst.Instance.GetUpdateConfig["gzh"];
        _qqText = (string) GameConst.Instance.GetUpdateConfig["qq"];
        _wxText = (string) GameConst.Instance.GetUpdateConfig["wx"];
        _gzhName = (string) GameConst.Instance.GetUpdateConfig["gzh_name"];
        // Clearing isUpdate lets a later non-forced CheckUpdateStatus call set it again.
        isUpdate = false;
    }


    public void UpdateApp()
    {
        ElreRel.UpdateUtils.UpdateNewVersion(_updateUrl);
    }

    /// <summary>
    /// Set by a non-forced CheckUpdateStatus call and cleared by Init.
    /// </summary>
    private bool isUpdate;

    /// <param name="status">是否强制检查</param>
    public bool CheckUpdateStatus(bool status = false)
    {
        // result is true only if the success callback runs before checkAndroidUpdate returns; a
        // later callback cannot change the returned value. Both paths return result. The
        // non-forced path also sets isUpdate when result is true, isUpdate is unset and
        // AuditStatus is below 1.
        bool result = false;
        UnityWrapper.checkAndroidUpdate(
                (int code, string msg, JObject data, string strData) =>
                {
                    result = true;
                }, (int code, string msg) =>
                {
                    
                });
        if (status)
        {
            return result;
        }
        else if (result && !isUpdate && ConfigManager.Instance.AuditStatus<1)
        {
            isUpdate = true;
            result = true;
        }
        return result;
    }
}
