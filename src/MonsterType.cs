/// <summary>
/// 怪物类型(对应表格配置文件battle.csv，monster.csv)
/// </summary>
public enum MonsterType
{
    /// <summary>
    /// 近战
    /// </summary>
    Melee = 1,
    /// <summary>
    ///远程
    /// </summary>
    Remote = 2,
    /// <summary>
    /// 精英
    /// </summary>
    Elite = 3,
    /// <summary>
    /// boss
    /// </summary>
    BOSS = 4
}
