/*
 * Loads gold prop offers and investment settings from GameConst JSON and keeps per-key investment
 * progress, taken from storage when it exists. A gold prop's award is its duration in seconds
 * times the current per-second earnings from EarningsManager, so gun data must be ready before
 * Init, and RefrestGoldPropsData recomputes the award. Investments move from WaitGet to CanGet
 * through ChangeStateToGet, which EarningsManager calls as it counts their timers down.
 * RefreshInvestment restores their counts and reopens exhausted entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GoldPropsManager
{
    private List<GoldPropsData> _goldPropsList = new List<GoldPropsData>();
    private Dictionary<string, InvestmentConfig> _investmentConfig = new Dictionary<string, InvestmentConfig>();
    private Dictionary<string, InvestmentData> _investmentData = new Dictionary<string, InvestmentData>();

    private static GoldPropsManager _instance;
    public static GoldPropsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GoldPropsManager();
            }
            return _instance;
        }
    }

    public List<GoldPropsData> goldPropsList
    {
        get
        {
            return _goldPropsList;
        }
    }
    public Dictionary<string, InvestmentConfig> investmentConfig
    {
        get
        {
            return _investmentConfig;
        }
    }

    public Dictionary<string, InvestmentData> investmentData
    {
        get
        {
            return _investmentData;
        }
    }

    public void Init()
    {
        Dictionary<string, JObject> goldPropsCfg = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.GetGoldPropsOption.ToString());
        // Progress from storage is kept as loaded, and only keys missing from it get the defaults
        // below.
        _investmentData = StorageManager.Instance.storage.investmentData;
        if (_investmentData == null)
        {
            _investmentData = new Dictionary<string, InvestmentData>();
        }

        double allEarnings = EarningsManager.Instance.GetAllEarnings();
        foreach (var goldPropsItem in goldPropsCfg.Keys)
        {
            JObject goldPropsItemData = goldPropsCfg[goldPropsItem];
            var goldPropsData = new GoldPropsData();
            int goldPropsItemDataTime = (int)goldPropsItemData["time"];
            goldPropsData.cost = (int)goldPropsItemData["cost"];
            // hour holds whole hours by integer division, so a time of 7200 gives 2. With 5 gold
            // per second, the award is 7200 × 5 = 36000.
            goldPropsData.hour = goldPropsItemDataTime / 3600;
            goldPropsData.award = goldPropsItemDataTime * allEarnings;
            _goldPropsList.Add(goldPropsData);
        }

        // 投资数据初始化
        Dictionary<string, JObject> invesetConfig = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.GetInvestmentOption.ToString());
        foreach (var investmentItem in invesetConfig.Keys)
        {
            JObject investmentData = invesetConfig[investmentItem];
            InvestmentConfig investment = default(InvestmentConfig);
            investment.title = (string)investmentData["title"];
            investment.cost = (int)investmentData["cost"];
            investment.time = (int)investmentData["time"];
            investment.reward = (int)investmentData["reward"];
            investment.count = (int)investmentData["ceiling"];
            investment.desc = (string)investmentData["desc"];
            _investmentConfig.Add(investmentItem, investment);

            // 初始化可投资数据默认值
            if (!_investmentData.ContainsKey(investmentItem))
            {
                InvestmentData data = new InvestmentData();
                data.count = investment.count;
                data.time = investment.time;
                data.state = InvestmentState.CanInvestment;
                _investmentData.Add(investmentItem, data);
            }
        }
    }

    // 刷新金币道具收益
    public void RefrestGoldPropsData()
    {
        double allEarnings = EarningsManager.Instance.GetAllEarnings();
        for (int i = 0; i < _goldPropsList.Count; i++)
        {
            // The award is rebuilt from hour, so a stored hour of 2 with 5 gold per second gives 2
            // × 3600 × 5 = 36000.
            _goldPropsList[i].award = _goldPropsList[i].hour * 3600 * allEarnings;
        }
    }

    /// <summary>
    /// 变更投资状态为可领取
    /// </summary>
    public void ChangeStateToGet(string key)
    {
        // The key must exist in both dictionaries. time reloads to the full duration so the next
        // round starts fresh.
        if (_investmentData[key].time <= 0 && _investmentData[key].state == InvestmentState.WaitGet)
        {
            _investmentData[key].state = InvestmentState.CanGet;
            _investmentData[key].time = _investmentConfig[key].time;
        }
    }

    /// <summary>
    /// 刷新投资
    /// </summary>
    public void RefreshInvestment()
    {
        foreach (var key in _investmentData.Keys)
        {
            // Keys no longer in the config are left as they are, and entries in any state other
            // than NoCount keep their state.
            if (_investmentConfig.ContainsKey(key))
            {
                _investmentData[key].count = _investmentConfig[key].count;
                if (_investmentData[key].state == InvestmentState.NoCount)
                {
                    _investmentData[key].state = InvestmentState.CanInvestment;
                }
            }
        }
    }
}
