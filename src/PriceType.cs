/// <summary>
/// 价格类型
/// </summary>
public enum PriceType
{
    /// <summary>
    /// 金币
    /// </summary>
    gold = 0,
    /// <summary>
    /// 免费
    /// </summary>
    freeGet = 1,
    /// <summary>
    /// 不够金币
    /// </summary>
    canBuy = 2,
    /// <summary>
    /// 钻石
    /// </summary>
    diamond = 3
}
