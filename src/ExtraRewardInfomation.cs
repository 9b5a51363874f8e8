using System.Collections.Generic;

/// <summary>
/// 额外奖励赠送配置
/// </summary>
public struct ExtraRewardInfomation
{
    /// <summary>
    /// 领取次数限制
    /// </summary>
    public int Limiting;
    /// <summary>
    /// 触发进度条的概率
    /// </summary>
    public float Probability;
    /// <summary>
    /// 道具列表库
    /// </summary>
    public List<List<ItemInfomation>> ItemsList;
    /// <summary>
    /// T每个奖励赠送钻石列表，下标是倍数
    /// </summary>
    public List<int> Diamonds;
    /// <summary>
    /// 每个奖励赠送金币
    /// </summary>
    public int Gold;
    /// <summary>
    /// 宝箱等级
    /// </summary>
    public int BoxLevel;
    /// <summary>
    /// 宝箱CD
    /// </summary>
    public double BoxInterval;
    /// <summary>
    ///宝箱过期时间
    /// </summary>
    public double BoxTimeout;
}
