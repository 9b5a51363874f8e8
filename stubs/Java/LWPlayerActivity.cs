// Stand-in for the game's Android activity, com.garvemex.gunfps.LWPlayerActivity (the object behind
// UnityPlayer.currentActivity, plus its static dialog helpers), and for com.garvemex.sdk.DownloadUtils.
// There is no UI thread and no dialog here: runnables run at once on the calling thread, the
// privacy dialog is agreed to, and the other dialogs, the clipboard and the APK download are logged.
using System;
using UnityEngine;

namespace com.garvemex.gunfps
{
    public class LWPlayerActivity
    {
        /// <summary>Raised by QuitApp: the host subscribes to end itself.</summary>
        public static event Action Quit;

        // ---- instance methods (called on currentActivity)

        public void runOnUiThread(AndroidJavaRunnable runnable) => runnable();

        /// <summary>The save folder; the game appends "/data".</summary>
        public string GetFiresPath() => Application.persistentDataPath;

        public void CopyTextToClipboard(string text) => Debug.Log("Clipboard: " + text);

        public void QuitApp()
        {
            Debug.Log("Activity: quit");
            Quit?.Invoke();
        }

        // ---- static helpers (called through AndroidJavaClass)

        public static string getSceneSize() => $"{Screen.width}_{Screen.height}";

        public static void showPrivacy(AndroidJavaProxy listener)
        {
            Debug.Log("Dialog: privacy agreed");
            listener.Invoke("agreeCall", new object[0]);
        }

        public static void showPrivacyPolicy() => Debug.Log("Dialog: privacy policy");

        public static void showMoreWonderful() => Debug.Log("Dialog: more games");

        public static void canShowSplash(int can, string loc, float interval) =>
            Debug.Log($"Splash on return: {can} '{loc}' every {interval}s");

        public static void showExit() => Debug.Log("Dialog: exit");

        public static void showUpdate(string title, string des, string url, int type) =>
            Debug.Log($"Dialog: update ({type}) {title}: {des} {url}");
    }
}

namespace com.garvemex.sdk
{
    public class DownloadUtils
    {
        public static void StartDownloadAPK(object activity, string url) => Debug.Log("Download APK: " + url);
    }
}
