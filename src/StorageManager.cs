/*
 * Keeps the single Storage save in a lazily created singleton. InitData must run first: it fills
 * _storage from an archive JObject, patching missing values, or builds a new save with defaults.
 * SyncData then copies live values from the game's manager singletons into _storage, serializes it
 * and uploads it through LWSDK, returning a Task that finishes with the first upload's result. A
 * version counter, taken from the loaded archive and raised once per sync, goes with that upload.
 * _setActiveDay and _setLastOnlineTime together raise activeDay at most once per process when the
 * calendar day has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Threading.Tasks;
using LWSDK;
using Newtonsoft.Json.Linq;

public class StorageManager
{
    private static StorageManager _instance;

    private Storage _storage;

    /// <summary>
    /// Replaced on the first Instance access by a directory that the Android activity returns.
    /// </summary>
    private static string filepath = Application.persistentDataPath + "/data";

    /// <summary>
    /// Set from the loaded archive and raised atomically on each sync, e.g. a loaded version 7
    /// makes the next upload send 8.
    /// </summary>
    private int _version = 0;

    public Storage storage
    {
        get { return _storage; }
    }

    public static StorageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StorageManager();
                Debug.Log("====================初始化數據================");
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                filepath = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("GetFiresPath") + "/data";
            }
            return _instance;
        }
    }

    private bool _isAddDay = false; //有使用，使用后进入游戏只增加一天

    /// <summary>
    /// 同步本地数据
    /// </summary>
    public Task<bool> SyncData(bool setLastOnlineTime = true)
    {
        // The timestamp is updated first so the upload carries it.
        if (setLastOnlineTime)
        {
            _setLastOnlineTime();
        }
        Debug.Log("更新存档: " + PlayerInfoManager.Instance.gateLevel);
        _storage.diamond = PlayerInfoManager.Instance.diamond;
        _storage.gold = PlayerInfoManager.Instance.gold;
        _storage.gunLevel = PlayerInfoManager.Instance.gunLevel;
        _storage.showGunData = PlayerInfoManager.Instance.showGunData;
        _storage.playerLevel = PlayerInfoManager.Instance.playerLevel;
        _storage.experience = PlayerInfoManager.Instance.experience;
        _storage.gateLevle = PlayerInfoManager.Instance.gateLevel;
        _storage.endlessCount = PlayerInfoManager.Instance.endlessCount;
        _storage.waveHightCount = PlayerInfoManager.Instance.waveHightCount;
        _storage.propCountList = PlayerInfoManager.Instance.propCountList;
        _storage.propUnlockLevel = PlayerInfoManager.Instance.propUnlockLevel;
        _storage.phaseGiftLevel = PlayerInfoManager.Instance.phaseGiftLevel;
        _storage.luckyGiftLevels = PlayerInfoManager.Instance.luckyGiftLevels;
        _storage.gainLevel = PrivilegeManager.Instance.GainLevel;
        _storage.depreciateLevel = PrivilegeManager.Instance.DepreciateLevel;
        _storage.gainsBonus = PrivilegeManager.Instance.gainsBonus;

        _storage.airDropBoxCount = AirDropManager.Instance.boxCount;
        _storage.airDropGunCount = AirDropManager.Instance.gunCount;
        _storage.airDropType = AirDropManager.Instance.airDropType;
        _storage.airDropMust = AirDropManager.Instance.must;
        _storage.airDropFirst = AirDropManager.Instance.first;
        _storage.gunLevelList = AirDropManager.Instance.gunLevelList;
        _storage.itemList = AirDropManager.Instance.itemList;
        _storage.cantSignIn = SignInManager.Instance.cantSignIn;
        _storage.signInDayCount = SignInManager.Instance.signInDayCount;
        _storage.lastUpdateAwardTime = UpdateAwardManager.Instance.lastUpdateAwardTime.ToString();
        _storage.DialCount = DialManager.Instance.dialCount;
        _storage.DialGunList = DialManager.Instance.dialGunList;
        _storage.UpdateDialTime = DialManager.Instance.updateDialTime;
        _storage.taskData = TaskManager.Instance.TaskData;
        _storage.tutorialStep = TutorialStepManager.Instance.tutorialStep;
        _storage.tutorialBuyCount = TutorialStepManager.Instance.tutorialBuyCount;
        _storage.recruitCount = TutorialStepManager.Instance.recruitCount;
        _storage.offineGetCount = TutorialStepManager.Instance.offineGetCount;
        _storage.failCount = TutorialStepManager.Instance.failCount;
        _storage.isFirstGetDiamond = TutorialStepManager.Instance.isFirstGetDiamond;
        _storage.videoGetTimes = TutorialStepManager.Instance.videoGetTimes;
        _storage.investmentData = GoldPropsManager.Instance.investmentData;
        _storage.rankList = RankManager.Instance.rankList;
        _storage.myRankData = RankManager.Instance.myData;
        // Each call takes the next version before the snapshot, so two quick syncs send different
        // numbers.
        int currentVersion = Interlocked.Increment(ref _version);
        JObject archiveData = JObject.FromObject(_storage);

        var isSuccess = new TaskCompletionSource<bool>();
        // TrySetResult lets only the first answer settle the task; a later answer is ignored.
        LWSDK.UnityWrapper.updateArchiveInfo(archiveData, currentVersion, false, (code, msg, data, strData) =>
        {
            Debug.Log("SyncData Success");
            isSuccess.TrySetResult(true);
        }, (code, msg) =>
        {
            isSuccess.TrySetResult(false);
        });
        // Second upload of the same snapshot with version 1; its result does not affect the
        // returned task.
        LWSDK.UnityWrapper.updateArchiveInfo(archiveData, 1, false, (code, msg, data, strData) =>
        {
            Debug.Log("SyncData Success");
        }, (code, msg) =>
        {
        });
        // Blocking on the result happens on a pool thread, so the caller can await without
        // blocking its own thread.
        return Task<bool>.Factory.StartNew(() =>
        {
            if (_storage != null)
            {
                // Waits for the first upload's answer, which may come after this method returns.
                return isSuccess.Task.Result;
            }
            else
            {
                return false;
            }
        });
    }

    //设置需要重置的jarray
    private void _resetArray()
    {
        // Pads or cuts each array to 30 entries, keeping the existing values: length 25 gets 1 at
        // indexes 25 to 29, and length 35 loses its last five.
        if (_storage.diamondBuyCount.Length != 30)
        {
            int[] newDiamondBuyCount = new int[30];
            for (int i = 0; i < newDiamondBuyCount.Length; i++)
            {
                if (i < _storage.diamondBuyCount.Length)
                {
                    newDiamondBuyCount[i] = _storage.diamondBuyCount[i];
                }
                else
                {
                    newDiamondBuyCount[i] = 1;
                }
            }
            _storage.diamondBuyCount = newDiamondBuyCount;
        }
        if (_storage.goldBuyCount.Length != 30)
        {
            int[] newGoldBuyCount = new int[30];
            for (int i = 0; i < newGoldBuyCount.Length; i++)
            {
                if (i < _storage.goldBuyCount.Length)
                {
                    newGoldBuyCount[i] = _storage.goldBuyCount[i];
                }
                else
                {
                    newGoldBuyCount[i] = 1;
                }
            }
            _storage.goldBuyCount = newGoldBuyCount;
        }
    }

    public void InitData(JObject data, int version)
    {
        Debug.Log("存档数据：" + data);
        if (data != null)
        {
            // Archive keys map onto Storage fields by name; absent keys stay at their defaults,
            // which the checks below patch.
            Storage storage = data.ToObject<Storage>();

            Interlocked.Exchange(ref _version, version);
            _storage = storage;

            if (_storage.failCount == null)
            {
                _storage.failCount = new int[5];
            }
            if (_storage.gainsBonus == 0)
            {
                _storage.gainsBonus = 1f;
            }
            if (_storage.propUnlockLevel == 0)
            {
                _storage.propUnlockLevel = 1;
            }
            // A list shorter than 4 is thrown away, not extended, e.g. [5, 3] becomes [2, 2, 2,
            // 2].
            if (_storage.propCountList == null || _storage.propCountList.Count < 4)
            {
                _storage.propCountList = new List<int>();
                for (int i = 0; i < 4; i++)
                {
                    _storage.propCountList.Add(2);
                }
            }
            if (string.IsNullOrEmpty(_storage.lastHomeTime))
            {
                _storage.lastHomeTime = System.DateTime.Now.ToString();
            }
            if (_storage.itemList == null)
            {
                _storage.itemList = new List<ItemInfomation>();
            }
            _resetArray();
        }
        else
        {
            // New save: gold and diamonds come from GameConst, there are 12 gun slots at level -1
            // with only the first at level 1, and all 60 buy-count slots start at 1.
            _storage = new Storage();
            _storage.gold = GameConst.Instance.GetDefaultGold;
            _storage.diamond = GameConst.Instance.GetDefaultDiamond;
            _storage.gunLevel = 1;
            Debug.Log("存档数据3：");
            _storage.goldBuyCount = new int[30];
            Debug.Log("存档数据4：");
            _storage.diamondBuyCount = new int[30];

            Debug.Log("存档数据5：");
            _storage.gunDataList = new List<GunData>();
            Debug.Log("存档数据6：");
            _storage.propCountList = new List<int>();
            Debug.Log("存档数据7：");
            _storage.showGunData = new GunData();
            _storage.showGunData.level = 1;

            Debug.Log("存档数据17：");
            _storage.playerLevel = 1;
            _storage.gunLevelList = new List<int>();

            _storage.gateLevle = 1;

            Debug.Log("存档数据18：");
            _storage.UpdateDialTime = GameConst.Instance.DialUpdateTime;
            _storage.DialCount = GameConst.Instance.DialMaxCount;
            Debug.Log("存档数据19：");
            _storage.DialGunList = new List<int>();
            Debug.Log("存档数据20：");
            _storage.tutorialStep = GameType.TutorialStep.fistGame;
            Debug.Log("存档数据21：");
            _storage.failCount = new int[5];

            Debug.Log("存档数据13：");
            _storage.investmentData = new Dictionary<string, InvestmentData>();
            Debug.Log("存档数据14：");
            // The starting wave comes from the "participate" entry of the endless options.
            _storage.endlessCount = (int)GameConst.Instance.GetEndlessOption["participate"];
            Debug.Log("存档数据15：");
            _storage.gainsBonus = 1f;

            _storage.propUnlockLevel = 1;

            _storage.itemList = new List<ItemInfomation>();


            Debug.Log("存档数据8：");
            for (int i = 0; i < 4; i++)
            {
                _storage.propCountList.Add(2);
            }
            Debug.Log("存档数据9：");
            for (int i = 0; i < 12; i++)
            {
                GunData tempData = new GunData();
                tempData.parentId = i;
                tempData.level = -1;
                _storage.gunDataList.Add(tempData);
            }
            Debug.Log("存档数据10：");
            _storage.gunDataList[0].level = 1;

            for (int i = 0; i < 30; i++)
            {
                _storage.goldBuyCount[i] = 1;
                _storage.diamondBuyCount[i] = 1;
            }
            Debug.Log("存档数据11：");
            _storage.lastOnlineTime = System.DateTime.Now.ToString();


            _storage.lastHomeTime = System.DateTime.Now.ToString();

            // Set to 23:59:59 of today, not to the current time.
            _storage.lastUpdateAwardTime = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 23, 59, 59).ToString();

            RestCount();

            Debug.Log("存档数据12：");

            // Only a new save reports guide step 1, and that can show a feed ad through
            // reportUserGuide.
            GameConst.Instance.sdkManager.reportUserGuide(1, null);
        }
        // Both branches end here; taskData is never set in the new-save branch, so
        // TaskManager.Init gets whatever the Storage default is.
        TaskManager.Instance.Init(_storage.taskData);
        // A new save has just set lastOnlineTime to now, so the day difference is 0 and activeDay
        // stays put.
        _setActiveDay();
    }
    private void _setLastOnlineTime()
    {
        // Must run before lastOnlineTime is overwritten, because it compares against the previous
        // value.
        _setActiveDay();
        DateTime current = System.DateTime.Now;
        DateTime date = new DateTime();
        if (_storage == null || _storage.lastOnlineTime == null) { return; }
        // If parsing fails, date is DateTime.MinValue, so the comparison below always picks the
        // current time.
        DateTime.TryParse(_storage.lastOnlineTime, out date);
        // Keeps whichever is later; if the device clock went back, the stored time stays.
        _storage.lastOnlineTime = System.DateTime.Compare(current, date) > 0 ? current.ToString() : _storage.lastOnlineTime;
    }

    private void _setActiveDay()
    {
        if (_storage == null || _storage.lastOnlineTime == null || _isAddDay) { return; }
        DateTime current = DateTime.Now;
        DateTime date = new DateTime();
        DateTime.TryParse(_storage.lastOnlineTime, out date);
        // Counts calendar days, not elapsed hours: a stored 23:50 yesterday and now 00:10 gives 1.
        int dayDiff = (current.Date - date.Date).Days;
        if (dayDiff >= 1 && !_isAddDay)
        {
            _isAddDay = true;
            _storage.activeDay++;
        }
    }

    public void RestCount()
    {
    }
}
