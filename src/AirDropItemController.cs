/*
 * Renders one entry of the super airdrop list. A non-zero count renders it as a prop, with an "X"
 * count and a sprite from the prop config. A zero count renders it as a gun model, loaded from
 * config with an AK47 fallback and scaled to 0.75, with a level label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirDropItemController : MonoBehaviour
{
    public GameObject GunIconPoint;
    public Image PropIcon;
    public Text GunLevel;

    public void Init(int itemID, int count = 0)
    {
        if (count != 0)
        {
            GunLevel.text = "X"+count;
            var path = ConfigManager.Instance.GetPropInfomationConfig(itemID).RewardPrefabName;
            PropIcon.sprite = Resources.Load<Sprite>(path);
        }
        else
        {
            var gunConfig = ConfigManager.Instance.GetGunInfomationConfig(itemID);
            var prefabStr = gunConfig.PrefabeName;
            var pre = ResourceManager.Instance.LoadResource("ShopGunItem/" + prefabStr);
            pre = pre ? pre : ResourceManager.Instance.LoadResource("ShopGunItem/AK47");
            Instantiate(pre, GunIconPoint.transform).transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            // The item ID itself is shown as the gun's level number.
            GunLevel.text = "LV." + itemID;
        }
        // The prop icon stays visible only for prop entries.
        PropIcon.gameObject.SetActive(count != 0);
    }
}
