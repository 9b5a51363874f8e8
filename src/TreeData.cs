/// <summary>
/// 可导出txt
/// </summary>
public struct TreeData
{
    /// <summary>
    /// 树等级
    /// </summary>
    public int Level;
    /// <summary>
    /// 金币价钱
    /// </summary>
    public double Price;
}
