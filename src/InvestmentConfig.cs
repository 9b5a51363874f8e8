/// <summary>
/// 投资配置
/// </summary>
public struct InvestmentConfig
{
    /// <summary>
    /// 标题
    /// </summary>
    public string title;
    /// <summary>
    /// 投资金额
    /// </summary>
    public int cost;
    /// <summary>
    /// T投资回报周期
    /// </summary>
    public int time;
    /// <summary>
    /// T每日奖励钻石数量
    /// </summary>
    public int reward;
    /// <summary>
    /// T最多领取次数
    /// </summary>
    public int count;
    /// <summary>
    /// T描述
    /// </summary>
    public string desc;
}
