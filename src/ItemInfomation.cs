/// <summary>
/// 道具结构体信息定义
/// </summary>
public struct ItemInfomation
{
    //类型
    public int ItemType;
    //id
    public int ItemID;
    //数量
    public double Count;
}
