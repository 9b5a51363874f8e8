/*
 * Runs the shop dialog with three tabs (weapons, props, privileges) and handles weapon purchases.
 * Setup runs once, from Start or from StartTab, whichever comes first: it wires the tab and close
 * buttons and fills each tab with item rows built from player and manager data.
 * InitSceneController should be called before that, because prop and privilege rows receive
 * _mainSceneController when built, and the buy and free-get paths call it. Weapon clicks go
 * through ClickItem to Buy, which spends gold or diamonds only after the scene controller accepts
 * the new gun. A banner is shown on Start and hidden on destroy.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : DialogBase
{
    public GameObject WeaponList;
    public GameObject PropList;

    public GameObject PrivilegeList;

    //tab按钮
    public Button WeaponButton;
    public Image WeaponImage;

    public Button PrivilegeButton;
    public Image PrivilegeImage;

    public Button PropButton;
    public Image PropImage;


    public Color SellectColor;
    public Color UnSellectColor;
    public Button CloseButton;

    //商店
    public GameObject Content;
    public GameObject ItemPrefab;


    //道具
    public GameObject PropContent;
    public GameObject PropItemPrefab;

    //特权
    public GameObject PrivilegeContent;
    public GameObject PrivilegeItemPrefab;
    
    //神秘专区
    public GameObject LuckyGiftPrefab;
    /// <summary>
    /// Rows are kept in creation order; UpdatePrivilegeItem pairs row i with dataList[i].
    /// </summary>
    List<PrivilegeItemController> _privilegeItemControllers = new List<PrivilegeItemController>();
    List<ShopItemController> _shopItemControllers = new List<ShopItemController>();
    List<PropItemController> _propItemControllers = new List<PropItemController>();
    /// <summary>
    /// Current tab: 1 weapons, 2 props, 3 privileges. Because it starts at 1, a first weapon-tab
    /// click returns early, so the lists and colors keep their prior state.
    /// </summary>
    private int index = 1;

    public ScrollRect scrollRect;


    private MainSceneController _mainSceneController;
    public GameObject RedPoint;
    public GameObject FreeGetRedPoint;
    /// <summary>
    /// Set by whichever of Start and StartTab runs first, so Initialize and the base.Start inside
    /// it run once.
    /// </summary>
    private bool _isInitialized = false;

    protected override void Start()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;
            Initialize();
        }
        
        GameConst.Instance.sdkManager.showbanner("banner_game");
    }

    /// <summary>
    /// 初始化代码（原Start内容）
    /// </summary>
    private void Initialize()
    {
        // Called here instead of in Start so it happens once, even when StartTab starts setup
        // before Unity calls Start.
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2002, transform);
        CloseButton.onClick.AddListener(() => { CloseDialog(); });
        WeaponButton.onClick.AddListener(_clickWeaponButton);

        PrivilegeButton.onClick.AddListener(_clickPrivilegeButton);

        PropButton.onClick.AddListener(_clickPropButton);

        InitWeaponItem();
        InitPrivilegeItem();
        InitPropItem();
        _showRedPoint();
    }

    void OnDestroy()
    {
        GameConst.Instance.sdkManager.hidebanner();
    }

    public void InitSceneController(MainSceneController mainSceneController)
    {
        _mainSceneController = mainSceneController;
    }

    /// <summary>
    /// Each tab handler returns if its tab is already shown; otherwise it recolors the three tab
    /// images and shows only its own list.
    /// </summary>
    private void _clickWeaponButton()
    {
        if (index == 1)
            return;
        index = 1;
        WeaponImage.color = SellectColor;
        PrivilegeImage.color = UnSellectColor;
        PropImage.color = UnSellectColor;

        WeaponList.SetActive(true);
        PrivilegeList.SetActive(false);
        PropList.SetActive(false);
    }

    private void _clickPropButton()
    {
        if (index == 2)
            return;
        index = 2;
        PropImage.color = SellectColor;
        WeaponImage.color = UnSellectColor;
        PrivilegeImage.color = UnSellectColor;

        WeaponList.SetActive(false);
        PrivilegeList.SetActive(false);
        PropList.SetActive(true);
    }

    private void _clickPrivilegeButton()
    {
        if (index == 3)
            return;
        index = 3;
        PrivilegeImage.color = SellectColor;
        WeaponImage.color = UnSellectColor;
        PropImage.color = UnSellectColor;
        // Opening the privilege tab clears the red point that _showRedPoint may have turned on.
        RedPoint.SetActive(false);
        WeaponList.SetActive(false);
        PrivilegeList.SetActive(true);
        PropList.SetActive(false);
    }

    /// <summary>
    /// Values other than 1, 2 or 3 run setup if needed but leave the tab unchanged.
    /// </summary>
    public void StartTab(int index)
    {
        // 确保初始化已完成
        if (!_isInitialized)
        {
            _isInitialized = true;
            Initialize();
        }
            
        if (index == 1)
        {
            _clickWeaponButton();
            return;
        }

        if (index == 2)
        {
            _clickPropButton();
            return;
        }

        if (index == 3)
        {
            _clickPrivilegeButton();
            return;
        }
    }

    /// <summary>
    /// 初始化武器项
    /// </summary>
    public void InitWeaponItem()
    {
        // Builds 30 rows, row i for gun level i. Above gunLevel 5, levels up to gunLevel - 4 sell
        // for gold, the next two sell for diamonds, and the rest are locked until level i + 2. At
        // gunLevel 10 that gives gold for 1-6, diamonds for 7-8, and level 9 unlocking at 11.
        for (int i = 1; i <= 30; i++)
        {
            ShopItemController item;
            GameObject obj = Instantiate(ItemPrefab, Content.transform);
            item = obj.GetComponent<ShopItemController>();
            // At gunLevel 5 or less only level 1 sells, for gold. Levels 2-4 unlock at 6, and
            // levels 5 and up fall through to the else branch and lock at i + 2.
            if (PlayerInfoManager.Instance.gunLevel <= 5 && i <= 4)
            {
                switch (i)
                {
                    case 1:
                        item.Init(PriceType.gold, i, FastBuyManager.Instance.GetInitialPrice(1),
                            PlayerInfoManager.Instance.goldBuyCount[0]);
                        break;
                    default:
                        if (i <= 4)
                        {
                            item.UnLevle = 6;
                            item.Init(PriceType.canBuy, i);
                        }

                        break;
                }
            }
            else
            {
                if (PlayerInfoManager.Instance.gunLevel - 4 >= i)
                {
                    var initialPrice = FastBuyManager.Instance.GetInitialPrice(i);
                    var itme = PlayerInfoManager.Instance.goldBuyCount[i - 1];
                    item.Init(PriceType.gold, i, initialPrice, itme);
                }
                else if (PlayerInfoManager.Instance.gunLevel - 2 >= i)
                {
                    var initialPrice = ConfigManager.Instance.shopInfo.diamondCost[i - 1];
                    var itme = PlayerInfoManager.Instance.diamondBuyCount[i - 1];
                    item.Init(PriceType.diamond, i, initialPrice, itme);
                }
                else
                {
                    item.UnLevle = i + 2;
                    item.Init(PriceType.canBuy, i);
                }
            }


            // item is declared inside the loop, so each listener captures its own row.
            item.BuyButton.onClick.AddListener(() => { ClickItem(item); });
            // The free-get button goes only on the row at level gunLevel - GetFreeLevel, once
            // gunLevel reaches FreeCtrlLevel and a free gun is still allowed.
            if (PlayerInfoManager.Instance.gunLevel >= GameConst.Instance.FreeCtrlLevel &&
                PlayerInfoManager.Instance.gunLevel - GameConst.Instance.GetFreeLevel == i && EarningsManager.Instance.canFreeGet)
            {
                item.FreeGetButton.gameObject.SetActive(true);
                FreeGetRedPoint.SetActive(true);
                item.FreeGetButton.onClick.AddListener(() =>
                {   
                    // The slot check comes before the video, so with no free slot a tip is shown
                    // and no video starts.
                    if (_mainSceneController.GetUnActiveItem() <= 0)
                    {
                        GloablCanvasManager.Instance.ShowTips("空位已满，请先合成或回收枪械");
                        return;
                    }
                    GameConst.Instance.sdkManager.showRewardVideo("gun_free",()=>
                    {
                        _freeGet();
                    });
                });
                
            }

            _shopItemControllers.Add(item);
        }

        // Row to scroll to: level 1 at gunLevel 5 or less, otherwise gunLevel - 4. The free-get
        // level replaces it when that offer is live.
        float freeLevel=0;
        
        // 计算应该显示的行数，使最低级商品总是可见
        if (PlayerInfoManager.Instance.gunLevel <= 5)
        {
            freeLevel = 1;
        }
        else
        {
            freeLevel = PlayerInfoManager.Instance.gunLevel - 4;
            
        }       
        // 特殊处理：如果有免费获取可用，则显示包含免费获取的行
        if (PlayerInfoManager.Instance.gunLevel >= GameConst.Instance.FreeCtrlLevel && EarningsManager.Instance.canFreeGet)
        {
            freeLevel =PlayerInfoManager.Instance.gunLevel - GameConst.Instance.GetFreeLevel;
        }
        // 根据计算的行数设置滚动位置
        var step= (freeLevel - 1) * 0.03773585f;
        scrollRect.verticalScrollbar.value = 1 - step;
    }

    /// <summary>
    /// 初始化道具项
    /// </summary>
    public void InitPropItem()
    {
        for (int i = 0; i < PlayerInfoManager.Instance.propCountList.Count; i++)
        {
            var obj = Instantiate(PropItemPrefab, PropContent.transform);
            var item = obj.GetComponent<PropItemController>();
            item.Init(i, _mainSceneController);
            _propItemControllers.Add(item);
            item.InitButton();
        }
    }

    /// <summary>
    /// 初始化特权项
    /// </summary>
    public void InitPrivilegeItem()
    {
        for (int i = 0; i < PrivilegeManager.Instance.dataList.Count; i++)
        {
            var obj = Instantiate(PrivilegeItemPrefab, PrivilegeContent.transform);
            var item = obj.GetComponent<PrivilegeItemController>();
            item.Init(PrivilegeManager.Instance.dataList[i], this, _mainSceneController);
            _privilegeItemControllers.Add(item);
            item.InitButton();
        }
    }


    public void UpdatePrivilegeItem()
    {
        // Re-inits the existing rows by index, so dataList must not have grown since
        // InitPrivilegeItem ran.
        for (int i = 0; i < PrivilegeManager.Instance.dataList.Count; i++)
        {
            _privilegeItemControllers[i].Init(PrivilegeManager.Instance.dataList[i], this, _mainSceneController);
        }
    }

    /// <summary>
    /// Only gold rows with a positive depreciateGate change, as that is all UpdatePriceInfo acts
    /// on.
    /// </summary>
    public void UpdateShopItem()
    {
        for (int i = 0; i < _shopItemControllers.Count; i++)
        {
            _shopItemControllers[i].UpdatePriceInfo();
        }
    }

    /// <summary>
    /// Gives the gun at gunLevel - GetFreeLevel, then clears the free flag and the shop red point
    /// so the offer is not repeated. The slot was checked before the video.
    /// </summary>
    private void _freeGet()
    {
        FreeGetRedPoint.SetActive(false);
        GameConst.Instance.sdkManager.reportUserGuide(3005, transform);
        _mainSceneController.CreatNewItem(PlayerInfoManager.Instance.gunLevel - GameConst.Instance.GetFreeLevel);
        GloablCanvasManager.Instance.ShowTips("成功领取");
        EarningsManager.Instance.canFreeGet = false;
        RedPointManager.Instance.shopRedPoint = false;
        _mainSceneController.UpdateRedPoint();
        CloseDialog();
    }

    /// <summary>
    /// Locked rows show a tip naming the level that unlocks gold buying; freeGet rows do nothing.
    /// </summary>
    public void ClickItem(ShopItemController shopItemController)
    {
        switch (shopItemController.Type)
        {
            case PriceType.gold:
            case PriceType.diamond:
                Buy(shopItemController, shopItemController.Type);
                break;
            case PriceType.canBuy:
                GloablCanvasManager.Instance.ShowTips("通过合成" + shopItemController.UnLevle + "级的枪解锁金币购买！");
                break;
            case PriceType.freeGet:
                break;
        }
    }

    public void Buy(ShopItemController shopItemController, PriceType type)
    {
        // For gold rows, Price already includes any discount applied by UpdatePriceInfo.
        if (type == PriceType.gold && PlayerInfoManager.Instance.gold - shopItemController.Price >= 0 ||
            type == PriceType.diamond && PlayerInfoManager.Instance.diamond - shopItemController.Price >= 0)
        {
            // Currency is taken only if CreatNewItem returns true; otherwise nothing is spent and
            // the player is asked to free a slot.
            if (_mainSceneController.CreatNewItem(shopItemController.Level))
            {
                if (type == PriceType.gold)
                {
                    PlayerInfoManager.Instance.gold -= shopItemController.Price;
                    _mainSceneController.AddGold(0);
                }
                else
                {
                    // The cast drops any fraction: a price of 12.7 takes 12.
                    PlayerInfoManager.Instance.diamond -= (int) shopItemController.Price;
                    _mainSceneController.AddDiamond(0);
                }

                GloablCanvasManager.Instance.ShowTips("购买成功");
                // UpdatePrice recomputes the next price from the raised count and stores that
                // count in PlayerInfoManager.
                shopItemController.Time++;
                shopItemController.UpdatePrice();
                _mainSceneController.InitFastBuyButton();
            }
            else
            {
                GloablCanvasManager.Instance.ShowTips("请预留空位！");
            }
        }
        else
        {
            if (type == PriceType.gold)
            {
                GloablCanvasManager.Instance.ShowTips("现金不足！");
            }
            else
            {
                // When gift uses remain and mislead_box_show is 1, a LuckyGiftDialogController
                // opens in place of the tip and one use is spent.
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
        }
    }

    private void _showRedPoint()
    {
        // Stays -1 for a privilege at its last level, so that privilege can never light the point.
        // Example: gold 500 against a next cost of 400 gives 100, and the point turns on.
        double gainOffset = -1;
        double depreciateOffset = -1;
        if (PrivilegeManager.Instance.GainLevel < PrivilegeManager.Instance.gainDataList.Count)
        {
            gainOffset = PlayerInfoManager.Instance.gold -
                          PrivilegeManager.Instance.gainDataList[PrivilegeManager.Instance.GainLevel].cost;
        }

        if (PrivilegeManager.Instance.DepreciateLevel < PrivilegeManager.Instance.depreciateDataList.Count)
        {
            depreciateOffset = PlayerInfoManager.Instance.gold -
                               PrivilegeManager.Instance.depreciateDataList[PrivilegeManager.Instance.DepreciateLevel].cost;
        }

        if (gainOffset >= 0 || depreciateOffset >= 0)
        {
            RedPoint.SetActive(true);
        }
    }
}
