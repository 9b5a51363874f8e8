/// <summary>
/// 目标原点位置
/// </summary>
public struct PropPos
{
    /// <summary>
    /// These min and max X and Z bounds form a rectangle.
    /// </summary>
    public float MinXRanage;
    public float MaxXRanage;
    public float MinZRanage;
    public float MaxZRanage;
}
