using System.Collections.Generic;
/// <summary>
/// T 配置文件
/// </summary>
public struct LevelConfig
{
    /// <summary>
    /// 总关卡如gate,表格编辑
    /// </summary>
    public int Level;
    /// <summary>
    /// 推荐等级
    /// </summary>
    public int RecommendedLevel;
    /// <summary>
    /// 需要击杀的精英怪ID分割开
    /// </summary>
    public int BoxMonster;
    /// <summary>
    /// wave表
    /// </summary>
    public List<WaveConfig> Waves;
}
