/*
 * Copies text to the clipboard by calling CopyTextToClipboard on the current Android activity
 * through Unity's Java bridge.
 */
using UnityEngine;

public class ClipboardUtils
{
    public static void CopyTextToClipboard(string text)
    {
        var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc.GetStatic<AndroidJavaObject>("currentActivity").Call("CopyTextToClipboard", text);
    }
}
