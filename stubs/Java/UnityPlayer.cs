// Stand-in for com.unity3d.player.UnityPlayer, the Unity player's Java class. Its static field
// currentActivity is the game's activity, com.garvemex.gunfps.LWPlayerActivity (in
// LWPlayerActivity.cs), which carries runOnUiThread, GetFiresPath, CopyTextToClipboard and QuitApp.
using com.garvemex.gunfps;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly LWPlayerActivity currentActivity = new LWPlayerActivity();
    }
}
