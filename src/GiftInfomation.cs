/*
 * Groups a gift's level and name with its reward items.
 */
using System.Collections.Generic;

public struct GiftInfomation
{
    public int Level;
    public string Name;
    public List<ItemInfomation> Items;
}
