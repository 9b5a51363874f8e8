/// <summary>
/// 枪条目状态
/// </summary>
public enum GunItemState
{
    /// <summary>
    /// Starts at 1, so a default value of 0 matches no state.
    /// </summary>
    getGun = 1,
    awaitGetGun = 2,
    tryUseGun = 3
}
