using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using FreeApp.SentryUnity;
using ElreRel;
using LWSDK;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;


public class Main : MonoBehaviour
{

    public GameObject WarningTips;



    private bool _pauseSync = false;

    private Task<bool> _syncDataTask;

    void Start(){

       
        GloablCanvasManager.Instance.UpdateProgressText(29); 
            
        if (PlayerPrefs.GetInt("agreePrivacy", 0) == 0)
        {
            GameConst.Instance.sdkManager.showPrivacyDialog(new SDKManager.SureCallback(() =>
            {
                PlayerPrefs.SetInt("agreePrivacy", 1);
                Init();
            }));
        }
        else
        {
            Init();
        }
   
        

    }

    void _initSentrySdk()
    {
        var sentrySdk = gameObject.AddComponent<SentrySdk>();
        sentrySdk.Debug = false;
        sentrySdk.Dsn = "https://SENTRY_KEY_PLACEHOLDER@sentry.game.example/20";
    }

    private JToken _dataToken, _versionToken;

    async void Init()
    {
        DontDestroyOnLoad(gameObject);
        _initSentrySdk();
        Loom.Initialize();
        
        DOTween.Init();
        Input.multiTouchEnabled = false;

        var gameCode = "g23-1-androidop";
        var debug = false;
        var prodAPIHost = "https://api.game.example";
        var betaAPIHost = "https://beta.game.example";
        var cdnHost = "https://static.game.example";
        var appid = "APP_ID_PLACEHOLDER";
        var appkey = "APP_KEY_PLACEHOLDER";
        var channel = "娱乐休闲首选游戏";
        var gameName = "废土枪神";
        
        await UnityWrapper.init(gameCode, debug, prodAPIHost, betaAPIHost, cdnHost, appid, appkey, channel, gameName);
        
        UnityWrapper.login(
            success: (code, msg, data, strData) =>
            {
                Debug.Log(code + ":token received");
                Debug.Log("LoginSuccess1111111111------");
                Loom.QueueOnMainThread(() =>
                {
                    AnalysisManager.Instance.TriggerCustomEvent("sdk_sign", new Dictionary<string, string>() { { "2", "2" } });
                    GloablCanvasManager.Instance.UpdateProgressText(30); 
                });
                
                
                Debug.Log("LoginSuccess22222222------" +data.GetValue("conf")?["audit_status"]);
                if(data.GetValue("conf") !=null && data.GetValue("conf")["audit_status"] !=null){
                    Debug.Log("LoginSuccess333333------");
                    if((int)data.GetValue("conf")["audit_status"] > 0){
                        UpdateManager.Instance.DispaliedAbout = false;
                    }else{
                        Debug.Log("LoginSuccess44444444------");
                        UpdateManager.Instance.DispaliedAbout = true;
                    }
                }
                Debug.Log("LoginSuccess5555555------");
                GameConst.Instance.setGameConfig(data.GetValue("conf"));
                Debug.Log("LoginSuccess6666666------");
                
               
                
                ConfigManager.Instance.setUid((data.GetValue("hashed_uid")).ToString());
                var archiveInfo = GameApi.Instance.GetArchiveInfo();
                _dataToken = data.GetValue("asset")["ext"];
                _versionToken = data.GetValue("asset")["version"];
                Debug.Log("LoginSuccess7777777777------"+_versionToken+"  "+_dataToken);

                Loom.QueueOnMainThread(() =>
                {
                    try
                    {
                        if(data.GetValue("register") !=null && (bool)(data.GetValue("register"))){
                            AnalysisManager.Instance.SetTeaRegister("device",true);
                        }else{
                            AnalysisManager.Instance.SetTeaLogin("device",true);
                        }
                       
                        AnalysisManager.Instance.SetUserUniqueID(SystemInfo.deviceUniqueIdentifier);
                    }
                    catch
                    {
                    }
            

                    Debug.Log("_loadConfig------");
                
                    _loadConfig(archiveInfo);
                });
            },
            fail: (code, msg) =>
            {
              
               Loom.QueueOnMainThread(() =>
               {
                   Debug.LogError("SDK登录失败");
               });
               
               
               Loom.QueueOnMainThreadWithDely(()=>{
                   Debug.LogError("SDK登录重试");
                   AnalysisManager.Instance.TriggerCustomEvent("sign_fail", new Dictionary<string, string>() { { "2", "2" } });
                   Init();
               },2);
                
            }
            
        );
    }

    private void updateStorage(JToken data, JToken version)
    {
       
        if (data != null)
        {
            if (data != null)
            {
             
                StorageManager.Instance.InitData(data.ToObject<JObject>(), (int)version);
            }
            else
            {
                
                StorageManager.Instance.InitData(null, 0);
            }
        }
        else
        {
            StorageManager.Instance.InitData(null, 0);
        }

    }


    async void _loadConfig(ResponseData archiveInfo)
    {
        Debug.Log("LoadConfig----------------------");
        GloablCanvasManager.Instance.UpdateProgressText(59); 
        ConfigManager.Instance.Init();
        await ConfigManager.Instance.InitGameConfig();
        Debug.Log("config加载完成");
        GloablCanvasManager.Instance.UpdateProgressText(98);    
        
        

        Loom.QueueOnMainThread(() =>
        {
            AnalysisManager.Instance.TriggerCustomEvent("conf_sign", new Dictionary<string, string>() { { "2", "2" } });
            updateStorage(this._dataToken, _versionToken);
            
            PlayerInfoManager.Instance.Init();
            GameConst.Instance.sdkManager.oppoLogin();
            
            GameConst.Instance.sdkManager.showSplashAd("launch_game");
            GameConst.Instance.sdkManager.autoRunFeed("auto_ad");
            GameConst.Instance.sdkManager.getPhoneSize();
            GloablCanvasManager.Instance.UpdateProgressText(99);    
            UpdateManager.Instance.Init();
            UpdateAwardManager.Init();
            SignInManager.Instance.Init();
            AirDropManager.Instance.Init();
            GoldPropsManager.Instance.Init();
            DialManager.Instance.Init();
            PrivilegeManager.Instance.Init();
            TutorialStepManager.Instance.Init();
            GameConst.Instance.sdkManager.reportUserGuide(1,null);
            EarningsManager.Instance.Init();
            RankManager.Instance.Init();
            GameConst.Instance.sdkManager.verifyApkSign();
            Debug.Log("LoadSceneAsync----MainScene------------------");
            SceneManager.LoadSceneAsync("MainScene").completed += (AsyncOperation AsyncOperation) =>
            {
                if (GloablCanvasManager.Instance)
                {
                    GloablCanvasManager.Instance.UpdateProgressText(100);    
                }
                
            };
           
        });
    }

    public static async void ForceQuitApplication()
    {
        Debug.Log("OnApplicationQuit");
        
        EarningsManager.Instance.StopEaring();
        await StorageManager.Instance.SyncData(true);
        
        
#if UNITY_IPHONE
        Application.Quit();
#elif UNITY_ANDROID
        Debug.Log("Native Quit");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("QuitApp");
#endif

    }
    
    
    private void OnApplicationFocus(bool focus)
    {
        Debug.Log("OnApplicationFocus " + focus);
        
        if (!focus) // 暂停
        {
            EarningsManager.Instance.StopEaring();
            
                if (_pauseSync == false)
                    {
                        _pauseSync = true;
                        _syncDataTask = StorageManager.Instance.SyncData(true);//强制同步
                    }
            
        }
        else // 继续
        {
            EarningsManager.Instance.StarEaring();
            _pauseSync = false;   
            _syncDataTask = null;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause " + pause);
    }
}
