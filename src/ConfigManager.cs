/*
 * Loads the game's configuration tables and keeps them in one shared object for the rest of the
 * game to query. Init parses the base configuration JSON synchronously, and InitGameConfig fetches
 * fifteen JSON sources at once and waits for all of them. Each fetch runs as a UnityWebRequest
 * coroutine started through Loom. It hands the response text to a matching parser in the loader
 * region, then completes a task. Each parser fills a private field, which callers read through the
 * properties and Get methods once InitGameConfig has finished.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every parsed table as instance state behind a lazily created single instance; the tables
/// are filled by the parsers and are not read back from disk afterwards.
/// </summary>
public class ConfigManager
{
    /// <summary>
    /// These properties hand out the live collections and objects, not copies, so a caller that
    /// changes a returned list changes the shared configuration.
    /// </summary>
    public List<GiftInfomation> giftInfomationConfig { get { return _giftInfomationConfig; } }
    public List<TimeBoxInfomation> timeBoxInfomationConfig { get { return _timeBoxInfomationConfig; } }
    public JObject BaseConfig { get { return _baseConfig; } }
    public ShopInfo shopInfo { get { return _shopInfo; } }
    public Dictionary<int, LevelConfig> levelConfig { get { return _levelConfig; } }
    public EndlessConfig endlessConfig { get { return _endlessConfig; } }
    public RankInfo rankInfo { get { return _rankInfo; } }
    public ExtraRewardInfomation extraRewardInfomation { get { return _extraRewardInfomation; } }
    public LuckyGiftInfomation luckyGiftInfomation { get { return _luckyGiftInfomation; } }
    public List<double> cashRewardList { get { return _cashRewardList; } }
    public AirDropInfomation airDropInfomation { get { return _airDropInfomation; } }

    public List<float> gainsbonusList { get { return _gainsbonusList; } }

    /// <summary>
    /// The keys are the "ID" value inside each entry, not the outer JSON key, so two entries
    /// sharing an ID collide on insert.
    /// </summary>
    private Dictionary<int, GunInfomation> _gunInfomationConfig = new Dictionary<int, GunInfomation>();
    private Dictionary<int, PropInfomation> _propInfomationConfig = new Dictionary<int, PropInfomation>();
    private List<GiftInfomation> _giftInfomationConfig = new List<GiftInfomation>();
    private List<TimeBoxInfomation> _timeBoxInfomationConfig = new List<TimeBoxInfomation>();
    private JObject _baseConfig;
    /// <summary>
    /// Campaign monsters and endless-mode monsters are kept in separate tables keyed by the JSON
    /// object key, because the two modes load from different sources.
    /// </summary>
    private Dictionary<string, MasterInfo> _masterConfig = new Dictionary<string, MasterInfo>();
    private Dictionary<string, MasterInfo> _endlessMasterConfig = new Dictionary<string, MasterInfo>();
    private ShopInfo _shopInfo;
    private EndlessConfig _endlessConfig;
    private Dictionary<int, LevelConfig> _levelConfig = new Dictionary<int, LevelConfig>();
    private RankInfo _rankInfo;
    private List<double> _cashRewardList = new List<double>();
    private ExtraRewardInfomation _extraRewardInfomation;
    private LuckyGiftInfomation _luckyGiftInfomation;
    private AirDropInfomation _airDropInfomation;
    private List<float> _gainsbonusList = new List<float>();


    /// <summary>
    /// Created on first access to Instance and reused for the life of the process.
    /// </summary>
    private static ConfigManager _instance;
    public static ConfigManager Instance
    {
        get
        {
            if (_instance == null)
            {
               _instance = new ConfigManager();
            }
            return _instance;
        }
    }


    /// <summary>
    /// The difficulty parser replaces this and the next two dictionaries with new instances, so a
    /// reference taken from mapsDic, mapName or difficultyDic before that load keeps pointing at
    /// the old, empty dictionary.
    /// </summary>
    private Dictionary<int, string> _mapsDic = new Dictionary<int, string>();
    public Dictionary<int, string> mapsDic { get { return _mapsDic; } }

    private Dictionary<string, string> _mapName = new Dictionary<string, string>();
    public Dictionary<string, string> mapName { get { return _mapName; } }
    private Dictionary<int, int> _difficultyDic = new Dictionary<int, int>();
    public Dictionary<int, int> difficultyDic { get { return _difficultyDic; } }

    private PropPos _propPos;
    public PropPos propPos { get { return _propPos; } }

    private float _masterProp;
    public float masterProp { get { return _masterProp; } }

    private int _masterPropLimit;
    public int masterPropLimit { get { return _masterPropLimit; } }

    private float _masterDropGun;
    public float masterDropGun { get { return _masterDropGun; } }

    private int _masterDropGunLimit;
    public int masterDropGunLimit { get { return _masterDropGunLimit; } }

    private float _levelDefense;
    public float levelDefense { get { return _levelDefense; } }

    private SpecialMasterInfo _specialMasterInfo;
    public SpecialMasterInfo specialMasterInfo { get { return _specialMasterInfo; } }
    private List<int> _powerLevelList;
    public List<int> powerLevelList { get { return _powerLevelList; } }


    /// <summary>
    /// Empty until setUid is called; nothing in this class sets it by itself.
    /// </summary>
    private string _uid = "";

    public void setUid(string  uid){
        _uid = uid;
    }
    public string Uid{
        get{
            return _uid;
        }
    }
    /// <summary>
    /// Filled only by Init, from the "audit_status" value of the base configuration JSON.
    /// </summary>
    private int _audit_status;
    public int AuditStatus { get{ return _audit_status; }  }


    /// <summary>
    /// Call before anything reads BaseConfig or AuditStatus; unlike InitGameConfig it runs
    /// synchronously and needs no network.
    /// </summary>
    public void Init()
    {
        string json = GameConst.Instance.GetBaseConfigJson;
        // Builds BaseConfig first, and the same JSON is then parsed a second time here to read the
        // top-level audit status.
        _initBaseConfigComplete(json);
        JObject obj = (JObject)JsonConvert.DeserializeObject(json);
        // The explicit int cast throws if "audit_status" is missing or not numeric, so a malformed
        // base configuration stops Init at this point.
        _audit_status = (int)obj.GetValue("audit_status");
        UnityEngine.Debug.Log("获取的后台数据11：" + obj);
        UnityEngine.Debug.Log("获取的后台数据22：" + obj["user_data"]);

    }

    /// <summary>
    /// Awaiting this guarantees that every parser below has run, because each load task completes
    /// only after its parser returns.
    /// </summary>
    public async Task InitGameConfig()
    {
        Debug.Log("LoadConfigStart");
        // Most sources come from a URL table in GameConst, looked up by name; a missing name
        // yields null and the loader then fails on it.
        JObject GameConfigURL= GameConst.Instance.GetConfigURL;
        Task<bool> gunLevelTask =  _loadConfigTask((string)GameConfigURL["GunLevelConfig"], _gunInfomationLoadComplete);
        Task<bool> waveInfoTask = _loadConfigTask((string)GameConfigURL["WaveConfig"], _waveConfigLoadComplete);
        Task<bool> shopInfoTask = _loadConfigTask((string)GameConfigURL["ShopConfig"], _shopInfoLoadComplete);
        Task<bool> masterInfoTask = _loadConfigTask((string)GameConfigURL["MasterConfig"], _masterConfigLoadComplete);
        Task<bool> endlessLevelInfoTask = _loadConfigTask((string)GameConfigURL["EndlessWaveConfig"], _endlessWaveLoadComplete);
        Task<bool> endlessMasterInfoTask = _loadConfigTask((string)GameConfigURL["EndlessMonsterConfig"], _endlessMasterConfigLoadComplete);
        // The ranking and cash tables use fixed paths relative to StreamingAssets instead of
        // entries from the URL table.
        Task<bool> rankInfoTask = _loadConfigTask("Config/RankingListConfig.json", _rankInfoLoadComplete);
        Task<bool> cashConfigInfoTask = _loadConfigTask("Config/CashConfig.json", _cashConfigLoadComplete);
        Task<bool> difficultyConfigTask = _loadConfigTask((string)GameConfigURL["DifficultyConfig"], _difficultyConfigLoadComplete);
        Task<bool> propInfoTask = _loadConfigTask((string)GameConfigURL["PropConfig"], _propInfomationLoadComplete);
        Task<bool> giftInfoTask = _loadConfigTask((string)GameConfigURL["GiftConfig"], _giftInfomationLoadComplete);
        Task<bool> timeBoxInfoTask = _loadConfigTask((string)GameConfigURL["TimeBoxConfig"], _timeBoxInfomationLoadComplete);
        Task<bool> extraRewardInfoTask = _loadConfigTask((string)GameConfigURL["ExtraRewardConfig"], _extraRewardInfomationLoadComplete);
        Task<bool> airDropInfoTask = _loadConfigTask((string)GameConfigURL["AirDropConfig"], _airDropInfomationLoadComplete);
        Task<bool> luckyGiftInfoTask = _loadConfigTask((string)GameConfigURL["LuckyGiftConfig"], _luckyGiftInfomationLoadComplete);
        // The blocking WaitAll runs inside a separate task so the awaiting caller is not blocked.
        // The loads are completed from Unity's AsyncOperation.completed events, which need the
        // main thread free to fire.
        await Task.Factory.StartNew(() =>
        {
            var tasks = new Task[] {
            gunLevelTask,shopInfoTask,waveInfoTask,masterInfoTask, endlessLevelInfoTask, endlessMasterInfoTask, rankInfoTask, cashConfigInfoTask, difficultyConfigTask, propInfoTask, giftInfoTask, timeBoxInfoTask, extraRewardInfoTask, airDropInfoTask, luckyGiftInfoTask
        };
            Task.WaitAll(tasks);
        });
    }

    /// <summary>
    /// These lookups index the dictionaries directly, so an unknown ID throws KeyNotFoundException
    /// instead of returning null.
    /// </summary>
    public GunInfomation GetGunInfomationConfig(int gunID) { return _gunInfomationConfig[gunID]; }
    public PropInfomation GetPropInfomationConfig(int propID) { return _propInfomationConfig[propID]; }
    public MasterInfo GetMasterInfoConfig(string ID) { return _masterConfig[ID]; }
    public MasterInfo GetEndlessMasterInfoConfig(string ID) { return _endlessMasterConfig[ID]; }
    public LevelConfig GetLevelConfig(int level) { return _levelConfig[level]; }


    // 异步加载配置文件内容，加载完成后任务结果为 true
    private Task<bool> _loadConfigTask(string nameUrl, System.Action<string> action = null)
    {
        Debug.Log("LoadConfig: " + nameUrl);
        // The task's result is set only through callBack, which the loader calls after a non-empty
        // response has been parsed. The task therefore stays pending through every empty-response
        // retry.
        var tcs = new TaskCompletionSource<bool>();
        System.Action<bool> callBack = tcs.SetResult;
        // The parser is wrapped so a log line follows it; this wrapper is always non-null, so the
        // loader always attaches its completion handler.
        Loom.Current.StartCoroutine(_loadConfig(nameUrl, (json) =>
        {
            if (action != null)
            {
                action(json);
            }
            Debug.Log("LoadConfigComplete!: " + nameUrl);
        }, callBack));
        return tcs.Task;
    }

    /// <summary>
    /// A name that does not start with "http" is treated as a file under StreamingAssets, for
    /// example "Config/CashConfig.json" becomes that path joined to
    /// Application.streamingAssetsPath.
    /// </summary>
    private IEnumerator _loadConfig(string nameUrl, System.Action<string> action = null, System.Action<bool> callback=null)
    {
        string url = nameUrl;
        if (!nameUrl.StartsWith("http"))
        {  
           url = Path.Combine(Application.streamingAssetsPath, nameUrl);
        }
        UnityWebRequest www = UnityWebRequest.Get(url);
        var asyncOp = www.SendWebRequest();
        // When no action is given, no completion handler is attached and callback is never
        // invoked.
        if (action != null)
        {
            asyncOp.completed += (asyncOperation) =>
            {
                // An empty body counts as a failed load. A fresh request for the same name is
                // queued through Loom with a delay argument of 1, passing the same action and
                // callback. Whichever attempt finally gets text completes the original task.
                if (www.downloadHandler.text.Length <= 0) {
                    Loom.QueueOnMainThreadWithDely(()=>{
                        Debug.LogError("重新加载"+ nameUrl);
                        Loom.Current.StartCoroutine(_loadConfig(nameUrl, action, callback));
                    },1);
                    // The failed request is disposed before returning so each retry starts with
                    // its own UnityWebRequest.
                    www.Dispose();
                    return;
                }
                // The body is parsed before the request is disposed, because the download
                // handler's text is no longer readable after Dispose.
                action(www.downloadHandler.text);
                www.Dispose();
                // Signals the TaskCompletionSource from _loadConfigTask; because SetResult may be
                // called only once, a second call for the same task would throw.
                callback(true);
            };
        }
        // Yielding the operation keeps the coroutine alive until the request finishes; the real
        // work happens in the completed handler above.
        yield return asyncOp;
    }



    #region 配置载入函数
    /// <summary>
    /// Each top-level key is a level number whose object holds RecommendedLevel, BoxMonster and a
    /// Waves array. Levels are added with Add, so loading the same table twice throws on the first
    /// repeated level.
    /// </summary>
    void _waveConfigLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JArray wavesArr = (JArray)Odict[key]["Waves"];
            // Convert.ToInt16 limits level keys to the short range and throws on non-numeric keys.
            int levelIndex = Convert.ToInt16(key);
            LevelConfig levelCfg = new LevelConfig();
            levelCfg.Level = levelIndex;
            levelCfg.RecommendedLevel = (int)Odict[key]["RecommendedLevel"];
            levelCfg.BoxMonster = (int)Odict[key]["BoxMonster"];
            levelCfg.Waves = new List<WaveConfig>();
            foreach (JToken wave in wavesArr)
            {
                WaveConfig waveCfg = new WaveConfig();
                // The JSON field "Delay" is stored in the Dely member.
                waveCfg.Dely = (float)wave["Delay"];
                waveCfg.MaxXRanage = (float)wave["MaxXRanage"];
                waveCfg.MaxZRanage = (float)wave["MaxZRanage"];
                waveCfg.MinXRanage = (float)wave["MinXRanage"];
                waveCfg.MinZRanage = (float)wave["MinZRanage"];
                waveCfg.MonsterDelay = (float)wave["MonsterDelay"];
                // Enum.Parse here is case-sensitive and throws if "Type" names no WaveType member.
                waveCfg.waveType = (WaveType)Enum.Parse(typeof(WaveType), (string)wave["Type"]);

                waveCfg.MonsterConfig = new Dictionary<string, List<string>>();
                // MonsterConfig maps a spawn key to a comma-separated list of name:count pairs,
                // which is re-read from the token's text as plain strings.
                Dictionary<string, string> WColldict = JsonConvert.DeserializeObject<Dictionary<string, string>>(wave["MonsterConfig"].ToString());
                foreach (string Wkey in WColldict.Keys)
                {
                    // Each pair is expanded by repetition into a weighted pool. For example
                    // "Zombie:2,Bat:1" becomes [Zombie, Zombie, Bat], so Zombie is twice as likely
                    // to be drawn uniformly. A count of 0 adds nothing, and a pair without a colon
                    // throws on info[1].
                    string[] poolPairs = WColldict[Wkey].Split(',');
                    List<string> pool = new List<string>();
                    foreach (string config in poolPairs)
                    {
                        string[] info = config.Split(':');
                        int time = int.Parse(info[1]);
                        string monsterName = info[0];
                        for (int i = 0; i < time; i++)
                        {
                            pool.Add(monsterName);

                        }
                    }
                    waveCfg.MonsterConfig.Add(Wkey, pool);
                }
                levelCfg.Waves.Add(waveCfg);
            }
            _levelConfig.Add(levelIndex, levelCfg);
        }
    }

    /// <summary>
    /// Entries are stored under their inner "ID" rather than their outer key, and a repeated ID
    /// makes Add throw.
    /// </summary>
    private void _gunInfomationLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            GunInfomation info = new GunInfomation();
            info.ID = (int)item["ID"];
            info.PrefabeName = (string)item["Name"];
            info.Desc = (string)item["GunDescribe"];
            // Capacity and SingleRayDamage may be stored as strings or numbers. Capacity is parsed
            // from the token's text; SingleRayDamage is converted by the token itself, which reads a
            // string in the invariant culture.
            info.Capacity = int.Parse(item["Capacity"].ToString());
            info.SingleRayDamage = (float)item["SingleRayDamage"];
            info.Type = (int)item["Type"];
            // LevelDamage is read as a list of floats from the token's JSON text; its index is
            // presumably the gun level, but only the list order is kept here.
            info.LevelDamage = JsonConvert.DeserializeObject<List<float>>(item["LevelDamage"].ToString());
            _gunInfomationConfig.Add(info.ID, info);
        }
    }

    /// <summary>
    /// Like the gun table, props are keyed by the inner "ID" value, and a duplicate ID throws on
    /// Add.
    /// </summary>
    private void _propInfomationLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            PropInfomation info = new PropInfomation();
            info.ID = (int)item["ID"];
            info.Name = (string)item["Name"];
            info.Desc = (string)item["Desc"];
            info.CDTime = (float)item["CDTime"];
            info.UnlockGateLevel = (int)item["UnlockGateLevel"];
            info.Price = (int)item["Price"];
            info.PrefabName = (string)item["PrefabName"];
            info.RewardPrefabName = (string)item["RewardPrefabName"];
            info.ID = (int)item["ID"];
            _propInfomationConfig.Add(info.ID, info);
        }
    }

    /// <summary>
    /// Fills the existing _airDropInfomation value field by field instead of creating a new
    /// instance as the other parsers do.
    /// </summary>
    private void _airDropInfomationLoadComplete(string json)
    {
        JObject obj = JsonConvert.DeserializeObject<JObject>(json);
        _airDropInfomation.Probability = (float)obj["Probability"];
        // Reset is true only when the value is exactly 1.
        _airDropInfomation.Reset = (int)obj["Reset"] == 1;
        _airDropInfomation.Must = (int)obj["Must"];
        // First has the opposite mapping to Reset: it becomes true when the value is 0. For
        // example "First": 0 gives true and "First": 1 gives false.
        _airDropInfomation.First = (int)obj["First"] == 0;
        List<List<ItemInfomation>> propsList = new List<List<ItemInfomation>>();
        // "Prop" maps group keys to objects whose keys are item-ID strings and whose values are
        // counts. Each group becomes one list of prop items, and the groups are added in the order
        // the parsed dictionary yields them.
        var propJson = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(obj["Prop"].ToString());
        foreach (string key in propJson.Keys)
        {
            List<ItemInfomation> infoList = new List<ItemInfomation>();
            // Counts are read as int here, while the gift-style tables below read Count as double.
            Dictionary<string, int> detailJson = JsonConvert.DeserializeObject<Dictionary<string, int>>(propJson[key].ToString());
            foreach (string detailKey in detailJson.Keys)
            {
                ItemInfomation info = new ItemInfomation();
                info.ItemType = (int)ItemType.Item_Prop;
                info.ItemID = int.Parse(detailKey);
                info.Count = detailJson[detailKey];
                infoList.Add(info);
            }
            propsList.Add(infoList);
        }
        _airDropInfomation.PropsList = propsList;
        List<List<ItemInfomation>> gunList = new List<List<ItemInfomation>>();
        var gunJson = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(obj["Gun"].ToString());
        foreach (string key in gunJson.Keys)
        {
            List<ItemInfomation> infoList = new List<ItemInfomation>();
            Dictionary<string, int> detailJson = JsonConvert.DeserializeObject<Dictionary<string, int>>(gunJson[key].ToString());
            foreach (string detailKey in detailJson.Keys)
            {
                ItemInfomation info = new ItemInfomation();
                info.ItemType = (int)ItemType.Item_Gun;
                info.ItemID = int.Parse(detailKey);
                info.Count = detailJson[detailKey];
                infoList.Add(info);
            }
            // Gun items in each group are sorted by descending ItemID through the negated
            // comparison. For example IDs 3, 7, 5 end up as 7, 5, 3; prop groups are not sorted.
            infoList.Sort((ItemInfomation x, ItemInfomation y) => { return -x.ItemID.CompareTo(y.ItemID); });
            gunList.Add(infoList);
        }
        _airDropInfomation.GunList = gunList;
    }

    /// <summary>
    /// Gift tiers are appended and then sorted by ascending Level, so list position follows Level
    /// rather than file order.
    /// </summary>
    private void _giftInfomationLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            GiftInfomation info = new GiftInfomation();
            info.Level = (int)item["Level"];
            info.Name = (string)item["Name"];
            List<ItemInfomation> infomationList = new List<ItemInfomation>();
            foreach (JObject itemInfomation in (JArray)item["Items"])
            {
                ItemInfomation itemInfo = new ItemInfomation();
                itemInfo.ItemType = (int)itemInfomation["ItemType"];
                itemInfo.ItemID = (int)itemInfomation["ItemID"];
                itemInfo.Count = (double)itemInfomation["Count"];
                infomationList.Add(itemInfo);
            }
            info.Items = infomationList;
            _giftInfomationConfig.Add(info);
        }
        // List.Sort is not stable, so gifts that share a Level may come out in any relative order.
        _giftInfomationConfig.Sort((GiftInfomation x, GiftInfomation y) => { return x.Level.CompareTo(y.Level); });
    }

    /// <summary>
    /// Replaces the lucky-gift object on every call, unlike the air-drop parser, which writes into
    /// the existing value.
    /// </summary>
    private void _luckyGiftInfomationLoadComplete(string json)
    {
        UnityEngine.Debug.Log("loadConfig1:"+json);
        JObject obj = JsonConvert.DeserializeObject<JObject>(json);
        UnityEngine.Debug.Log("loadConfig2:"+obj);
        _luckyGiftInfomation = new LuckyGiftInfomation();
        _luckyGiftInfomation.Interval = (int)obj["Interval"];
        _luckyGiftInfomation.Limiting = (int)obj["Limiting"];
        _luckyGiftInfomation.Time = (int)obj["Time"];
        List<List<ItemInfomation>> itemsList = new List<List<ItemInfomation>>();
        UnityEngine.Debug.Log("loadConfig3:");
        // "Prop" maps group keys to objects that each hold an "Items" array. Every group becomes
        // one inner list in ItemsList, in the order the parsed dictionary yields the groups.
        var propJson = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(obj["Prop"].ToString());
        UnityEngine.Debug.Log("loadConfig4:");
        foreach (var key in propJson.Keys)
        {
            var detailObj = propJson[key];
            List<ItemInfomation> infomationList = new List<ItemInfomation>();
            foreach (JObject itemInfomation in (JArray)detailObj["Items"])
            {
                ItemInfomation info = new ItemInfomation();
                info.ItemType = (int)itemInfomation["ItemType"];
                info.ItemID = (int)itemInfomation["ItemID"];
                info.Count = (double)itemInfomation["Count"];
                infomationList.Add(info);
            }
            itemsList.Add(infomationList);
        }
        _luckyGiftInfomation.ItemsList = itemsList;
        _luckyGiftInfomation.DiamondList = new List<int>();
        // "Diamond" must be a JSON array of integers; each element is cast to int in order.
        foreach (JToken item in (JArray)obj["Diamond"])
        {
            _luckyGiftInfomation.DiamondList.Add((int)item);
        }
    }

    /// <summary>
    /// Boxes are kept in file order with no sort, so callers index them by position.
    /// </summary>
    private void _timeBoxInfomationLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            TimeBoxInfomation info = new TimeBoxInfomation();
            List<ItemInfomation> infomationList = new List<ItemInfomation>();
            foreach (JObject itemInfomation in (JArray)item["Items"])
            {
                ItemInfomation itemInfo = new ItemInfomation();
                itemInfo.ItemType = (int)itemInfomation["ItemType"];
                itemInfo.ItemID = (int)itemInfomation["ItemID"];
                itemInfo.Count = (double)itemInfomation["Count"];
                infomationList.Add(itemInfo);
            }
            info.Items = infomationList;
            // The list is only appended to and never cleared here, so a second load would add a
            // second copy of every box.
            _timeBoxInfomationConfig.Add(info);
        }
    }

    /// <summary>
    /// Reads a flat object of probability, gold, limit and box timing values, plus a "Diamond"
    /// array and a "Prop" group table with the same shape as the lucky gift.
    /// </summary>
    private void _extraRewardInfomationLoadComplete(string json)
    {
        JObject obj = JsonConvert.DeserializeObject<JObject>(json);
        _extraRewardInfomation = new ExtraRewardInfomation();
        _extraRewardInfomation.Probability = (float)obj["Probability"];
        _extraRewardInfomation.Gold = (int)obj["Gold"];
        _extraRewardInfomation.Limiting = (int)obj["Limiting"];
        _extraRewardInfomation.Diamonds = new List<int>();
        foreach (JToken item in (JArray)obj["Diamond"])
        {
            _extraRewardInfomation.Diamonds.Add((int)item);
        }
        // Each group's "Items" array becomes one inner list, and group order follows the parsed
        // dictionary.
        Dictionary<string, JObject> itemsJson = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(obj["Prop"].ToString());
        _extraRewardInfomation.ItemsList = new List<List<ItemInfomation>>();
        foreach (string key in itemsJson.Keys)
        {
            var detailObj = itemsJson[key];
            List<ItemInfomation> infomationList = new List<ItemInfomation>();
            foreach (JObject itemInfomation in (JArray)detailObj["Items"])
            {
                ItemInfomation itemInfo = new ItemInfomation();
                itemInfo.ItemType = (int)itemInfomation["ItemType"];
                itemInfo.ItemID = (int)itemInfomation["ItemID"];
                itemInfo.Count = (double)itemInfomation["Count"];
                infomationList.Add(itemInfo);
            }
            _extraRewardInfomation.ItemsList.Add(infomationList);
        }
        // Box values are read after the item groups, so a missing "BoxLevel" throws only once
        // everything above has already been stored.
        _extraRewardInfomation.BoxLevel = (int)obj["BoxLevel"];
        _extraRewardInfomation.BoxInterval = (double)obj["BoxInterval"];
        _extraRewardInfomation.BoxTimeout = (double)obj["BoxTimeout"];
    }

    /// <summary>
    /// Monsters are keyed by their JSON key string, which is the ID that GetMasterInfoConfig
    /// expects; a repeated key throws on Add.
    /// </summary>
    private void _masterConfigLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            MasterInfo info = new MasterInfo();
            info.MaxHP = (float)item["MaxHP"];
            info.Defence = (float)item["Defence"];
            info.Damage = (float)item["Damage"];
            _masterConfig.Add(key, info);
        }
    }

    /// <summary>
    /// Mirrors the campaign monster parser but fills the endless-mode table that
    /// GetEndlessMasterInfoConfig reads.
    /// </summary>
    private void _endlessMasterConfigLoadComplete(string json)
    {
        Dictionary<string, JObject> Odict = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(json);
        foreach (string key in Odict.Keys)
        {
            JObject item = Odict[key];
            MasterInfo info = new MasterInfo();
            info.MaxHP = (float)item["MaxHP"];
            info.Defence = (float)item["Defence"];
            info.Damage = (float)item["Damage"];
            _endlessMasterConfig.Add(key, info);
        }
        
    }

    /// <summary>
    /// Every field is overwritten with a fresh value, so this load replaces earlier difficulty data
    /// instead of merging with it.
    /// </summary>
    private void _difficultyConfigLoadComplete(string json)
    {
        JObject obj = JsonConvert.DeserializeObject<JObject>(json);
        // ToObject converts the JSON object's string keys into ints, so every key under
        // "Difficulty" and "Scene" must be numeric.
        _difficultyDic = obj["Difficulty"].ToObject<Dictionary<int, int>>();
        _mapsDic = obj["Scene"].ToObject<Dictionary<int, string>>();
        _mapName = obj["MapName"].ToObject<Dictionary<string, string>>();
        _propPos = obj["Prop"].ToObject<PropPos>();
        // Each of "MasterProp" and "MasterGun" holds an "odd" probability and an integer
        // "limiting" cap.
        _masterProp = (float)obj["MasterProp"]["odd"];
        _masterPropLimit = (int)obj["MasterProp"]["limiting"];
        _masterDropGun = (float)obj["MasterGun"]["odd"];
        _masterDropGunLimit = (int)obj["MasterGun"]["limiting"];
        // The power-level thresholds come from "SuperMaster" → "value" as an int list.
        _powerLevelList = obj["SuperMaster"]["value"].ToObject<List<int>>();
        _levelDefense = (float)obj["LevelDefense"]["value"];
        _specialMasterInfo = obj["SpecialMaster"].ToObject<SpecialMasterInfo>();
    }

    /// <summary>
    /// Builds the endless-mode settings from amount lists, a scene list, interval values, per-type
    /// monster name lists and blood-bag values.
    /// </summary>
    void _endlessWaveLoadComplete(string json) {
        UnityEngine.Debug.Log("loadConfig5:"+json);
        JObject rootJson = JsonConvert.DeserializeObject<JObject>(json);
        UnityEngine.Debug.Log("loadConfig6:"+rootJson);
        _endlessConfig = new EndlessConfig();
        _endlessConfig.EliteProb = (float)rootJson["EliteProb"];
        _endlessConfig.WaveInterval = (float)rootJson["WaveInterval"];
        _endlessConfig.MeleeAmount = new List<int>();
        UnityEngine.Debug.Log("loadConfig7:");
        // The amount, scene and interval arrays are copied element by element in file order, so
        // index i of each list lines up with index i of the JSON array.
        JArray MeleeAmount = rootJson["MeleeAmount"].ToObject<JArray>();
        // 添加小怪数量    
        for (int i = 0; i < MeleeAmount.Count; i++)
        {
            _endlessConfig.MeleeAmount.Add((int)MeleeAmount[i]);
        }
        UnityEngine.Debug.Log("loadConfig8:");
        _endlessConfig.RemoteAmount = new List<int>();
        JArray RemoteAmount = rootJson["RemoteAmount"].ToObject<JArray>();
        for (int i = 0; i < RemoteAmount.Count; i++)
        {
            _endlessConfig.RemoteAmount.Add((int)RemoteAmount[i]);
        }
        UnityEngine.Debug.Log("loadConfig9:");
        _endlessConfig.SceneList = new List<string>();
        JArray SceneList = rootJson["SceneList"].ToObject<JArray>();
        for (int i = 0; i < SceneList.Count; i++)
        {
            _endlessConfig.SceneList.Add((string)SceneList[i]);
        }
        UnityEngine.Debug.Log("loadConfig10:");
        _endlessConfig.MonsterInterval = new List<float>();
        JArray MonsterInterval = rootJson["MonsterInterval"].ToObject<JArray>();
        for (int i = 0; i < MonsterInterval.Count; i++)
        {
            _endlessConfig.MonsterInterval.Add((float)MonsterInterval[i]);
        }
        UnityEngine.Debug.Log("loadConfig11:");
        // All four monster types are seeded with empty lists before filling, so looking up any of
        // these types never misses even when its JSON array is empty.
        _endlessConfig.MonsterDic = new Dictionary<MonsterType, List<string>>();
        _endlessConfig.MonsterDic[MonsterType.BOSS] = new List<string>();
        _endlessConfig.MonsterDic[MonsterType.Elite] = new List<string>();
        _endlessConfig.MonsterDic[MonsterType.Melee] = new List<string>();
        _endlessConfig.MonsterDic[MonsterType.Remote] = new List<string>();
        UnityEngine.Debug.Log("loadConfig12:");
        JArray _Melee = rootJson["Melee"].ToObject<JArray>();
        for (int i = 0; i < _Melee.Count; i++)
        {
            _endlessConfig.MonsterDic[MonsterType.Melee].Add((string)_Melee[i]);
        }
        UnityEngine.Debug.Log("loadConfig13:");
        JArray _Remote = rootJson["Remote"].ToObject<JArray>();
        for (int i = 0; i < _Remote.Count; i++)
        {
            _endlessConfig.MonsterDic[MonsterType.Remote].Add((string)_Remote[i]);
        }
        UnityEngine.Debug.Log("loadConfig14:");
        JArray _Elite = rootJson["Elite"].ToObject<JArray>();
        for (int i = 0; i < _Elite.Count; i++)
        {
            _endlessConfig.MonsterDic[MonsterType.Elite].Add((string)_Elite[i]);
        }
        UnityEngine.Debug.Log("loadConfig15:");
        JArray _BOSS = rootJson["BOSS"].ToObject<JArray>();
        for (int i = 0; i < _BOSS.Count; i++)
        {
            _endlessConfig.MonsterDic[MonsterType.BOSS].Add((string)_BOSS[i]);
        }
        UnityEngine.Debug.Log("loadConfig16:");
        _endlessConfig.Ecoin = new List<int>();
        // Ecoin is read from GameConst's endless options rather than from this JSON, so it depends
        // on that data being present when the endless table loads.
        JArray Ecoin = GameConst.Instance.GetEndlessOption["Ecoin"].ToObject<JArray>();
        for (int i = 0; i < Ecoin.Count; i++)
        {
            _endlessConfig.Ecoin.Add((int)Ecoin[i]);
        }
        UnityEngine.Debug.Log("loadConfig17:");
        // All four blood-bag values come from the nested "BloodBag" object, and each one is
        // required.
        JObject BloodBag = rootJson["BloodBag"].ToObject<JObject>();
        _endlessConfig.BloodBagOdd = (float)BloodBag["Odd"];
        _endlessConfig.BloodBagRandMaxTime = (float)BloodBag["RandMaxTime"];
        _endlessConfig.BloodBagRandMinTime = (float)BloodBag["RandMinTime"];
        _endlessConfig.BloodBagRecoverRate = (float)BloodBag["RecoverRate"];
    }

    /// <summary>
    /// Indexes the "game_conf" array by each entry's "key" value. Every entry is stored whole, and
    /// a later entry with the same key overwrites an earlier one.
    /// </summary>
    void _initBaseConfigComplete(string json)
    {
        JObject rootJson = (JObject)JsonConvert.DeserializeObject(json);
        _baseConfig = new JObject();
        UnityEngine.Debug.Log("获取的后台数据33：" + rootJson["game_conf"]);
        // Each element is cast to JObject, so a non-object element in "game_conf" throws.
        foreach (JObject item in rootJson["game_conf"])
        {
            UnityEngine.Debug.Log("获取的后台数据44：" + item["key"]);
            _baseConfig[item["key"].ToString()] = item;
        }
        UnityEngine.Debug.Log("获取的后台数据55：" + _baseConfig);
    }

    /// <summary>
    /// Only the "diamond_cost", "diamond_reward" and "gold_cost" keys are read; any other key is
    /// skipped. Values are written into the existing _shopInfo.
    /// </summary>
    void _shopInfoLoadComplete(string json)
    {
        Dictionary<string, List<object>> dict = JsonConvert.DeserializeObject<Dictionary<string, List<object>>>(json);
        foreach (string key in dict.Keys)
        {
            List<object> propCostOrReward = dict[key];
            // The arrays are sized to the JSON list, so an empty list gives an empty array rather
            // than null.
            if (key == "diamond_cost")
            {
                _shopInfo.diamondCost = new int[propCostOrReward.Count];
                for (int i = 0; i < propCostOrReward.Count; i++)
                {
                    // Each element is parsed from its text, so both 5 and "5" are accepted, while
                    // a fractional value such as 1.5 makes int.Parse throw.
                    _shopInfo.diamondCost[i] = int.Parse(propCostOrReward[i].ToString());
                }
            }
            if (key == "diamond_reward")
            {
                _shopInfo.diamondReward = new int[propCostOrReward.Count];
                for (int i = 0; i < propCostOrReward.Count; i++)
                {
                    _shopInfo.diamondReward[i] = int.Parse(propCostOrReward[i].ToString());
                }
            }
            if (key == "gold_cost")
            {
                _shopInfo.goldCost = new double[propCostOrReward.Count];
                for (int i = 0; i < propCostOrReward.Count; i++)
                {
                    // Each element's text is written and read in the invariant culture, so numbers
                    // and strings read alike whatever the device's culture.
                    _shopInfo.goldCost[i] = double.Parse(Convert.ToString(propCostOrReward[i], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                }
            }
        }
        // This clears only the local parsed dictionary; the arrays already copied into _shopInfo
        // are not affected.
        dict.Clear();
    }

    /// <summary>
    /// Replaces the ranking info with a new object holding the name list, the init-rule table and
    /// the range table.
    /// </summary>
    void _rankInfoLoadComplete(string json)
    {
        _rankInfo = new RankInfo();
        _rankInfo.nameList = new List<string>();
        _rankInfo.rangInitRule = new Dictionary<string, int>();
        _rankInfo.rangRange = new Dictionary<int, string>();
        Dictionary<string, JToken> dict = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(json);
        // "RangInitRule" maps strings to ints and is copied entry by entry, so a key that appeared
        // twice would throw on Add.
        Dictionary<string, int> initRela = JsonConvert.DeserializeObject<Dictionary<string, int>>(dict["RangInitRule"].ToString());
        foreach (string key in initRela.Keys)
        {
            _rankInfo.rangInitRule.Add(key, initRela[key]);
        }
        // The keys of "RangRange" are converted to ints during deserialization, so each one must
        // be numeric text.
        Dictionary<int, string> rangRange = JsonConvert.DeserializeObject<Dictionary<int, string>>(dict["RangRange"].ToString());
        foreach (int key in rangRange.Keys)
        {
            _rankInfo.rangRange.Add(key, rangRange[key]);
        }
        // Rank names are kept in array order, so an index into nameList matches the position in
        // the JSON array.
        JArray rangList = dict["RangName"].ToObject<JArray>();
        foreach (JToken item in rangList)
        {
            _rankInfo.nameList.Add((string)item);
        }
    }

    /// <summary>
    /// The cash rewards are appended to an existing list that is never cleared here, while the
    /// bonus list is replaced outright.
    /// </summary>
    void _cashConfigLoadComplete(string json)
    {
        JObject rootJSON = JsonConvert.DeserializeObject<JObject>(json);
        // Only the values of "CashReward" are kept, in the order the parsed dictionary yields
        // them, so list indexes follow that order rather than the numeric value of the keys.
        Dictionary<string, double> cashReward = JsonConvert.DeserializeObject<Dictionary<string, double>>(rootJSON["CashReward"].ToString());
        foreach(string key in cashReward.Keys)
        {
            _cashRewardList.Add(cashReward[key]);
        }
        // The bonus list comes from "ConfirmAdd" → "Reward" and replaces any earlier list, so
        // references taken before this load stay stale.
        _gainsbonusList = rootJSON["ConfirmAdd"]["Reward"].ToObject<List<float>>();
    }
    #endregion
}
