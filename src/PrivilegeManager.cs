/*
 * Keeps two paid upgrade tracks, a gain multiplier and a discount, each with its own level. Init
 * loads the saved levels and bonus, builds one PrivilegeData per config entry for both tracks,
 * sorts the combined list for display and works out the current gain and discount values. After a
 * level changes, UpdateGainGate, UpdateDepreciateGate and SortPrivilegeData have to be called
 * again, since the setters only store the number.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PrivilegeManager
{
    private static PrivilegeManager _instance;

    public static PrivilegeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PrivilegeManager();
            }
            return _instance;
        }
    }

    public struct PrivilegeData
    {
        public int level;
        public float gate;
        public double cost;
        public PrivilegeType type;
    }

    public enum PrivilegeType
    {
        depreciate = 1, 
        gain = 2,
    }

    /// <summary>
    /// The multiplier starts at 1, and it keeps that value while the gain level is 0.
    /// </summary>
    private float _gainGate = 1;
    private float _gainsBonus = 1;
    public float gainGate { get { return _gainGate; } }


    private float _depreciateGate;
    private int _gainLevel;
    private int _depreciateLevel;

    private List<PrivilegeData> _dataList = new List<PrivilegeData>();
    private List<PrivilegeData> _gainDataList = new List<PrivilegeData>();
    private List<PrivilegeData> _depreciateDataList = new List<PrivilegeData>();

    public float depreciateGate { get { return _depreciateGate; } }

    public int GainLevel
    {
        get
        {
            return _gainLevel;
        }

        set
        {
            _gainLevel = value;
        }
    }

    public int DepreciateLevel
    {
        get
        {
            return _depreciateLevel;
        }

        set
        {
            _depreciateLevel = value;
        }
    }

    public List<PrivilegeData> dataList { get { return _dataList; } }
    public List<PrivilegeData> gainDataList { get { return _gainDataList; } }
    public List<PrivilegeData> depreciateDataList { get { return _depreciateDataList; } }

    public float gainsBonus
    {
        get
        {
            return _gainsBonus;
        }

        set
        {
            _gainsBonus = value;
        }
    }

    public void Init()
    {
        _gainLevel = StorageManager.Instance.storage.gainLevel;
        _depreciateLevel = StorageManager.Instance.storage.depreciateLevel;
        _gainsBonus = StorageManager.Instance.storage.gainsBonus;

        Dictionary<string, object> result = JsonConvert.DeserializeObject<Dictionary<string, object>>(GameConst.Instance.GainCtrl.ToString());

        // Levels are numbered from 1 in the order the dictionary yields its keys. Each value is
        // read as an object with cost and gain fields, or cost and discount below.
        int level = 0;
        foreach (string key in result.Keys)
        {
            level++;
            JObject info = (JObject)result[key];

            PrivilegeData temp = new PrivilegeData();

            temp.type = PrivilegeType.gain;
            temp.level = level;
            temp.cost = (double)info["cost"];
            temp.gate = (float)info["gain"];

            _dataList.Add(temp);
            _gainDataList.Add(temp);
        }

        result = JsonConvert.DeserializeObject<Dictionary<string, object>>(GameConst.Instance.DiscountCtrl.ToString());

        level = 0;
        foreach (string key in result.Keys)
        {
            level++;
            JObject info = (JObject)result[key];

            PrivilegeData temp = new PrivilegeData();

            temp.type = PrivilegeType.depreciate;
            temp.level = level;
            temp.cost = (double)info["cost"];
            temp.gate = (float)info["discount"];

            _dataList.Add(temp);
            _depreciateDataList.Add(temp);
        }

        SortPrivilegeData();

        UpdateGainGate();
        UpdateDepreciateGate();
    }

    public void UpdateGainGate()
    {
        if (_gainLevel > 0)
        {
            // Levels are 1-based, so level n reads entry n - 1 and must not exceed the list
            // length. A gain of 0.2 gives a multiplier of 1.2.
            _gainGate = _gainDataList[_gainLevel - 1].gate + 1;
        }
    }

    public void UpdateDepreciateGate()
    {
        if(_depreciateLevel > 0)
        {
            // The discount is stored as configured, with nothing added. At level 0 it keeps its
            // previous value, which is 0 at first.
            _depreciateGate = _depreciateDataList[_depreciateLevel - 1].gate;
        }
    }

    public void SortPrivilegeData()
    {
        _dataList.Sort(delegate (PrivilegeData a, PrivilegeData b) {
            int aScore = 0;
            int bScore = 0;

            int aLevel = 0;
            int bLevel = 0;

            if(a.type == PrivilegeType.gain)
            {
                aLevel = _gainLevel;
            }else
            {
                aLevel = _depreciateLevel;
            }

            if (b.type == PrivilegeType.gain)
            {
                bLevel = _gainLevel;
            }
            else
            {
                bLevel = _depreciateLevel;
            }

            // Entries are grouped by the current level of their own track: the next one to buy
            // scores 100000, later locked ones 10000 and owned ones 1000.
            if (aLevel + 1 == a.level)
            {
                aScore = 100000;
            }else if(aLevel >= a.level)
            {
                aScore = 1000;
            }else
            {
                aScore = 10000;
            }

            if (bLevel + 1 == b.level)
            {
                bScore = 100000;
            }
            else if (bLevel >= b.level)
            {
                bScore = 1000;
            }
            else
            {
                bScore = 10000;
            }

            // Within a group, lower levels and gain entries come first, with the type adding 200
            // for gain and 100 for discount. With gain level 2 and discount level 0, gain level 3
            // scores 101197 and discount level 1 scores 101099, so gain level 3 leads.
            aScore = aScore + 1000 - a.level + (int)a.type * 100;
            bScore = bScore + 1000 - b.level + (int)b.type * 100;

            // Subtracting in this order sorts by descending score.
            return bScore - aScore;
        });
    }
}
