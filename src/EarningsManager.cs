/*
 * Runs a background thread that ticks about every 33 ms and advances the game's timers: per-gun
 * gold earnings, the speed-up countdown, air drops, auto-compound, the shop free claim, dial
 * refill and investment countdowns. Work aimed at UI listeners is handed to the main thread
 * through Loom.QueueOnMainThread, so those events fire there. Init starts the thread, StopEaring
 * stops and joins it, and StarEaring starts it again. GetLastOfflineEarnings applies the time
 * spent offline to the dial and investment timers and prices the missed earnings, while the
 * remaining methods format numbers and times for display.
 */
using System;
using System.Threading;
using UnityEngine;

public class EarningsManager
{
    private static EarningsManager _instance;

    public delegate void SpeedUpEventHandler(string time);

    public delegate void AddGoldEventHandler(int id);

    public delegate void InvestmentEventHandler(string key);
    
    public delegate void AutoCompoundEventHandler();

    public delegate void UpdateRedPointEventHandler();

    public delegate void DialTimeEventHandler();
    
    public event AddGoldEventHandler AddGold;
    
    public event InvestmentEventHandler Investment;
    
    public event Action UpdateEarnEvent;
    
    public event SpeedUpEventHandler SpeedUp;

    public event AutoCompoundEventHandler AutoCompound;

    public event UpdateRedPointEventHandler UpdateRedPoint;
    
    public event DialTimeEventHandler DialTimeChange;

    /// <summary>
    /// This is non-null while a loop is running, and Init refuses to start a second thread, so
    /// StopEaring must clear it before StarEaring can restart.
    /// </summary>
    private Thread _updateThread;
    
    /// <summary>
    /// Counts milliseconds of ticking, advanced by 33 per tick only while gun data exists. Gun
    /// last-earned times are stamped with this value.
    /// </summary>
    private long _count = 0;

    private double _speedUpTime = 0;

    /// <summary>
    /// Each tick adds 0.033 s to these counters. The speed-up and auto-compound counters are
    /// applied once they reach 1: after 31 ticks the value is 1.023, and that amount is subtracted
    /// from the remaining time. The air-drop and free-claim counters are compared with their
    /// GameConst thresholds instead.
    /// </summary>
    private double _speedUpTimeCount;
    private double _airDropTimeCount;
    private double _freeGetTimeCount;
    private double _autoCompoundTimeCount;
    /// <summary>
    /// Holds the remaining auto-compound seconds. It only counts down while above zero and is
    /// clamped to zero when it runs out.
    /// </summary>
    private double _autoCompoundTime;

    private bool _canFreeGet;

    private bool _updating;

    private bool _isSpeedUp;
    private double _dialTimeCount;
    private double _investmentCount;

    /// <summary>
    /// GetLastOfflineEarnings clears this flag every time it runs.
    /// </summary>
    private bool _showEarningsTips = true;

    public long count => _count;
    
    public double speedUpTime => _speedUpTime;

    public double autoCompoundTime
    {
        get { return _autoCompoundTime; }
        set { _autoCompoundTime = value; }
    }

    public bool canFreeGet
    {
        get { return _canFreeGet; }
        set { _canFreeGet = value; }
    }

    public bool IsSpeedUp
    {
        get { return _isSpeedUp; }
    }

    public bool ShowEarningsTips
    {
        get { return _showEarningsTips; }
        set { _showEarningsTips = value; }
    }

    /// <summary>
    /// Index n marks how many groups of three digits NumberFormat dropped.
    /// </summary>
    private string[] _unitSuffixes = new string[]{"","K","M","B","T", "C", "D", "E", "F", "G", "H", "I", "J"};
    public static EarningsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EarningsManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns at once if a thread already exists, so repeated calls leave a single loop running.
    /// </summary>
    public void Init()
    {
        if (_updateThread != null)
        {
            return;
        }
        _updateThread = new Thread(_onTimedEvent);
        // The flag is set before Start so that the loop condition already holds on the thread's
        // first check.
        _updating = true;
        _updateThread.Start();
    }

    /// <summary>
    /// Recomputes earnings for every placed gun on the calling thread, skipping level -1, and then
    /// raises UpdateEarnEvent on the main thread.
    /// </summary>
    public void UpdateEarn()
    {
        foreach (var gun in PlayerInfoManager.Instance.gunDataList)
        {
            if(gun.level==-1)continue;
            gun.SetEarn();
        }

        Loom.QueueOnMainThread(()=>UpdateEarnEvent?.Invoke());
    }
    
    private void _onTimedEvent()
    {
        while (_updating)
        {
            // The sleep comes first, and ticks with no gun data are skipped without advancing
            // _count or any timer, so all countdowns pause until guns are loaded.
            Thread.Sleep(33);
            if (PlayerInfoManager.Instance.gunDataList == null || PlayerInfoManager.Instance.gunDataList.Count == 0)
            {
                continue;
            }

            _count += 33;
            // Earnings run before _updateSpeedUp, so a tick in which the speed-up ends still pays
            // at the faster timing.
            _updateItemEarnings();
            _updateSpeedUp();
            _updateAirDrop();
            _updateAutoCompound();
            _updateFreeGetTime();
            _updateDialTime();
            _updateInvestmentTime();
        }
    }

    private void _updateFreeGetTime()
    {
        // Counts only once the player's gun level reaches FreeCtrlLevel and while no claim is
        // pending. After a claim becomes available, counting stops until canFreeGet is cleared
        // through its setter.
        if (PlayerInfoManager.Instance.gunLevel>=GameConst.Instance.FreeCtrlLevel)
        {
            if (!_canFreeGet)
            {
                _freeGetTimeCount += 0.033;
                if (_freeGetTimeCount >= GameConst.Instance.FreeTimes)
                {
                    _canFreeGet = true;
                    _freeGetTimeCount = 0;
                    RedPointManager.Instance.shopRedPoint = true;
                    Loom.QueueOnMainThread(()=>UpdateRedPoint?.Invoke());
                    Debug.Log("刷新商店领取");
                }
            }
        }
    }

    private void _updateAirDrop()
    {
        // The timer only runs while no air-drop boxes or guns are pending. GetAirDropBox is called
        // on this worker thread, and DistributedEvent is queued to the main thread.
        if (AirDropManager.Instance.boxCount <= 0 && AirDropManager.Instance.gunCount <= 0)
        {
            _airDropTimeCount += 0.033;
            if (_airDropTimeCount >= GameConst.Instance.GetAirboxTime)
            {
                Debug.Log("领空投");
                _airDropTimeCount = 0;
                AirDropManager.Instance.GetAirDropBox();
                Loom.QueueOnMainThread(() =>
                {
                    AirDropManager.Instance.DistributedEvent();
                });
            }
            
        }
    }

    private void _updateItemEarnings()
    {
        foreach (var gunData in PlayerInfoManager.Instance.gunDataList)
        {
            if(gunData.level==-1)continue;
            if(gunData.level==0)continue;
            // earnTime is compared with _count, so it is measured in the same milliseconds.
            double earnTime = _isSpeedUp ? gunData.GetSpeedEarningTime() : gunData.GetEarningTime();
            if (_count - gunData.GetLastEarnedTime() >= earnTime)
            {
                // The stamp is the current tick rather than the due time, so any overshoot is
                // dropped. Starting from a stamp of 0 with an earnTime of 1000, payments land at
                // 1023, 2046 and 3069 ms, one every 31 ticks.
                gunData.SetLastEarnedTime(_count);
                // The amount is read on the worker thread when the payment falls due and is
                // captured by the closure.
                double earningGold = gunData.GetEarningGoldCout();
                // The gold is added on the main thread, which makes every other change to it, so
                // no update is lost. The foreach variable is fresh each iteration, so each queued
                // callback reports its own parentId.
                Loom.QueueOnMainThread(()=>
                {
                    PlayerInfoManager.Instance.gold += earningGold;
                    AddGold?.Invoke(gunData.parentId);
                });
            }
        }
    }

    private void _updateInvestmentTime()
    {
        // Acts as a one-second gate, and any leftover above 1 is discarded when the counter
        // resets.
        _investmentCount += 0.033;
        if(_investmentCount<1)return;
        _investmentCount = 0;
        foreach (var key in GoldPropsManager.Instance.investmentData.Keys)
        {
            // Only running investments count down, by one whole second per pass. ChangeStateToGet
            // moves an entry to CanGet once its time reaches zero.
            if(GoldPropsManager.Instance.investmentData[key].state!=InvestmentState.WaitGet)continue;
            GoldPropsManager.Instance.investmentData[key].time--;
            if (GoldPropsManager.Instance.investmentData[key].time <= 0)
            {
                GoldPropsManager.Instance.ChangeStateToGet(key);
            }

            // Raised every second for each running investment, including the pass that makes it
            // claimable.
            Loom.QueueOnMainThread(() => Investment?.Invoke(key));
        }
    }

    private void _updateDialTime()
    {
        _dialTimeCount += 0.033;
        if (_dialTimeCount < 1)
        {
            return;
        }

        // Subtracts the actual accumulated time, about 1.023 s, rather than a flat second. When
        // the remainder reaches zero, the timer restarts at maxTime and the spins refill to
        // maxCount.
        DialManager.Instance.updateDialTime -= _dialTimeCount;
        _dialTimeCount = 0;
        if (DialManager.Instance.updateDialTime <= 0)
        {
            DialManager.Instance.updateDialTime = DialManager.Instance.maxTime;
            DialManager.Instance.dialCount = DialManager.Instance.maxCount;
            Debug.Log("重置转盘");
        }
        
        // Sent every second, whether or not a refill happened.
        Loom.QueueOnMainThread(()=>DialTimeChange?.Invoke());
    }

    private void _updateAutoCompound()
    {
        if (_autoCompoundTime > 0)
        {
            _autoCompoundTimeCount += 0.033;
            if (_autoCompoundTimeCount >= 1)
            {
                _autoCompoundTime -= _autoCompoundTimeCount;
                _autoCompoundTimeCount = 0;
                // An overshoot below zero is clamped so that listeners see exactly 0, and the
                // event is still sent, so the final state reaches the UI.
                if (_autoCompoundTime < 0)
                {
                    Debug.Log("自动合成结束");
                    _autoCompoundTime = 0;
                }

                Loom.QueueOnMainThread(() => AutoCompound?.Invoke());
            }
        }
    }

    private void _updateSpeedUp()
    {
        if (!_isSpeedUp)
        {
            return;
        }

        // On expiry the flag is cleared and listeners receive an empty string.
        if (_speedUpTime <= 0)
        {
            _speedUpTimeCount = 0;
            _speedUpTime = 0;
            _isSpeedUp = false;
            Loom.QueueOnMainThread(() => SpeedUp?.Invoke(""));
        }
        _speedUpTimeCount += 0.033;
        
        // Each accumulated second reports the remaining time, formatted by ChangeTimeToShow.
        if (_speedUpTimeCount >= 1)
        {
            _speedUpTime -= _speedUpTimeCount;
            _speedUpTimeCount = 0;
            Loom.QueueOnMainThread(() => SpeedUp?.Invoke(ChangeTimeToShow(_speedUpTime)));
        }
    }

    /// <summary>
    /// A speedTime of 0 selects the default GetSpeedNTime. The time is added to what remains and
    /// then capped, so 100 left plus 300 with a cap of 350 gives 350.
    /// </summary>
    public void SetSpeedUp(int speedTime = 0)
    {
        _isSpeedUp = true;
        if (speedTime == 0)
        {
            _speedUpTime += GameConst.Instance.GetSpeedNTime;
        }
        else
        {
            _speedUpTime += speedTime;
        }
            
        _speedUpTime = _speedUpTime >= GameConst.Instance.GetSpeedMaxTime
            ? GameConst.Instance.GetSpeedMaxTime
            : _speedUpTime;
        
        // The new total is reported immediately instead of waiting for the next tick.
        Loom.QueueOnMainThread(() => SpeedUp?.Invoke(ChangeTimeToShow(_speedUpTime)));
    }

    public void StopEaring()
    {
        // Clearing the flag ends the loop after its current sleep and tick. Join blocks the caller
        // until then, and nulling the field lets Init start a fresh thread.
        _updating = false;
        if (_updateThread != null)
        {
            _updateThread.Join();
            _updateThread = null;
        }
    }

    public void StarEaring()
    {
        Init();
    }

    /// <summary>
    /// Sums GetAverageEarning over guns of level 1 and up. During a speed-up, the sum is divided by
    /// GetSpeedRate.
    /// </summary>
    public double GetAllEarnings()
    {
        double earning = 0;
        foreach (var gunData in PlayerInfoManager.Instance.gunDataList)
        {
            if(gunData.level==-1)continue;
            if(gunData.level==0)continue;
            earning += gunData.GetAverageEarning();
        }

        earning = _isSpeedUp ? earning / GameConst.Instance.GetSpeedRate : earning;

        return earning;
    }

    public double GetLastOfflineEarnings()
    {
        // Cleared even when the absence was too short to pay anything.
        _showEarningsTips = false;
        int differTime = GetDaysDiffer();
        // Below GetOfflineMinTime nothing else changes, so the dial and investment timers stay as
        // they were.
        if (differTime < GameConst.Instance.GetOfflineMinTime)
        {
            return 0;
        }

        // whole counts the full refresh periods missed and rest counts the leftover seconds. With
        // maxTime 21600, 5000 s remaining and 25000 s offline: whole is 1 and rest is 3400, so the
        // spins refill and 1600 s remain. With 6000 s offline: whole is 0 and 5000 - 6000 = -1000,
        // so the spins refill and 20600 s remain.
        int whole = differTime / DialManager.Instance.maxTime;
        int rest = differTime % DialManager.Instance.maxTime;
        if (whole >= 1)
        {
            DialManager.Instance.dialCount = DialManager.Instance.maxCount;
            DialManager.Instance.updateDialTime -= rest;
            if (DialManager.Instance.updateDialTime <= 0)
            {
                DialManager.Instance.updateDialTime += DialManager.Instance.maxTime;
            }
        }
        else
        {
            DialManager.Instance.updateDialTime -= rest;
            if (DialManager.Instance.updateDialTime <= 0)
            {
                DialManager.Instance.dialCount = DialManager.Instance.maxCount;
                DialManager.Instance.updateDialTime += DialManager.Instance.maxTime;
            }
        }

        // Investment timers lose the full offline time, uncapped, while the earnings below use a
        // capped time.
        foreach (var key in GoldPropsManager.Instance.investmentData.Keys)
        {
            if(GoldPropsManager.Instance.investmentData[key].state!=InvestmentState.WaitGet)continue;
            GoldPropsManager.Instance.investmentData[key].time -= differTime;
            if (GoldPropsManager.Instance.investmentData[key].time <= 0)
            {
                GoldPropsManager.Instance.ChangeStateToGet(key);
            }
        }

        // Earnings use the offline time capped at GetOfflineMaxTime, multiplied by the per-second
        // rate from GetAllEarnings and by GetOfflineBaseRate.
        differTime = differTime >= GameConst.Instance.GetOfflineMaxTime
            ? GameConst.Instance.GetOfflineMaxTime
            : differTime;
        var lastEarning = GetAllEarnings()
                          * differTime
                          * GameConst.Instance.GetOfflineBaseRate;
        
        Debug.Log("离线" + differTime + "秒获得" + lastEarning);
        return lastEarning;
    }

    public int GetDaysDiffer()
    {
        // If parsing fails, lastTime stays at DateTime.MinValue. The total in seconds ignores
        // milliseconds.
        DateTime.TryParse(StorageManager.Instance.storage.lastOnlineTime, out var lastTime);
        var nowTime = DateTime.Now;

        var sub = nowTime.Subtract(lastTime);
        var differTime = sub.Days * 24 * 60 * 60 + sub.Hours * 60 * 60 + sub.Minutes * 60 + sub.Seconds;
        Debug.Log("离线了：" + differTime + "秒");
        return differTime;
    }

    public double GetHomeTimeDiffer()
    {
        DateTime.TryParse(StorageManager.Instance.storage.lastHomeTime, out var lastTime);
        var nowTime = DateTime.Now;

        var sub = nowTime.Subtract(lastTime);
        // Works like GetDaysDiffer, but for lastHomeTime and computed in double.
        double differTime = sub.Days * 24d * 60d * 60d + sub.Hours * 60d * 60d + sub.Minutes * 60d + sub.Seconds;
        return differTime;
    }

    /// <summary>
    /// Minutes are not wrapped into hours. 3725 gives "62:05", 125.4 gives "02:05" and 179.6 gives "03:00".
    /// </summary>
    public string ChangeTimeToShow(double num)
    {
        int total = Mathf.RoundToInt((float) num);
        string minute = (total / 60).ToString().PadLeft(2, '0');
        string second = (total % 60).ToString().PadLeft(2, '0');
        
        return minute + ":" + second;
    }

    /// <summary>
    /// Hours are not wrapped into days: 3725 gives "01:02:05" and 90000 gives "25:00:00".
    /// </summary>
    public string TransTimeSecondIntToString(long second)
    {
        string res = "";
        long hour = second / 3600;
        if (hour < 10)
        {
            res = res + "0" + hour.ToString();
        }
        else
        {
            res = res + hour.ToString();
        }
        res = res + ":";
        long minute = second % 3600 / 60;
        if (minute < 10)
        {
            res = res + "0" + minute.ToString();
        }
        else
        {
            res = res + minute.ToString();
        }
        res = res + ":";
        long sec = second % 60;
        if (sec < 10)
        {
            res = res + "0" + sec.ToString();
        }
        else
        {
            res = res + sec.ToString();
        }
        return res;
    }

    public string NumberFormat(double number)
    {
        //change number to string
        string num = number.ToString();
        //to fix the string
        string newnumer = number.ToString("#0");
        // The value is rounded to a whole number first. Up to three digits print unchanged. Longer
        // values keep their leading digits plus two truncated digits after the point. For 1234567,
        // which has 7 digits, num1 = ceil(4/3) = 2 and num2 = 1, giving "1.23M"; 12345 gives
        // "12.34K".
        int n = newnumer.Length;
        if (n <= 3)
        {
            num = newnumer;
        }
        else
        {
            int num1 = (int)Math.Ceiling((n - 3) / (double)3);
            int num2 = n - num1 * 3;
            num = newnumer.Substring(0, num2) + "." + newnumer.Substring(num2, 2) + _unitSuffixes[num1];
        }
        return num;
    }

    /// <summary>
    /// Invokes on the calling thread, unlike the timer paths, which queue the event to the main
    /// thread.
    /// </summary>
    public void DispatchUpdateRedPointEvent()
    {
        UpdateRedPoint?.Invoke();
    }
}
