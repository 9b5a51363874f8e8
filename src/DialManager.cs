/*
 * Holds the prize-wheel state: weighted prize entries loaded from GameConst, the remaining spins
 * and seconds until the next refill restored from storage, and a queue of gun levels waiting to be
 * placed. Init must run before GetAwardIndex, which draws an index into dialData using the running
 * weight totals in rateList. EarningsManager counts updateDialTime down and refills dialCount, and
 * CreatGun drains the gun queue into free scene slots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class DialManager
{
    private static DialManager _instance;

    /// <summary>
    /// These are defaults only, and Init overwrites both from GameConst. EarningsManager counts
    /// updateDialTime in seconds, so 21600 is six hours.
    /// </summary>
    private int _maxTime = 21600;
    private int _maxCount = 3;
    private int _dialCount;
    private double _updateDialTime;
    
    private List<int> _dialGunList = new List<int>();

    private List<DialItem> _dialData = new List<DialItem>();

    public static DialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DialManager();
            }
            return _instance;
        }
    }

    public int maxTime => _maxTime;
    
    public int maxCount => _maxCount;

    public int dialCount
    {
        get { return _dialCount; }
        set { _dialCount = value; }
    }

    public double updateDialTime
    {
        get { return _updateDialTime; }
        set { _updateDialTime = value; }
    }

    public List<int> dialGunList => _dialGunList;

    public List<DialItem> dialData => _dialData;
    
    /// <summary>
    /// Holds running totals of the prize weights, one per dialData entry and in the same order, so
    /// the last element is the total weight. For example, weights 50, 30 and 20 give 50, 80 and
    /// 100.
    /// </summary>
    private List<int> rateList=new List<int>();

    public void Init()
    {
        _maxTime = GameConst.Instance.DialUpdateTime;
        _maxCount = GameConst.Instance.DialMaxCount;
        _updateDialTime = StorageManager.Instance.storage.UpdateDialTime;
        _dialCount = StorageManager.Instance.storage.DialCount;
        _dialGunList = StorageManager.Instance.storage.DialGunList;
        var jdata=JsonConvert.DeserializeObject<Dictionary<string,JObject>>(GameConst.Instance.DialData.ToString());
        foreach (var key in jdata.Keys)
        {
            var data = jdata[key];
            DialItem tempItem = default(DialItem);
            tempItem.Desc = (string) data["desc"];
            tempItem.Rate = (int) data["rate"];
            tempItem.Value = (int) data["reward_value"];
            tempItem.Type = (string) data["type"];
            if (rateList.Count == 0)
            {
                rateList.Add(tempItem.Rate);
            }
            else
            {
                var t = rateList[rateList.Count - 1];
                t += tempItem.Rate;
                rateList.Add(t);
            }
            _dialData.Add(tempItem);
        }
    }

    public int GetAwardIndex()
    {
        // Range with int arguments excludes its upper bound, so start runs from 1 to the total.
        // With totals 50, 80 and 100, a draw of 65 first fits 80 and yields index 1, while a draw
        // of 50 yields 0. If Init loaded no entries, indexing rateList throws.
        var start = UnityEngine.Random.Range(1, rateList[rateList.Count - 1] + 1);
        var result = 0;
        for (int i = 0; i < rateList.Count; i++)
        {
            if (start <= rateList[i])
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Places queued gun levels front first, at most as many as GetUnActiveItem reports. With the
    /// queue 3, 5, 7 and two free slots, levels 3 and 5 are created and 7 stays queued.
    /// </summary>
    public void CreatGun(MainSceneController mainSceneController)
    {
        if (_dialGunList.Count == 0)
        {
            return;
        }

        int tempCount = mainSceneController.GetUnActiveItem();
        
        if (tempCount == 0)
        {
            return;
        }

        if (tempCount >= _dialGunList.Count)
        {
            for (int i = 0; i < _dialGunList.Count; i++)
            {
                mainSceneController.CreatNewItem(_dialGunList[i]);
            }
            _dialGunList.Clear();
            return;
        }
        
        for (int i = 0; i < tempCount; i++)
        {
            int level = _dialGunList[0];
            _dialGunList.RemoveAt(0);
            mainSceneController.CreatNewItem(level);
        }
    }

    public struct DialItem
    {
        public int Rate;
        public string Desc;
        public int Value;
        public string Type;
    }
}
