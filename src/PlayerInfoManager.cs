/*
 * Holds the player's progress in one lazily created shared instance: gold, diamonds, level and
 * experience, gate level, gun slots, prop counts and gift counters. Init has to run first, since
 * it loads the experience thresholds and the saved values from StorageManager and ConfigManager
 * and then works out how many item slots stay locked. AddExperience raises the level against the
 * thresholds, which in turn recomputes the lock count and fires UnlockItem. AddGateLevel and the
 * ChangeData overloads update the other saved state in place.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class PlayerInfoManager
{
    private static PlayerInfoManager _instance;

    public static PlayerInfoManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerInfoManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Experience totals needed to leave each level: entry i is compared with the experience while
    /// the player is at level i + 1, so the top level is Count + 1.
    /// </summary>
    private List<int> _experienceList = new List<int>();
    private int _experience;
    public List<int> experienceList { get { return _experienceList; } }
    public int experience { get { return _experience; } }

    /// <summary>
    /// These defaults hold until currentSelectGunLevel is assigned, and the type stays -1 until
    /// then.
    /// </summary>
    private string _currentSelectGun = "AK47";
    private int _currentSelectGunLevel = 1;
    private int _currentSelectGunType = -1;
    private int _gateLevel = 1;
    private float _critChance = 0.1f;
    private int[] _goldBuyCount;
    private int[] _diamondBuyCount;
    private int _eLuckyGiftTimes;
    private int _luckyGiftLevels;


    private GunData _showGunData = new GunData();
    private int _gunLevel = 1;
    private int _playerLevel = 1;
    private double _gold;
    private int _diamond;
    // All twelve slots count as locked until Init works the count out from the player level.
    private int _lockCount = 12;
    private int _propUnlockLevel;
    private int _phaseGiftLevel;
    

    private List<GunData> _gunDataList = new List<GunData>();
    private List<int> _powerLevelList = new List<int>();
    private List<int> _propCountList = new List<int>();



    private int _endlessCount;
    private int _waveHightCount;
    private double _goldAward;

    private bool _isIncreased = false;
    public string CurrentSelectGun { get { return _currentSelectGun; } }
    public int currentSelectGunLevel {
        get {
            return _currentSelectGunLevel;
        }

        // Setting the level also looks the gun up in ConfigManager and takes its prefab name and
        // type from there, so the three fields stay in step.
        set {
            _currentSelectGunLevel = value;
            GunInfomation gunInfo = ConfigManager.Instance.GetGunInfomationConfig(value);
            _currentSelectGun = gunInfo.PrefabeName;
            _currentSelectGunType = gunInfo.Type;
        }
    }
    public int currentSelectGunType { get { return _currentSelectGunType; } }
    public int gateLevel { get { return _gateLevel; } }
    public float critChance { get { return _critChance; } }
    

    public int[] goldBuyCount { get { return _goldBuyCount; } }
    public int[] diamondBuyCount { get { return _diamondBuyCount; } }

    public int eLuckyGiftTimes { get { return _eLuckyGiftTimes; } set { _eLuckyGiftTimes = value; } }
    public int luckyGiftLevels { get { return _luckyGiftLevels; } set { _luckyGiftLevels = value; } }

    public GunData showGunData { get { return _showGunData; } }
    public int gunLevel { get { return _gunLevel; } set { _gunLevel = value; } }
    public int playerLevel { get { return _playerLevel; } }
    public double gold { get { return _gold; } set { _gold = value; } }
    public int diamond { get { return _diamond; } set { _diamond = value; } }
    public int lockCount { get { return _lockCount; } }

    public int propUnlockLevel { get { return _propUnlockLevel; } set { _propUnlockLevel = value; } }
    public int phaseGiftLevel { get { return _phaseGiftLevel; } set { _phaseGiftLevel = value; } }

    public List<GunData> gunDataList { get { return _gunDataList; } }
    public List<int> powerLevelList { get { return _powerLevelList; } }
    public List<int> propCountList { get { return _propCountList; } }

    public delegate void UnlockItemEventHandler();
    public event UnlockItemEventHandler UnlockItem;


    public bool firstHome = true;
    public bool recommendPhaseGift = true;
    public bool recommendSigninGift = true;
    public int endlessCount { get { return _endlessCount; } set { _endlessCount = value; } }
    public int waveHightCount { get { return _waveHightCount; } set { _waveHightCount = value; } }
    public double goldAward { get { return _goldAward; } set { _goldAward = value; } }

    public bool isIncreased { get { return _isIncreased; } }
    public int preLevel;

    public void Init()
    {
        // Init adds to the list without clearing it, so each further call appends another copy of
        // the thresholds.
        foreach (JToken item in GameConst.Instance.ExperienceConfig)
        {
            _experienceList.Add((int)item);
        }

        _powerLevelList = ConfigManager.Instance.powerLevelList;

        _gunDataList = StorageManager.Instance.storage.gunDataList;
        _goldBuyCount = StorageManager.Instance.storage.goldBuyCount;
        _diamondBuyCount = StorageManager.Instance.storage.diamondBuyCount;
        _gold = StorageManager.Instance.storage.gold;
        _diamond = StorageManager.Instance.storage.diamond;
        _gunLevel = StorageManager.Instance.storage.gunLevel;
        _showGunData = StorageManager.Instance.storage.showGunData;
        // Saved levels above the top level are clamped: with 30 thresholds, a saved level of 40
        // becomes 31.
        _playerLevel = StorageManager.Instance.storage.playerLevel > _experienceList.Count + 1 ? _experienceList.Count + 1 : StorageManager.Instance.storage.playerLevel;
        _experience = StorageManager.Instance.storage.experience;

        _gateLevel = StorageManager.Instance.storage.gateLevle;

        _endlessCount = StorageManager.Instance.storage.endlessCount;
        _waveHightCount = StorageManager.Instance.storage.waveHightCount;

        _propCountList = StorageManager.Instance.storage.propCountList;

        _propUnlockLevel = StorageManager.Instance.storage.propUnlockLevel;

        _phaseGiftLevel = StorageManager.Instance.storage.phaseGiftLevel;

        _luckyGiftLevels = StorageManager.Instance.storage.luckyGiftLevels;

        _eLuckyGiftTimes = ConfigManager.Instance.luckyGiftInfomation.Time;

        // preLevel keeps the gate level as loaded, while AddGateLevel moves _gateLevel on.
        preLevel = _gateLevel;
        
        UpdateLockCount();
    }

    public void UpdateLockCount()
    {
        // Once every slot is unlocked, the count is not recomputed again and UnlockItem no longer
        // fires.
        if (_lockCount <= 0)
        {
            return;
        }

        // One slot opens per level: level 1 leaves 8 locked, level 3 leaves 6, and level 9 and
        // above leave none.
        int lockCount = 9 - _playerLevel;

        _lockCount = lockCount > 0 ? lockCount : 0;

        // Fires on each recompute, even when the count has not changed.
        UnlockItem?.Invoke();
    }

    public int GetActiveItem()
    {
        int count = 0;

        foreach (GunData item in _gunDataList)
        {
            // Counts every slot whose level is anything other than -1.
            if (item.level != -1)
            {
                count++;
            }
        }

        return count;
    }

    public void ChangeData(GunData data)
    {
        if (data == null) return;
        // parentId is used as the index into _gunDataList, so it has to lie inside the list. Only
        // these fields are copied into the existing entry, and SetEarn then runs on it.
        _gunDataList[data.parentId].level = data.level;
        _gunDataList[data.parentId].openTime = data.openTime;
        _gunDataList[data.parentId].boxType = data.boxType;
        _gunDataList[data.parentId].SetEarn();
    }

    public void ChangeData(int parentId, double openTime)
    {
        _gunDataList[parentId].openTime = openTime;
    }

    public bool AddExperience(int cout)
    {
        int startLevel = _playerLevel - 1;
        _experience += cout;
        bool isUpgrade = false;

        // At the top level no more levels can be gained, so experience is capped at the last
        // threshold and false is returned.
        if (_playerLevel >= _experienceList.Count + 1)
        {
            int maxExperience = _experienceList[_experienceList.Count - 1];
            _experience = _experience >= maxExperience ? maxExperience : _experience;
            return isUpgrade;
        }

        // Thresholds are running totals, since experience is not reduced on levelling. With
        // thresholds 100, 250 and 450, level 1 and 90 experience, adding 200 gives 290: it passes
        // 100 and 250, stops at 450, leaves level 3 and returns true.
        while (_experience >= _experienceList[startLevel])
        {
            _playerLevel++;
            isUpgrade = true;

            // Stops at the top level so the next index does not run past the list.
            if (_playerLevel >= _experienceList.Count + 1)
            {
                break;
            }

            startLevel = _playerLevel - 1; 
        }

        // _isIncreased records whether this level-up unlocked slots; it keeps its old value when
        // no level is gained.
        if (isUpgrade)
        {
            int count = _lockCount;
            UpdateLockCount();
            _isIncreased = count != _lockCount;
        }

        return isUpgrade;
    }

    public void AddGateLevel()
    {
        _gateLevel++;

        int count = ConfigManager.Instance.levelConfig.Count;
        // Capped at the number of entries in levelConfig, so further calls at the last gate change
        // nothing.
        _gateLevel = _gateLevel > count ? count : _gateLevel;
    }
}
