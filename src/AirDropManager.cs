/*
 * Singleton that generates, opens and hands out the contents of airdrop boxes. Init restores
 * counters and items from StorageManager, parses two JSON configs into maxList and minList, and
 * expands the one matching the player's gun level into _data. GetAirDropBox fills _itemList either
 * from the configured guaranteed gun and prop sets or from a random _data entry. OpenAirDropBox
 * arms _gunCount, after which each GetGunLevel call returns the next item in list order. The two
 * events are raised only by CloseButtonClicked and DistributedEvent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AirDropManager
{
    public delegate void AirDropEventHandler();

    public delegate void CloseAirDropEvent();

    /// <summary>
    /// Created lazily on first access, with no locking.
    /// </summary>
    private static AirDropManager _instance;
    private List<int> _gunLevelList = new List<int>();

    private int _boxCount = 0;
    private int _gunCount = 0;
    /// <summary>
    /// Set to 1 after a guaranteed box and to 0 after a random one.
    /// </summary>
    private int _airDropType = 0;
    /// <summary>
    /// Counts random boxes since the last guaranteed one; the guaranteed branch resets it to 0 and
    /// fires once it reaches the configured Must.
    /// </summary>
    private int _must = 0;
    /// <summary>
    /// Incremented on every generated box, so a value of 0 or less marks the first box for the
    /// configured First rule.
    /// </summary>
    private int _first = 0;
    /// <summary>
    /// Number of boxes opened; Init does not restore it, so each new instance starts at 0 and
    /// levels drop by 1 from 10 opens and by 2 from 20.
    /// </summary>
    private int _openAirDropCout = 0;

    public static AirDropManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AirDropManager();
            }

            return _instance;
        }
    }

    public int boxCount
    {
        get { return _boxCount; }
    }

    public int gunCount
    {
        get { return _gunCount; }
    }

    public int airDropType
    {
        get { return _airDropType; }
    }

    public int must
    {
        get { return _must; }
    }

    public int first
    {
        get { return _first; }
    }

    public List<int> gunLevelList
    {
        get { return _gunLevelList; }
    }

    public List<ItemInfomation> itemList
    {
        get { return _itemList; }
    }

    public event AirDropEventHandler AirDrop;
    public event CloseAirDropEvent CloseAirDrop;

    private List<ItemInfomation> _itemList = new List<ItemInfomation>();

    public void Init()
    {
        //开启盲盒的个数
        _boxCount = StorageManager.Instance.storage.airDropBoxCount;
        //开启枪械级数的个数
        _gunCount = StorageManager.Instance.storage.airDropGunCount;
        // Box count, type and both counters come back from storage before any box is generated.
        _airDropType = StorageManager.Instance.storage.airDropType;
        _must = StorageManager.Instance.storage.airDropMust;
        _first = StorageManager.Instance.storage.airDropFirst;
        //长存储此次我方盲盒中的枪械级数
        if (StorageManager.Instance.storage.gunLevelList.Count != 0)
        {
            // Each stored level becomes a type-2 item with count 1; the stored list is then
            // emptied so the conversion happens only once.
            foreach (int value in StorageManager.Instance.storage.gunLevelList)
            {
                ItemInfomation iteminfomation = new ItemInfomation();
                iteminfomation.ItemType = 2;
                iteminfomation.ItemID = value;
                iteminfomation.Count = 1;
                _itemList.Add(iteminfomation);
                
            }
            
            StorageManager.Instance.storage.gunLevelList = new List<int>();
        }
        else
            _itemList = StorageManager.Instance.storage.itemList;

        //获取配置
        InitData(GameConst.Instance.GetAirDropConfig.ToString(), maxList);
        // Both configs must be parsed before InitGunList, which reads maxList or minList.
        InitData(GameConst.Instance.GetAirDropMinConfig.ToString(), minList);
        //初始化列表
        InitGunList();
    }

    /// <summary>
    /// 初始化 概率生成列表
    /// </summary>
    /// <param name="str">配置字符串</param>
    /// <param name="dataList">生成列表</param>
    public void InitData(string str, List<List<int[]>> dataList)
    {
        // Cleared first so repeated calls replace the lists instead of appending.
        dataList.Clear();
        //解析配置
        Dictionary<string, object> item = JsonConvert.DeserializeObject<Dictionary<string, object>>(str);
        //遍历
        foreach (string key in item.Keys)
        {
            // Each JSON value must be a string of pairs such as "2:3,0:1", which becomes
            // [[2,3],[0,1]]; a non-string value makes the cast throw.
            string[] skeyValue = ((string)item[key]).Split(',');
            List<int[]> _list = new List<int[]>();
            foreach (string strs in skeyValue)
            {
                // A pair without ':' or with non-numeric parts throws during conversion.
                string[] skeyValues = strs.Split(':');
                int[] _item = new int[2];
                _item[0] = Convert.ToInt32(skeyValues[0]);
                _item[1] = Convert.ToInt32(skeyValues[1]);
                _list.Add(_item);
            }

            dataList.Add(_list);
        }

    }


    private List<List<int[]>> minList = new List<List<int[]>>(); //配置转换后数组

    private List<List<int[]>> maxList = new List<List<int[]>>(); //配置转换后数组

    //初始化枪列表 -------获取生成的列表
    public void InitGunList()
    {
        _data.Clear();
        // Players at gun level 13 or above use the max config, lower levels the min config.
        var array = PlayerInfoManager.Instance.gunLevel >= 13 ? maxList : minList;
    
    

        foreach (var _list in array)
        {
            List<int> temp = new List<int>();
            foreach (int[] ints in _list)
            {
                int jian = 0;
                if (_openAirDropCout >= 10 && _openAirDropCout < 20)
                {
                    jian = 1;
                }
                else if (_openAirDropCout >= 20)
                {
                    jian = 2;
                }

                // Example: gun level 15, pair [2,3] and 12 opens give jian 1, so level 12 is added
                // three times.
                int temGun = PlayerInfoManager.Instance.gunLevel - ints[0] - jian;
                // Clamped so a generated level is never below 1.
                if (temGun < 1) temGun = 1;
                // The second number is a repeat count; zero or negative adds nothing.
                for (int i = 0; i < ints[1]; i++)
                {
                    temp.Add(temGun);
                }
            }

            _data.Add(temp);
        }

    }

    /// <summary>
    /// One list of candidate levels per config entry; GetAirDropBox picks one list at random.
    /// </summary>
    private List<List<int>> _data = new List<List<int>>();

    public void GetAirDropBox()
    {
        // Exactly one box becomes pending, whatever the previous count was.
        _boxCount = 1;
        System.Random radom = new System.Random();
        double ran1 = radom.NextDouble();
        // A box is guaranteed when the counter reaches Must, when it is the first box and First is
        // set, or when a fresh random draw falls below Probability.
        if ((_must >= ConfigManager.Instance.airDropInfomation.Must) || (_first <= 0 && ConfigManager.Instance.airDropInfomation.First) || radom.NextDouble() < ConfigManager.Instance.airDropInfomation.Probability)
        {
            _first++;
            _must = 0;
            _airDropType = 1; //商店
            _itemList.Clear();
            int r = radom.Next(0, ConfigManager.Instance.airDropInfomation.PropsList.Count);
            int i = radom.Next(0, ConfigManager.Instance.airDropInfomation.GunList.Count);
            
            //保底 枪随机
            foreach (var _itemRepeat in ConfigManager.Instance.airDropInfomation.GunList[i])
            {
                // Entries with Count below 1 are skipped; the others are expanded into Count
                // separate items.
                if(_itemRepeat.Count < 1)continue;
                
                for (var j = 0 ; j < (int)_itemRepeat.Count; ++j)
                {
                    var _item = new ItemInfomation()
                    {
                        ItemType = _itemRepeat.ItemType,
                        ItemID = Mathf.Max(PlayerInfoManager.Instance.gunLevel - _itemRepeat.ItemID, 1),
                        Count = 0
                    };
                    _itemList.Add(_item);
                }
               
            }
            //保底 道具随机
            foreach (var itemInfomation in ConfigManager.Instance.airDropInfomation.PropsList[r])
            {
                var _item = new ItemInfomation()
                {
                    ItemType = itemInfomation.ItemType,
                    ItemID = itemInfomation.ItemID,
                    Count = itemInfomation.Count
                };
                // Prop entries are copied unchanged, keeping their configured count.
                _itemList.Add(_item);
            }

            // Shuffles so guns and props are mixed instead of guns first.
            _itemList = this.RandomSort<ItemInfomation>(this._itemList);
        }
        else
        {
            // If picking from _data throws, the catch reparses both configs, rebuilds _data and
            // repeats the same steps once; a second failure is not caught.
            try
            {
                int i = new System.Random().Next(0, _data.Count);
                // RandomSort returns a new list, so the shuffle leaves the stored _data entry
                // unchanged.
                var _list = RandomSort<int>(this._data[i]);
                _itemList.Clear();
                foreach (var iteminfomation in _list)
                {
                    ItemInfomation itemInfomationTemp = new ItemInfomation();
                    itemInfomationTemp.ItemType = 2;
                    itemInfomationTemp.ItemID = iteminfomation;
                    itemInfomationTemp.Count = 1;
                    _itemList.Add(itemInfomationTemp);
                }

                _first++;
                _must++;
                _airDropType = 0;
                _itemList = RandomSort<ItemInfomation>(_itemList);
            }
            catch
            {
                InitData(GameConst.Instance.GetAirDropConfig.ToString(), this.maxList);
                InitData(GameConst.Instance.GetAirDropMinConfig.ToString(), this.minList);
                //初始化列表
                InitGunList();

                int i = new System.Random().Next(0, _data.Count);
                var _list = RandomSort<int>(this._data[i]);
                _itemList.Clear();
                foreach (var iteminfomation in _list)
                {
                    ItemInfomation itemInfomationTemp = new ItemInfomation();
                    itemInfomationTemp.ItemType = 2;
                    itemInfomationTemp.ItemID = iteminfomation;
                    itemInfomationTemp.Count = 1;
                    _itemList.Add(itemInfomationTemp);
                }

                _first++;
                _must++;
                _airDropType = 0;
                _itemList = RandomSort<ItemInfomation>(_itemList);

            }
        }
    }

    /// <summary>
    /// Returns a new shuffled list by inserting each item at a random index from 0 up to the
    /// current length. The input list is left as it is.
    /// </summary>
    public List<T> RandomSort<T>(List<T> list)
    {
        var random = new System.Random();
        var newList = new List<T>();
        foreach (var item in list)
        {
            // With A then B: A goes to index 0, then B goes to index 0 or 1, giving BA or AB.
            newList.Insert(random.Next(newList.Count + 1), item);
        }

        return newList;
    }

    /// <summary>
    /// Does nothing unless a box is pending. Opening sets _gunCount to the item count and raises
    /// the open count, which takes effect the next time InitGunList runs.
    /// </summary>
    public void OpenAirDropBox()
    {
        if(_boxCount <= 0)
            return;
        _boxCount -= 1;
        _gunCount = _itemList.Count;
        _openAirDropCout += 1;
    }

    /// <summary>
    /// Once every item has been handed out, it returns a new type-2 item with ID -1.
    /// </summary>
    public ItemInfomation GetGunLevel()
    {
        ItemInfomation itemInfomation = new ItemInfomation();
        itemInfomation.ItemType = 2;
        itemInfomation.ItemID = -1;
        if(_gunCount <= 0)
            return itemInfomation;
        _gunCount -= 1;
        // With 5 items, the first call takes _gunCount from 5 to 4 and returns index 0; the fifth
        // takes it from 1 to 0 and returns index 4.
        return _itemList[_itemList.Count - _gunCount - 1];
    }

    /// <summary>
    /// When the config Reset flag is not true, this does nothing; when it is, the pending box is
    /// dropped before the close event is raised.
    /// </summary>
    public void CloseButtonClicked()
    {
        if (ConfigManager.Instance.airDropInfomation.Reset == true)
        {
            _boxCount = 0;
            CloseAirDrop?.Invoke();
        }
    }

    public void DistributedEvent()
    {
        // Does nothing when there are no subscribers.
        AirDrop?.Invoke();
    }
}
