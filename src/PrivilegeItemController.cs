/*
 * Drives one shop row for a privilege level of either the gain or the discount type. Init copies
 * the level data, fills the texts and picks one of three buttons by comparing the player's current
 * level of that type with the row's level. InitButton wires those buttons. Buying deducts gold,
 * raises the level to this row's level, and refreshes the systems that depend on that type. It
 * then has the shop resort and rebuild its privilege rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivilegeItemController : MonoBehaviour
{
    public Text DescText;
    public Text NameText;
    public Text GateText;
    public GameObject GainIcon;
    public GameObject DepreciateIcon;

    public Button OverGetButton;
    public Button CantGetButton;
    public Button BuyButton;
    public Text BuyButtonText;

    public GameObject RedPoint;

    private PrivilegeManager.PrivilegeType _type;
    private double _price;
    private int _level;
    private ShopController _shopController;
    private float _gate;
    private MainSceneController _mainSceneController;

    public void Init(PrivilegeManager.PrivilegeData data, ShopController controller, MainSceneController mainSceneController)
    {
        _level = data.level;
        _type = data.type;
        _price = data.cost;
        _shopController = controller;
        _mainSceneController = mainSceneController;
        _gate = data.gate;
        // A gate of 0.15 shows as 15%, and the same string is used in the description.
        string GateStr = _gate * 100 + "%";
        GateText.text = GateStr;
        BuyButtonText.text = EarningsManager.Instance.NumberFormat(_price);
        int currentLevel = 0;
        // For a type outside these two cases, currentLevel stays 0, so only a level 1 row would be
        // buyable.
        switch (_type)
        {
            case PrivilegeManager.PrivilegeType.gain:
                NameText.text = "增益特权--等级" + _level;
                DescText.text = "所有枪械收益增加" + GateStr;
                GainIcon.SetActive(true);
                DepreciateIcon.SetActive(false);
                currentLevel = PrivilegeManager.Instance.GainLevel;
                break;
            case PrivilegeManager.PrivilegeType.depreciate:
                NameText.text = "打折特权--等级" + _level;
                DescText.text = "所有枪械价格减少" + GateStr;
                GainIcon.SetActive(false);
                DepreciateIcon.SetActive(true);
                currentLevel = PrivilegeManager.Instance.DepreciateLevel;
                break;
        }

        // Example with GainLevel 2: the rows for levels 1 and 2 show as owned, level 3 can be
        // bought, and level 4 and above stay locked. Levels are therefore bought one step at a
        // time.
        if (currentLevel >= _level)
        {
            CantGetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(false);
        }
        else if (currentLevel + 1 == _level)
        {
            CantGetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(true);
        }
        else
        {
            CantGetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(false);
        }

        _setRedPoint();
    }

    /// <summary>
    /// Kept apart from Init so Init can run again to refresh the row's state; calling InitButton
    /// twice would add duplicate handlers.
    /// </summary>
    public void InitButton()
    {
        CantGetButton.onClick.AddListener(() =>
        {
            GloablCanvasManager.Instance.ShowTips("未解锁该等级特权");
        });
        OverGetButton.onClick.AddListener(() =>
        {
            GloablCanvasManager.Instance.ShowTips("已购买该特权");
        });
        BuyButton.onClick.AddListener(() =>
        {
            // Gold equal to the price passes this check and leaves gold at 0.
            if (PlayerInfoManager.Instance.gold - _price < 0)
            {
                GloablCanvasManager.Instance.ShowTips("现金不足");
                return;
            }
            PlayerInfoManager.Instance.gold -= _price;
            _mainSceneController.AddGold(0);
            GameConst.Instance.sdkManager.reportUserGuide(3006, transform);
            // A gain purchase raises gun earnings, so earnings are recomputed. A discount purchase
            // lowers gun prices, so the fast-buy button and shop items are refreshed instead.
            if (_type == PrivilegeManager.PrivilegeType.gain)
            {
                PrivilegeManager.Instance.GainLevel = _level;
                PrivilegeManager.Instance.UpdateGainGate();
                EarningsManager.Instance.UpdateEarn();
            }
            else
            {
                PrivilegeManager.Instance.DepreciateLevel = _level;
                PrivilegeManager.Instance.UpdateDepreciateGate();
                _mainSceneController.InitFastBuyButton();
                _shopController.UpdateShopItem();
            }
            // Sorting runs after the level change and before the rows are rebuilt, so the rebuilt
            // list follows the new order.
            PrivilegeManager.Instance.SortPrivilegeData();
            _shopController.UpdatePrivilegeItem();
        });
    }

    void _setRedPoint()
    {
        // The dot shows whenever gold covers the price, whatever state the row's buttons are in.
        if (PlayerInfoManager.Instance.gold - _price < 0)
        {
            RedPoint.SetActive(false);
        }
        else
        {
            RedPoint.SetActive(true);
        }
    }
}
