/// <summary>
/// 奖励物品类型，与 ItemInfomation.ItemType 比较
/// </summary>
public enum ItemType
{
    Item_Currency = 0,//货币：ItemID 0 金币，1 钻石
    Item_Prop = 1,//道具
    Item_Gun = 2//枪
}
