/*
 * Draws one weapon row of the shop and computes its price. Init stores the price type, level,
 * purchase count and base price. It shows the gun's name and icon, or a locked placeholder when
 * the level is above gunLevel, then fills the price area by type. For gold and diamond rows,
 * UpdatePrice derives the price from the purchase count, saves the count into PlayerInfoManager at
 * index level - 1, and lets UpdatePriceInfo apply the privilege discount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    public GameObject IconPoint;
    public Text LevelText;
    public Text NameText;
    public Button BuyButton;
    public Text PriceText;
    public Image GoldIcon;
    public Image DiamondIcon;
    public GameObject LockIcon;
    public GameObject GunLockImage;

    public Button FreeGetButton;

    public GameObject DepreciateBg;
    public Text DepreciateText;

    public Sprite GraySprite;

    public GameObject VideoIcon;
    
    //价格
    private double _price;

    //枪数量
    private int _time;

    //等级
    private int _level;

    private int _unLevle;

    //价格类型
    private PriceType _type;

    //初始价格
    private double _initialPrice;

    public double Price
    {
        get => _price;
        set => _price = value;
    }

    public int Time
    {
        get => _time;
        set => _time = value;
    }

    public int Level
    {
        get => _level;
        set => _level = value;
    }

    public int UnLevle
    {
        get => _unLevle;
        set => _unLevle = value;
    }

    public PriceType Type => _type;

    /// <summary>
    /// For canBuy rows the price text reads _unLevle, so UnLevle must be set before Init is called,
    /// as ShopController does.
    /// </summary>
    public void Init(PriceType type,int level, double initialPrice = 0, int itme = 0)
    {
        _type = type;
        _time = itme;
        _level = level;
        _initialPrice = initialPrice;
        LevelText.text = _level.ToString();
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
        if(level>PlayerInfoManager.Instance.gunLevel)
        {
            NameText.text = "????";
            GunLockImage.SetActive(true);
        }
        else
        {
            NameText.text = ConfigManager.Instance.GetGunInfomationConfig(_level).Desc;
            var prefab = ConfigManager.Instance.GetGunInfomationConfig(_level).PrefabeName;
            
            // If the named resource does not load, Unity's object truth test treats it as false
            // and the AK47 item is used instead.
            var res= ResourceManager.Instance.LoadResource("ShopGunItem/" + prefab);
            res = res?res : ResourceManager.Instance.LoadResource("ShopGunItem/AK47");
            
            Instantiate(res, IconPoint.transform);
            GunLockImage.SetActive(false);
        }

        if (type == PriceType.canBuy)
        {
            BuyButton.gameObject.GetComponent<Image>().sprite = GraySprite;
        }
        switch (type)
        {
            case PriceType.gold:
            case PriceType.diamond:
                UpdatePrice();
                break;
            case PriceType.canBuy:
                PriceText.text = _unLevle + "级解锁";
                LockIcon.SetActive(true);
                break;
            case PriceType.freeGet:
                break;
        }
    }

    public void UpdatePrice()
    {
        switch (Type)
        {
            case PriceType.gold:
                // Each purchase multiplies the price by the repeat factor. Level 1 uses 100 and
                // 1.07: a count of 1 gives 100, and a count of 3 gives 100 * 1.07^2 ≈ 114.49.
                _price = _level == 1
                    ? 100 * Mathf.Pow(1.07f, _time - 1)
                    : _initialPrice * Mathf.Pow(GameConst.Instance.GetGoldRepat, _time - 1);
                GoldIcon.gameObject.SetActive(true);
                PriceText.text = EarningsManager.Instance.NumberFormat(_price);
                PlayerInfoManager.Instance.goldBuyCount[_level - 1] = Time;
                break;
            case PriceType.diamond:
                _price = _initialPrice * Mathf.Pow(GameConst.Instance.GetDiamondRepat, _time - 1);
                DiamondIcon.gameObject.SetActive(true);
                PriceText.text = EarningsManager.Instance.NumberFormat(_price);
                PlayerInfoManager.Instance.diamondBuyCount[_level - 1] = Time;
                break;
        }
        UpdatePriceInfo();
    }

    public void UpdatePriceInfo()
    {
        if (_type == PriceType.gold && PrivilegeManager.Instance.depreciateGate > 0)
        {
            DepreciateBg.SetActive(true);
            DepreciateText.text = "降价" + PrivilegeManager.Instance.depreciateGate * 100 + "%";
            // depreciateGate is a fraction: 0.2 labels a 20% cut and turns a price of 1000 into
            // 800.
            _price *= (1 - PrivilegeManager.Instance.depreciateGate);
            PriceText.text = EarningsManager.Instance.NumberFormat(_price);
        }
    }
}
