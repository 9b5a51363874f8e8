/*
 * Holds one gun's level plus the earning values derived from it. Setting level recomputes the
 * interval, gold per earning, average earning and speeded interval from EarnConfig, and resets the
 * last-earned mark to EarningsManager's count. SetEarn then reapplies the privilege multipliers to
 * gold and average, so it must follow any level change for those multipliers to hold.
 */
using UnityEngine;

public class GunData
{
    private int _level;
    public int level
    {
        set
        {
            _level = value;
            // The interval falls 5% per level, is multiplied by 1000 and rounded: level 3 gives
            // time*0.9025*1000.
            _earningTime = Mathf.RoundToInt((float)GameConst.Instance.EarnConfig["time"] * Mathf.Pow(0.95f, _level - 1)*1000);
            // Gold doubles per level and the average grows 2.1 times: level 3 gives produce*4 and
            // total*4.41.
            _earningGoldCout = (float)GameConst.Instance.EarnConfig["produce"] * Mathf.Pow(2, level - 1);
            _lastEarningTime = EarningsManager.Instance.count;
            _averageEarning = (float)GameConst.Instance.EarnConfig["total"] * Mathf.Pow(2.1f, level - 1);
            _speedEarningTime = _earningTime * GameConst.Instance.GetSpeedRate;
        }
        get { return _level; }
    }
    public int boxType;
    public int parentId{ get; set;}
    public double openTime;
    private int _earningTime;
    private long _lastEarningTime;
    private double _earningGoldCout;
    private double _averageEarning;
    private double _speedEarningTime; 
    
    public double GetSpeedEarningTime()
    {
        return _speedEarningTime;
    }
    
    // 基于初始魔盒数据 在购买特权后更新 不能用在枪械融合专场
    public void SetEarn()
    {
        // Levels -1 and 0 are skipped; CleanGun uses -1 when no gun is shown.
        if(_level!=-1 && _level != 0)
        {
            _earningGoldCout = (float)GameConst.Instance.EarnConfig["produce"] * Mathf.Pow(2, level - 1);
            _earningGoldCout *= PrivilegeManager.Instance.gainGate;
            _earningGoldCout *= PrivilegeManager.Instance.gainsBonus;
            
            _averageEarning = (float)GameConst.Instance.EarnConfig["total"] * Mathf.Pow(2.1f, level - 1);
            _averageEarning *= PrivilegeManager.Instance.gainGate;
            _averageEarning *= PrivilegeManager.Instance.gainsBonus;
        }        
    }
    public int GetEarningTime()
    {
        return _earningTime;
    }
    public long GetLastEarnedTime()
    {
        return _lastEarningTime;
    }

    public void SetLastEarnedTime(long time)
    {
        _lastEarningTime = time;
    }

    public double GetEarningGoldCout()
    {
        return _earningGoldCout;
    }
    public double GetAverageEarning()
    {
        return _averageEarning;
    }
}
