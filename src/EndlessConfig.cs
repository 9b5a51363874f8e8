using System.Collections.Generic;

/// <summary>
/// Endless-mode spawn and drop settings. BloodBagRandMinTime and BloodBagRandMaxTime bound one
/// random window in seconds, so the minimum should not exceed the maximum.
/// </summary>
public struct EndlessConfig
{
    /// <summary>
    /// t场景池
    /// </summary>
    public List<string> SceneList;
    /// <summary>
    /// T近战怪物数量总和
    /// </summary>
    public List<int> MeleeAmount;
    /// <summary>
    /// T远程怪物数量总和
    /// </summary>
    public List<int> RemoteAmount;
    /// <summary>
    /// T刷新精英怪的概率
    /// </summary>
    public float EliteProb;
    /// <summary>
    /// T怪物刷新间隔（秒)
    /// </summary>
    public List<float> MonsterInterval;
    /// <summary>
    /// T每一波刷新间隔（秒）
    /// </summary>
    public float WaveInterval;
    /// <summary>
    /// T怪物类型-场景ID
    /// </summary>
    public Dictionary<MonsterType, List<string>> MonsterDic;
    /// <summary>
    /// T可能掉落的金币数量
    /// </summary>
    public List<int> Ecoin;
    /// <summary>
    /// 出现血袋的概率
    /// </summary>
    public float BloodBagOdd;
    /// <summary>
    /// 随机时间段，最小有效时间（秒）
    /// </summary>
    public float BloodBagRandMinTime;
    /// <summary>
    /// 随机时间段，最大有效时长（秒）
    /// </summary>
    public float BloodBagRandMaxTime;
    /// <summary>
    /// 回血比例
    /// </summary>
    public float BloodBagRecoverRate;
}
