/// <summary>
/// Holds arrays of diamond costs, gold costs and diamond rewards.
/// </summary>
public struct ShopInfo
{
    public int[] diamondCost;
    public double[] goldCost;
    public int[] diamondReward;
}
