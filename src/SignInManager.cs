/*
 * Holds sign-in state in one lazily created shared instance: an award table, a day count and a
 * flag for whether signing in is blocked. Init copies these from game config and saved storage and
 * sets the sign-in red point.
 */
using UnityEngine;

public class SignInManager
{
    public static SignInManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new SignInManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Seven default awards, used only until Init replaces the array.
    /// </summary>
    private int[] _awardArray = new int[7] { 100, 200, 400, 600, 600, 600, 800 };

    public int[] awardArray
    {
        get { return _awardArray; }
    }

    private static SignInManager _instance;

    public int signInDayCount
    {
        set { _signInDayCount = value; }
        get { return _signInDayCount; }
    }
    private int _signInDayCount;

    public bool cantSignIn
    {
        set { _cantSignIn = value; }
        get { return _cantSignIn; }
    }
    private bool _cantSignIn;

    public void Init()
    {
        _awardArray = GameConst.Instance.GetSignInOptiond;
        _cantSignIn = StorageManager.Instance.storage.cantSignIn;
        // The red point is shown only while signing in is still allowed.
        RedPointManager.Instance.signRedPoint = !_cantSignIn;
        _signInDayCount = StorageManager.Instance.storage.signInDayCount;
    }
}
