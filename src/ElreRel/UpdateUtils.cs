/*
 * Stores an app ID through Init. The version query and the APK download both stop early with a log
 * message until Init is called.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace ElreRel
{
    //下载新版本工具
    public class UpdateUtils
    {
        static string _appID;


        public static void Init(string appID)
        {
            _appID = appID;
        }

        public static string GetAppStoreVersion()
        {
            if (_appID == null)
            {
                Debug.Log("请先调用 UpdateUtils.Init() 初始化 appID");
                return null;
            }

            // Even after Init, this returns null, so the async wrapper's task also completes with
            // null.
            return null;
        }

        public static Task<string> GetAppStoreVersionAsync()
        {
            // Runs the same check on a thread-pool task.
            return Task<string>.Factory.StartNew(() => GetAppStoreVersion());
        }

        public static void UpdateNewVersion(string downloadURL)
        {
            if (_appID == null)
            {
                Debug.Log("请先调用 UpdateUtils.Init() 初始化 appID");
                return;
            }
            // Hands the current Unity activity and the URL to a Java static method. This needs an
            // Android runtime.
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            new AndroidJavaClass("com.garvemex.sdk.DownloadUtils").CallStatic("StartDownloadAPK", activity, downloadURL);
        }

    }
}
