using System.Collections.Generic;


/// <summary>
/// 波数类型
/// </summary>
public enum WaveType
{
    /// <summary>
    /// 普通
    /// </summary>
    Common = 0,
    /// <summary>
    /// 精英
    /// </summary>
    Elite = 1,
    /// <summary>
    /// boss
    /// </summary>
    Boss = 2
}

/// <summary>
/// 游戏配表
/// </summary>
public struct WaveConfig
{
    /// <summary>
    /// 延迟
    /// </summary>
    public float Dely;
    /// <summary>
    /// 怪物数据(前者是场景名，后者是怪物名字)
    /// </summary>
    public Dictionary<string, List<string>> MonsterConfig;
    /// <summary>
    /// Spawn delay for the monsters of this wave, separate from Dely.
    /// </summary>
    public float MonsterDelay;
    /// <summary>
    /// X and Z spawn bounds. Each Min should be no larger than its Max.
    /// </summary>
    public float MinXRanage;
    public float MaxXRanage;
    public float MinZRanage;
    public float MaxZRanage;
    /// <summary>
    /// An unset waveType reads as Common, because Common is 0.
    /// </summary>
    public WaveType waveType;
}
