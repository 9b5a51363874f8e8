/*
 * Runs the daily reset. It keeps the end-of-day time of the last reset, loaded from storage in
 * Awake, and when UpdateAwardTime finds the current time past it, resets counters across several
 * managers. Init creates the persistent host object and sets Instance, which stays null until
 * then.
 */
using UnityEngine;

public class UpdateAwardManager : MonoBehaviour
{
    /// <summary>
    /// 上次刷新奖励时间
    /// </summary>
    private System.DateTime _lastUpdateAwardTime;

    public System.DateTime lastUpdateAwardTime
    {
        get
        {
            return _lastUpdateAwardTime;
        }
        set
        {
            _lastUpdateAwardTime = value;
        }
    }

    /// <summary>
    /// 时间间隔
    /// </summary>
	private System.TimeSpan _timeSpan;
	
	
	private void Awake()
	{
	    // If the stored string fails to parse, the field becomes DateTime.MinValue, so the first
	    // check triggers a reset.
	    System.DateTime.TryParse(StorageManager.Instance.storage.lastUpdateAwardTime,out _lastUpdateAwardTime);
	}
    
    private static UpdateAwardManager _instance;
    public static UpdateAwardManager Instance
    {
        get { return _instance; }
    }

    public static void Init()
    {
        GameObject go = new GameObject("UpdateAwardManager");
        // AddComponent on an active object runs Awake at once, so the stored time is loaded before
        // Init returns.
        _instance = go.AddComponent<UpdateAwardManager>();
        DontDestroyOnLoad(go);
    }
	
    /// <summary>
    /// 更新刷新时间
    /// </summary>
    public void UpdateAwardTime()
    {
        var nowTime = System.DateTime.Now;
        _timeSpan = nowTime- _lastUpdateAwardTime;
        // Positive whenever now is past the stored 23:59:59 mark. Stored 23:59:59 on one day and
        // checked at 08:00 the next gives about 0.33 days, so the reset runs.
        if (_timeSpan.TotalDays > 0)
        {
            UpdateAward();
        }
    }
    
    private void UpdateAward()
    {
        // Storing the end of today rather than now makes the next reset happen at the first check
        // after midnight.
        _lastUpdateAwardTime = new System.DateTime(System.DateTime.Now.Year,System.DateTime.Now.Month,System.DateTime.Now.Day,23,59,59);
        StorageManager.Instance.RestCount();

        SignInManager.Instance.signInDayCount++;
        
        SignInManager.Instance.cantSignIn = false;

        TaskManager.Instance.RefreshTask();

        GoldPropsManager.Instance.RefreshInvestment();
        
        PlayerInfoManager.Instance.endlessCount = (int) GameConst.Instance.GetEndlessOption["participate"];
        RankManager.Instance.RefreshRank();
        Debug.Log("开始刷新奖励");
    }
}
