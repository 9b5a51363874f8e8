/// <summary>
/// 瞄准状态
/// </summary>
public enum AimState
{
    /// <summary>
    /// 正常
    /// </summary>
    normal = 0,
    /// <summary>
    /// 瞄准
    /// </summary>
    aim_at = 1,
    /// <summary>
    /// 开火
    /// </summary>
    aim_fire = 2,
    /// <summary>
    /// 击中
    /// </summary>
    aim_hit = 3
}


/// <summary>
/// 音效IDD
/// </summary>
public enum AudioName
{
    /// <summary>
    /// The values are explicit so each sound keeps its number when entries are added or reordered.
    /// </summary>
    bgm = 0,
    click = 1,
    sell = 2,
    win = 3,
    lose = 4,
    merge = 5,
    newlevel = 6,
    cash = 7,
    diamonds = 8,
    buygun = 9,
    ammobox = 10,
    hero_hurt = 11
}
