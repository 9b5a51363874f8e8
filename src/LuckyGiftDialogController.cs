/*
 * Runs a tap-to-fill slider game that ends in a reward dialog. Update drains the slider every
 * frame until a reward is granted, and each tap adds to it and tests it against a freshly drawn
 * threshold. Once the slider passes, a CommonRewardDialog is spawned under whichever scene
 * controller Init supplied and filled with a reward list chosen by the type. This dialog then
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LuckyGiftDialogController : DialogBase
{
    public Button GetButton;
    public Slider Slider;
    public GameObject CommonRewardDialog;
   
    protected override void Start()
    {
        base.Start();
        GetButton.onClick.AddListener(getButtonClicked);
        GameConst.Instance.sdkManager.hidebanner();
     }
    private bool gotReward;
    MainSceneController _mainSceneController;
    GameSceneUIController _sceneUIController;
    NewSucceedDialogController _newSucceedDialogController;
    private int _type;
    private string _videoLoc;
    private bool _hasFeed;//是否播放过进度条广告
    public void Init(int type, string videoLoc, MainSceneController mainSceneController =null, GameSceneUIController sceneUIController=null, NewSucceedDialogController newSucceedDialogController=null,bool hasFeed = false)
    {
        _mainSceneController = mainSceneController;
        _sceneUIController = sceneUIController;
        _newSucceedDialogController = newSucceedDialogController;
        this._type = type;
        this._videoLoc = videoLoc;
        this._hasFeed = hasFeed;
        // Type 0 shows the item gift icon and type 1 the diamond gift icon; the same value picks
        // the reward list in _rewardList.
        LuckyGiftIcon.SetActive(type == 0);
        ELuckyGiftIcon.SetActive(type == 1);

        Slider.value = 0;
    }

    public GameObject LuckyGiftIcon;
    public GameObject ELuckyGiftIcon;
    void Update()
    {
        if (gotReward) return;
        // Drains 0.2 per second, so one tap of 0.1 is undone in half a second.
        Slider.value = Mathf.Max(0, Slider.value - Time.deltaTime * 0.2f);
    }

    void getButtonClicked()
    {
        Slider.value += 0.1f;
        var threshold_values = new List<float> {0.55f, 0.65f, 0.75f, 0.85f};
        // The threshold is drawn again on every tap from four values. At a slider value of 0.7, a
        // tap succeeds only when 0.55 or 0.65 is drawn, which is half the time.
        int randNum = UnityEngine.Random.Range(0, threshold_values.Count);
        var threshold = threshold_values[randNum];
        if (Slider.value >= threshold && !gotReward)
        {
            gotReward = true;
            CommonRewardDialogController _dialogController;
           if (_mainSceneController)
            {
               _dialogController= Instantiate(CommonRewardDialog, _mainSceneController.transform).GetComponent<CommonRewardDialogController>();
            }
           else if (_sceneUIController)
           {
               _dialogController= Instantiate(CommonRewardDialog, _sceneUIController.transform).GetComponent<CommonRewardDialogController>();
           }
           else
           {
               // With neither controller there is nowhere to place the reward dialog, so this one
               // closes without a reward.
               CloseDialog();
               return;
           }
           _dialogController.Init(_rewardList(),_mainSceneController,true,false,"恭喜获得",0,true,_videoLoc,true,_hasFeed);
           CloseDialog();
        }
    }

    List<ItemInfomation> _rewardList()
    {

        // Type 0 returns one whole preset list from ItemsList. Type 1 builds a one-item list of
        // currency item 1 with a random diamond count. Other types give null.
        if (_type==0)
        {
            int randNum = UnityEngine.Random.Range(0, ConfigManager.Instance.luckyGiftInfomation.ItemsList.Count);
            return ConfigManager.Instance.luckyGiftInfomation.ItemsList[randNum];
        }
        else if (_type == 1)
        {
            //计算钻石
            int randNum = UnityEngine.Random.Range(0, ConfigManager.Instance.luckyGiftInfomation.DiamondList.Count);
            int addDiamond = ConfigManager.Instance.luckyGiftInfomation.DiamondList[randNum];
            ItemInfomation diamondItem = new ItemInfomation();
            diamondItem.ItemType = (int)ItemType.Item_Currency;
            diamondItem.ItemID = 1;
            diamondItem.Count = addDiamond;
            List<ItemInfomation> _rewardList=new List<ItemInfomation>();
            _rewardList.Add(diamondItem);
            return _rewardList;

        }

        return null;
    }

}
