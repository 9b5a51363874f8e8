/*
 * Holds the player's whole save as public fields; StorageManager turns it into a JObject to upload
 * and builds it back with ToObject, so field names are the archive keys and changing a name or
 * type changes what loads. Keys missing from an archive load as defaults, and InitData replaces
 * some of those defaults. Time fields are DateTime.ToString text, parsed back with
 * DateTime.TryParse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏存档
/// </summary>
public class Storage
{
    public int experience;
    public int playerLevel;
    public int gunLevel;
    public double gold;
    public int diamond;
    /// <summary>
    /// Both buy-count arrays are kept at exactly 30 entries, with 1 in every new slot.
    /// </summary>
    public int[] goldBuyCount;
    public int[] diamondBuyCount;
    public string lastOnlineTime; //最后上线时间
    public string lastHomeTime;//最后回到主界面时间
    public string lastUpdateAwardTime;
    /// <summary>
    /// Raised by at most one per process, when the calendar day changes since lastOnlineTime.
    /// </summary>
    public int activeDay;
    public List<GunData> gunDataList;
    public GunData showGunData;
    public int airDropBoxCount;//空投宝箱数量
    public int airDropGunCount;//空投枪支数量
    public int airDropType;//空投方式
    public int airDropMust; //空投是否必定出现
    public int airDropFirst; //空投是否优先出现
    public List<int> gunLevelList;//大于1级的枪支名单数据
    public List<ItemInfomation> itemList;//空投道具
    public int gateLevle;
    /// <summary>
    /// Expected to hold at least 4 entries; a shorter list is replaced on load.
    /// </summary>
    public List<int> propCountList;
    public double UpdateDialTime;
    public int DialCount;
    public List<int> DialGunList;
    public bool cantSignIn;
    public int signInDayCount;
    public int gainLevel;
    public int depreciateLevel;
    public Dictionary<string, TaskData> taskData;

    public GameType.TutorialStep tutorialStep;

    public int tutorialBuyCount;
    public int recruitCount;
    public int offineGetCount; //离线领取次数
    /// <summary>
    /// Five entries in a new or patched save.
    /// </summary>
    public int[] failCount; //失败次数

    public bool isFirstGetDiamond;//是否首次免费领取钻石
    public int videoGetTimes;//看视频领取钻石次数

    public Dictionary<string, InvestmentData> investmentData; //涨跌榜投资信息
    public int endlessCount;//最高无尽波次
    public int waveHightCount;//无尽波记录
    public List<RankData> rankList;//排行榜
    public RankData myRankData;//我的排行榜

    public bool noFreeAutoCompound;//没有发送免费自动合成
    /// <summary>
    /// A stored 0 is read as 1 on load.
    /// </summary>
    public float gainsBonus;//涨跌倍率

    public bool sellTips;//出售是否提醒 true为直接出售

    public int propUnlockLevel;//道具解锁层级
    public int phaseGiftLevel; //阶段礼包关卡
    public int luckyGiftLevels;//幸运礼包关卡
    public int fullScreenInterval;	// 进去插屏广告几秒了...
}
