/*
 * Drives one prop row in the shop, bought with diamonds. Init fills the name and icon from the
 * prop config. It shows a locked state when the player's gate level is below the unlock level, and
 * the price otherwise. The click handler rechecks the lock and buys one unit if there are enough
 * diamonds. When diamonds fall short, it may open a lucky gift dialog while free openings remain.
 * _UpdateCount refreshes the owned count here and on the main scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropItemController : MonoBehaviour
{
    public Text NameText;
    public GameObject DiamondIcon;
    public Button BuyButton;
    public Text PriceText;
    public Sprite GraySprite;
    public GameObject LockIcon;
    public Text OwnText;
    public Image Icon;

    public GameObject LuckyGiftPrefab;
    /// <summary>
    /// The price stays 0 while the prop is locked. The click handler rechecks the lock and reads the
    /// price again before using it.
    /// </summary>
    private int _price;
    private int _propID;
    private MainSceneController _mainSceneController;

    public void Init(int propID, MainSceneController mainSceneController)
    {
        _propID = propID;
        _mainSceneController = mainSceneController;
        NameText.text = ConfigManager.Instance.GetPropInfomationConfig(propID).Name;
        // The sprite is loaded from Resources at the config's PrefabName path.
        Icon.sprite = Resources.Load<Sprite>(ConfigManager.Instance.GetPropInfomationConfig(propID).PrefabName);
        if (PlayerInfoManager.Instance.gateLevel < ConfigManager.Instance.GetPropInfomationConfig(propID).UnlockGateLevel)
        {
            BuyButton.gameObject.GetComponent<Image>().sprite = GraySprite;
            PriceText.text = ConfigManager.Instance.GetPropInfomationConfig(propID).UnlockGateLevel + "关解锁";
            LockIcon.SetActive(true);
        }
        else
        {
            _price = ConfigManager.Instance.GetPropInfomationConfig(propID).Price;
            DiamondIcon.gameObject.SetActive(true);
            PriceText.text = EarningsManager.Instance.NumberFormat(_price);
        }

        _UpdateCount();
    }

    /// <summary>
    /// Must be called only once per row; a second call adds a second purchase handler.
    /// </summary>
    public void InitButton()
    {
        BuyButton.onClick.AddListener(() =>
        {
            if (PlayerInfoManager.Instance.gateLevel < ConfigManager.Instance.GetPropInfomationConfig(_propID).UnlockGateLevel)
            {
                GloablCanvasManager.Instance.ShowTips("未解锁");
                return;
            }
            _price = ConfigManager.Instance.GetPropInfomationConfig(_propID).Price;
            if (PlayerInfoManager.Instance.diamond - _price >= 0)
            {
                PlayerInfoManager.Instance.diamond -= _price;
                // propCountList is indexed by prop ID, so it must cover every ID a row is built
                // with.
                PlayerInfoManager.Instance.propCountList[_propID]++;
                _mainSceneController.AddDiamond(0);
                GloablCanvasManager.Instance.ShowTips("购买成功");
                _UpdateCount();
            }
            else
            {
                // The gift needs both a remaining count and mislead_box_show set to 1, and each
                // opening uses up one count.
                if (PlayerInfoManager.Instance.eLuckyGiftTimes > 0 && GameConst.Instance.mislead_box_show == 1)
                {
                    Instantiate(LuckyGiftPrefab, _mainSceneController.transform).GetComponent<LuckyGiftDialogController>().Init(1, "luxury_gift", _mainSceneController);
                    PlayerInfoManager.Instance.eLuckyGiftTimes--;
                }
                else
                {
                    GloablCanvasManager.Instance.ShowTips("E币不足！");
                }
            }
        });
    }

    void _UpdateCount()
    {
        // The count is wrapped in a rich-text color tag.
        OwnText.text = "已拥有:<color=#FF7A07>" + PlayerInfoManager.Instance.propCountList[_propID] + "</color>";
        _mainSceneController.UpdatePropCount();
    }
}
