/*
 * Offers three extra rewards, each behind a rewarded video: a random item, a random diamond
 * amount, or ten times the gold award. Init stores the scene references, slides the three reward
 * panels into place one after another, and shows the refuse button after a configured delay. A
 * click records which reward was chosen. When the video callback runs, _get opens a common reward
 * dialog under the scene UI with that reward, reports diamonds or gold to the success dialog if
 * one was given, and closes this dialog. Start adds an info-flow feed when bottom_ad_show is 1,
 * and OnDestroy closes the native ad.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExtraRewardDialogController : DialogBase
{
    public Button RefuseButton;
    public Button PropButton;
    public Button DiamondButton;
    public Button GoldButton;
    public Transform PropTransform;
    public Transform DiamondTransform;
    public Transform GoldTransform;
    public GameObject CommonRewardDialog;

    private GameSceneController _sceneController;
    private GameSceneUIController _sceneUIController;
    private NewSucceedDialogController _newSucceedDialogController;
    /// <summary>
    /// 0 means nothing chosen, 1 item, 2 diamonds, 3 gold; set by the button clicked before the
    /// video.
    /// </summary>
    private int _index = 0;

    /// <summary>
    /// Passed through as the last argument of the common reward dialog's Init.
    /// </summary>
    private bool _hasFeed = false;
    public GameObject VideoIconProp;
    public GameObject VideoIconDiamond;
    public GameObject VideoIconGold;

    protected override void Start()
    {
        base.Start();
        RefuseButton.onClick.AddListener(Refuse);
        PropButton.onClick.AddListener(() =>{
            _getButtonClicked(1);
        });
        DiamondButton.onClick.AddListener(() =>{
            _getButtonClicked(2);
        });
        GoldButton.onClick.AddListener(() =>{
            _getButtonClicked(3);
        });

         if (GameConst.Instance.bottom_ad_show == 1)
         {
             GameConst.Instance.sdkManager.showdrawfeed("infor_flow_stay", 100f, 100f, "ExtraRewardDialogController", transform);
         }
    }

    /// <summary>
    /// Runs whenever the dialog is destroyed, whichever button closed it.
    /// </summary>
    public void OnDestroy(){
        GameConst.Instance.sdkManager.closeNativeAd();
    }

    public void Init(GameSceneController sceneController, GameSceneUIController sceneUIController, NewSucceedDialogController newSucceedDialogController, bool hasFeed = false)
    {
        _sceneController = sceneController;
        _sceneUIController = sceneUIController;
        _newSucceedDialogController = newSucceedDialogController;
        _hasFeed = hasFeed;

        // The delayed actions test their targets first, because the dialog may be destroyed before
        // they fire.
        Loom.QueueOnMainThreadWithDely(() => {
            if (RefuseButton)
            {
                // With a nonzero delay the button fades in from transparent over one second, using
                // a CanvasGroup it must carry; with zero it simply appears.
                if (GameConst.Instance.ShowCloseButtonDelay != 0)
                {     
                    var canvasGroup = RefuseButton.gameObject.GetComponent<CanvasGroup>();
                    canvasGroup.alpha = 0;
                    canvasGroup.DOFade(1, 1);
                }
                RefuseButton.gameObject.SetActive(true);
            }
        }, GameConst.Instance.ShowCloseButtonDelay);
        // The panels are staggered: prop at once, diamond after 0.2 seconds, gold after 0.4
        // seconds, each move taking 0.3 seconds.
        PropTransform.DOLocalMoveY(80, 0.3f);
        PropTransform.DOLocalMoveX(-230, 0.3f);
        Loom.QueueOnMainThreadWithDely(() => {
            if(DiamondTransform)
            {
                DiamondTransform.DOLocalMoveY(80, 0.3f);
            }
        }, 0.2f);
        Loom.QueueOnMainThreadWithDely(() => {
            if(GoldTransform)
            {
                GoldTransform.DOLocalMoveX(230, 0.3f);
                GoldTransform.DOLocalMoveY(80, 0.3f);
            }
        }, 0.4f);
        VideoIconProp.SetActive(GameConst.Instance.ShowVideoIcon);
        VideoIconDiamond.SetActive(GameConst.Instance.ShowVideoIcon);
        VideoIconGold.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    private void Refuse()
    {
        CloseDialog();
    }

    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _getButtonClicked(int index)
    {
        _index = index;

        // The reward is granted only inside the video callback, using the _index stored just
        // above.
        GameConst.Instance.sdkManager.showRewardVideo("extra_reward", () =>
        {
            _get();
        });
    }
    private void _get()
    {
        // Index 0 means no choice was recorded, so the dialog just closes.
        if (_index == 0)
        {
            _closeDialog();
            return;
        }

        if (_index == 1)
        {
            int max = ConfigManager.Instance.extraRewardInfomation.ItemsList.Count;
            // One entry from ItemsList, picked uniformly at random.
            int index = UnityEngine.Random.Range(0, max);
            var dialog = Instantiate(CommonRewardDialog, _sceneUIController.transform);
            var dialogController = dialog.GetComponent<CommonRewardDialogController>();
            dialogController.Init(ConfigManager.Instance.extraRewardInfomation.ItemsList[index], null, false, true, "恭喜获得", 0, false, "gift", false, _hasFeed);
        }
        else if (_index == 2)
        {
            int max = ConfigManager.Instance.extraRewardInfomation.Diamonds.Count;
            int index = UnityEngine.Random.Range(0, max);
            // One of the configured diamond amounts, picked uniformly at random.
            int count = ConfigManager.Instance.extraRewardInfomation.Diamonds[index];
            var dialog = Instantiate(CommonRewardDialog, _sceneUIController.transform);
            var dialogController = dialog.GetComponent<CommonRewardDialogController>();
            List<ItemInfomation> itemInfomations = new List<ItemInfomation>();
            ItemInfomation itemInfomation = new ItemInfomation();
            itemInfomation.ItemType = (int)ItemType.Item_Currency;
            // ItemID 1 of the currency type is the diamond entry.
            itemInfomation.ItemID = 1;
            itemInfomation.Count = count;
            itemInfomations.Add(itemInfomation);
            dialogController.Init(itemInfomations, null, false, true, "恭喜获得", 0, false, "gift", false, _hasFeed);
            _newSucceedDialogController?.ExtraRewardDiamond(count);
        }
        else if (_index == 3)
        {
            // Gold is ten times goldAward: a goldAward of 250 gives 2500.
            double count = PlayerInfoManager.Instance.goldAward * 10;
            var dialog = Instantiate(CommonRewardDialog, _sceneUIController.transform);
            var dialogController = dialog.GetComponent<CommonRewardDialogController>();
            List<ItemInfomation> itemInfomations = new List<ItemInfomation>();
            ItemInfomation itemInfomation = new ItemInfomation();
            itemInfomation.ItemType = (int)ItemType.Item_Currency;
            // ItemID 0 of the currency type is used for gold here, next to 1 for diamonds above.
            itemInfomation.ItemID = 0;
            itemInfomation.Count = count;
            itemInfomations.Add(itemInfomation);
            dialogController.Init(itemInfomations, null, false, true, "恭喜获得", 0, false, "gift", false, _hasFeed);
            _newSucceedDialogController?.ExtraRewardGold(count);
        }
        // Every branch closes this dialog after opening the reward dialog.
        _closeDialog();
    }
}
