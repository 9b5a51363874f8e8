/// <summary>
/// Data records for gold prop offers and per-key investment progress.
/// </summary>
public class GoldPropsData
{
    public int hour;
    public int cost;
    public double award;
}

public class InvestmentData
{
    public InvestmentState state;
    public int time;
    public int count;
}
