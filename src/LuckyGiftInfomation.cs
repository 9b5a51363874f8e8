using System.Collections.Generic;

/// <summary>
/// Lucky-gift settings. ItemsList holds several item lists and DiamondList the diamond amounts, and
/// both are null until assigned.
/// </summary>
public struct LuckyGiftInfomation
{
    /// <summary>
    /// 礼包CD
    /// </summary>
    public int Interval;
    /// <summary>
    /// 限制次数
    /// </summary>
    public int Limiting;
    /// <summary>
    /// 持续时间
    /// </summary>
    public int Time;
    /// <summary>
    /// 道具库
    /// </summary>
    public List<List<ItemInfomation>> ItemsList;
    /// <summary>
    /// 赠送钻石数量
    /// </summary>
    public List<int> DiamondList;
}
