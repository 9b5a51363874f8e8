using System.Collections.Generic;

/// <summary>
/// 空投配置
/// </summary>
public struct AirDropInfomation
{
    /// <summary>
    /// 触发进度条的概率
    /// </summary>
    public float Probability;
    /// <summary>
    /// 是否遵守多少轮重置记录
    /// </summary>
    public bool Reset;
    /// <summary>
    /// 重置几轮内必定刷新
    /// </summary>
    public int Must;
    /// <summary>
    /// 第一次进度条必定显示一次
    /// </summary>
    public bool First;
    /// <summary>
    /// 列表库
    /// </summary>
    public List<List<ItemInfomation>> PropsList;
    /// <summary>
    /// 枪库
    /// </summary>
    public List<List<ItemInfomation>> GunList;
}
