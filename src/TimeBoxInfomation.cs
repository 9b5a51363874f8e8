using System.Collections.Generic;

/// <summary>
/// 时间宝箱领取配置
/// </summary>
public struct TimeBoxInfomation
{
    /// <summary>
    /// 奖励道具
    /// </summary>
    public List<ItemInfomation> Items;
}
