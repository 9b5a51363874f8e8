/// <summary>
/// 投资状态
/// </summary>
public enum InvestmentState
{
    /// <summary>
    /// CanInvestment is 0, so a default-initialised state reads as CanInvestment.
    /// </summary>
    CanInvestment = 0,
    NoCount = 1,
    WaitGet = 2,
    CanGet = 3
}
