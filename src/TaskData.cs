/*
 * Plain holder for one task's settings and progress, filled and read through properties with no
 * checks or logic between them.
 */
using UnityEngine;
using UnityEngine.UI;

// 创建的道具数据
public class TaskData
{
    private string _type;
    private int _times;
    private int _prizeNum;
    private string _prizeType;
    private int _needTimes;
    private bool _canReceivePrize;
    private string _taskName;
    private string _taskDesc;
    private string _key; // 需要计数的行为
    private int _adType;
    
    public string type
    {
        set
        {
            _type = value;
        }
        get { return _type; }
    }

    /// <summary>
    /// Write-only: the prize type can be set, but nothing here reads it back; key works the same
    /// way.
    /// </summary>
    public string prizeType
    {
        set { _prizeType = value; }
    }

    /// <summary>
    /// Nothing here clamps times to needTimes or keeps it non-negative.
    /// </summary>
    public int times
    {
        set { _times = value; }
        get { return _times;}
    }

    public int prizeNum
    {
        set { _prizeNum = value; }
        get { return _prizeNum; }
    }

    public int needTimes
    {
        set { _needTimes = value; }
        get { return _needTimes; }
    }

    /// <summary>
    /// Stored separately from times and needTimes; whoever updates progress must set it to match.
    /// </summary>
    public bool canReceivePrize
    {
        set { _canReceivePrize = value; }
        get { return _canReceivePrize; }
    }

    public string taskDesc
    {
        set { _taskDesc = value; }
        get { return _taskDesc; }
    }

    public string taskName
    {
        set { _taskName = value; }
        get { return _taskName; }
    }

    public string key
    {
        set { _key = value; }
    }

    public int adType
    {
        set { _adType = value; }
        get { return _adType; }
    }
}
