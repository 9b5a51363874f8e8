/// <summary>
/// 游戏中类型定义
/// </summary>
public class GameType
{
    public enum TaskLoc
    {
        daily_merger = 0,
        daily_pass = 1,
        daily_video = 2,
        daily_endless = 3,
        daily_invasion = 4
    }

    /// <summary>
    /// 新手引导类型
    /// </summary>
    public enum TutorialStep
    {
        /// <summary>
        /// Steps start at 1, not 0, so a default int of 0 matches no step.
        /// </summary>
        fistGame = 1,//第一个关卡
        buyGun = 2,
        compoundGun = 3,
        secondGame = 4,//第二个关卡
        tutorialEnd = 5 //引导结束
    }
}
