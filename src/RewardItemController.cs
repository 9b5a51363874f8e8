/*
 * Fills one reward row with an "X" count and an icon. A gold count is scaled by earnings when
 * earningsPerSecond is set, matching what CommonRewardDialogController credits. The icon is the
 * gold or diamond sprite for currency, or a sprite loaded from the prop config for props; other
 * types keep the prefab's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemController : MonoBehaviour
{
    public Text CountText;
    public Image Icon;
    public Sprite GoldSprite;
    public Sprite DiamondSprite;
    public void Init(ItemInfomation itemInfomation, bool earningsPerSecond = false, double earnings = 1)
    {
        if (itemInfomation.ItemType == (int)ItemType.Item_Currency && itemInfomation.ItemID == 0)
        {
            // For example, Count 60 with earnings 25 formats 1500.
            CountText.text = "X"+ EarningsManager.Instance.NumberFormat(earningsPerSecond ? itemInfomation.Count * earnings : itemInfomation.Count);
        }
        else
        {
            CountText.text = "X" + EarningsManager.Instance.NumberFormat(itemInfomation.Count);
        }
        
        // Currency IDs other than 0 and 1 keep the prefab's existing sprite.
        if (itemInfomation.ItemType == (int)ItemType.Item_Currency)
        {
            if (itemInfomation.ItemID == 0)
            {
                Icon.sprite = GoldSprite;
            }
            else if(itemInfomation.ItemID == 1)
            {
                Icon.sprite = DiamondSprite;
            }
        }
        else if (itemInfomation.ItemType == (int)ItemType.Item_Prop)
        {
            // A prop's icon is loaded from Resources at the path in its prop config.
            var path = ConfigManager.Instance.GetPropInfomationConfig(itemInfomation.ItemID).RewardPrefabName;
            Icon.sprite = Resources.Load<Sprite>(path);
        }
    }
}
