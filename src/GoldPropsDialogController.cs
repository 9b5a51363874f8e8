/*
 * Runs a two-tab dialog. The exchange tab lists GoldPropsItemController rows that trade diamonds
 * for gold, and the investment tab lists InvestemtItemController rows keyed by investment config.
 * Init builds both lists, and the rows call back into OnClickBuyButton and OnClickGetButton, which
 * change diamonds through the scene controller and move each investment through its states. After
 * any diamond change, UpdateRedPoint refreshes every row's red point. While enabled, the dialog
 * forwards EarningsManager.Instance.Investment events to the matching row's timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldPropsDialogController : DialogBase
{
    public Button CloseButton;
    public Transform Content;
    public GameObject GoldPropsItem;
    
    public GameObject ChangeList;
    public GameObject InvestmentList;
    public Button ChangeButton;
    public Image ChangeImage;
    public Button InvestmentButton;
    public Image InvestmentImage;

    public Color SelectColor;
    public Color UnSelectColor;
    /// <summary>
    /// The selected tab: 1 is the exchange list and 2 the investment list. Each click handler
    /// returns early when its tab is already selected.
    /// </summary>
    private int index = 1;
    
    public Transform InvestmentContent;
    public GameObject InvestmentItemPrefab;
    
    private MainSceneController _sceneController;
    private Dictionary<string,InvestemtItemController> InvestemtItemDic=new Dictionary<string,InvestemtItemController>();
    private string _key;
    private  List<GoldPropsItemController> _goldPropsList=new List<GoldPropsItemController>();
    private bool _autoOpen = false;

    public  List<GoldPropsItemController> goldPropsList => _goldPropsList;
    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2004, transform);
        GameConst.Instance.sdkManager.showbanner("banner_game");
        UpdateAwardManager.Instance.UpdateAwardTime();
        if (!_autoOpen)
        {
             int level = PlayerInfoManager.Instance.gunLevel;
            if (level >= GameConst.Instance.BannerLimit)
            {
               
            }
        }
    }
    

    /// <summary>
    /// Subscribed in OnEnable and removed in OnDisable, so a hidden or destroyed dialog gets no
    /// timer updates. Each event passes an investment key that must exist in InvestemtItemDic.
    /// </summary>
    private void OnEnable()
    {
        EarningsManager.Instance.Investment += _updateItemTime;
    }

    private void OnDisable()
    {
        EarningsManager.Instance.Investment -= _updateItemTime;
    }

    public void Init(MainSceneController mainSceneController, bool autoOpen = false)
    {
        this._sceneController = mainSceneController;
        this._autoOpen = autoOpen;
        // Stays true only if every exchange item costs more than the current diamonds, or if the
        // list is empty; in that case the investment tab opens at once.
        bool openInvestment = true;
        foreach (var goldpropuData in GoldPropsManager.Instance.goldPropsList)
        {
            GameObject item = Instantiate(GoldPropsItem, Content);
            var controller = item.GetComponent<GoldPropsItemController>();
            controller.Init(goldpropuData, mainSceneController,this);
            _goldPropsList.Add(controller);
            if (PlayerInfoManager.Instance.diamond - goldpropuData.cost>=0)
            {
                openInvestment = false;
            }
        }
        foreach (var key in GoldPropsManager.Instance.investmentConfig.Keys)
        {
            GameObject item = Instantiate(InvestmentItemPrefab, InvestmentContent);
            var controller = item.GetComponent<InvestemtItemController>();
            controller.Init(key,this);
            // A second Init call would throw here, since Dictionary.Add rejects keys that are
            // already in InvestemtItemDic.
            InvestemtItemDic.Add(key,controller);
        }
        CloseButton.onClick.AddListener(_closeDialog);
        InvestmentButton.onClick.AddListener(_clickInvestmentButton);
        ChangeButton.onClick.AddListener(_clickChangeButton);
        if (openInvestment)
        {
            // Invoking the button runs _clickInvestmentButton through the listener added just
            // above, so the order of these lines matters.
            InvestmentButton.onClick.Invoke();
        }
    }

    void _clickChangeButton()
    {
        if (index==1)
        {
            return;    
        }

        index = 1;
        ChangeImage.color = SelectColor;
        InvestmentImage.color = UnSelectColor;
        ChangeList.SetActive(true);
        InvestmentList.SetActive(false);
    }

    public void _clickInvestmentButton()
    {
        if (index==2)
        {
            return;    
        }
        index = 2;
        ChangeImage.color = UnSelectColor;
        InvestmentImage.color = SelectColor;
        ChangeList.SetActive(false);
        InvestmentList.SetActive(true);
       
    }

    public void OnClickBuyButton(string key)
    {
        InvestmentConfig config = GoldPropsManager.Instance.investmentConfig[key];
        if (PlayerInfoManager.Instance.diamond - config.cost < 0)
        {
            GloablCanvasManager.Instance.ShowTips("E币不足！");
        }
        else
        {
            _sceneController.AddDiamond(-config.cost);
            GoldPropsManager.Instance.investmentData[key].state = InvestmentState.WaitGet;
            // A config count of 0 means no limit, so only limited investments spend one of their
            // remaining uses here.
            if (config.count!=0)
            {
                GoldPropsManager.Instance.investmentData[key].count--;
            }
            InvestemtItemDic[key].UpdateShow();
            UpdateRedPoint();
        }
    }

    public void OnClickGetButton(string key, bool videoGet)
    {
        if (!videoGet)
        {
            _getAward(key);
            return;
        }

        // The key is kept for _getOfflineReward, which has no key argument of its own.
        this._key = key;
        // The doubled award is paid only from the video callback.
        GameConst.Instance.sdkManager.showRewardVideo("investment_double",()=>{
            _getAward(key, true);
        });
    }
    void _getOfflineReward(bool verify, int rewardNum, string rewardName)
    {
        if (verify)
        {
            _getAward(_key, true);
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("视频繁忙请稍后再试");    
        }
    }
    void _getAward(string key, bool videoGet = false)
    {
        InvestmentConfig config = GoldPropsManager.Instance.investmentConfig[key];
        int reward = config.reward;
        // Example: a reward of 50 pays 50, or 100 after a video.
        if (videoGet)
        {
            reward = config.reward * 2;
        }
        
        _sceneController.AddDiamond(reward);
        // Unlimited investments always return to CanInvestment. Limited ones do so while uses
        // remain and otherwise stop at NoCount. With a config count of 3, the third purchase
        // leaves a count of 0, so collecting it ends in NoCount.
        if (config.count == 0)
        {
            GoldPropsManager.Instance.investmentData[key].state = InvestmentState.CanInvestment;        
        }
        else
        {
            if (GoldPropsManager.Instance.investmentData[key].count>0)
            {
                GoldPropsManager.Instance.investmentData[key].state = InvestmentState.CanInvestment;   
            }
            else
            {
                GoldPropsManager.Instance.investmentData[key].state = InvestmentState.NoCount;   
            }
        }
        InvestemtItemDic[key].UpdateShow();
        UpdateRedPoint();
        _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, reward, null);
    }
    void _updateItemTime(string key)
    {
        InvestemtItemDic[key].UpdateTime();
    }
    void _closeDialog()
    {
        CloseDialog();
        
    }

    private void OnDestroy()
    {
        // Pairs with the showbanner call in Start.
        GameConst.Instance.sdkManager.hidebanner();
    }

    /// <summary>
    /// Every row's red point depends on the diamond balance, so all rows are refreshed after each
    /// purchase or collection.
    /// </summary>
    public void UpdateRedPoint()
    {
        foreach (var key in  InvestemtItemDic.Keys)
        {
            InvestemtItemDic[key].SetRedPoint();
        }

        foreach (var controller in _goldPropsList)
        {
            controller.SetRedPoint();
        }
        
    }
}
