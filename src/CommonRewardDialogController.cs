/*
 * Generic reward dialog that lists items and credits them to the player. Init, called right after
 * Instantiate, builds one RewardItemController row per item and selects a mode. In free mode the
 * rewards are credited immediately and any button just closes the dialog. In paid mode they are
 * credited only after a rewarded video at _videoLoc, and the close button appears after a delay.
 * _get credits gold, diamonds and props and can set the phase gift level. Every scene update goes
 * through the optional scene controller with null-conditional calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CommonRewardDialogController : DialogBase
{
    public Button GetButton;
    public Button FreeGetButton;
    public Button SpecialButton;
    public Button CloseButton;
    public GameObject RewardItemPrefab;
    public GameObject RewardItemPoint;
    public Text titleText;
    public Text buttonText;

    List<ItemInfomation> _itemInfomations;
    MainSceneController _mainSceneController;
    bool _freeGet;

    /// <summary>
    /// When true, a gold Count is multiplied by earnings; for example, Count 60 with earnings 25
    /// credits 1500 gold.
    /// </summary>
    bool _earningsPerSecond;
    /// <summary>
    /// Overwritten in Init with the total earnings from EarningsManager.
    /// </summary>
    double earnings = 1;
    int _phaseGiftLevel;
    string _videoLoc;

    private bool _hasBanner;
    private bool _hasFeedClose;
    protected override void Start()
    {
        base.Start();
        FreeGetButton.onClick.AddListener(_getButtonClicked);
        GetButton.onClick.AddListener(_getButtonClicked);
        SpecialButton.onClick.AddListener(_getButtonClicked);
        CloseButton.onClick.AddListener(_closeDialog);
    }

    /// <summary>
    /// Closes the native ad when the dialog is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        GameConst.Instance.sdkManager.closeNativeAd();
    }

    public void Init(List<ItemInfomation> itemInfomations,MainSceneController mainSceneController = null, bool earningsPerSecond = false, bool freeGet = true, string title = "恭喜获得", int phaseGiftLevel = 0, bool hideIcon = false, string videoLoc = "gift", bool hasBanner = false, bool hasFeedClose = false)
    {
        _itemInfomations = itemInfomations;
        _mainSceneController = mainSceneController;
        _earningsPerSecond = earningsPerSecond;
        _freeGet = freeGet;
        _phaseGiftLevel = phaseGiftLevel;
        _videoLoc = videoLoc;
        _hasBanner = hasBanner;
        _hasFeedClose = hasFeedClose;
        titleText.text = title;

        earnings = EarningsManager.Instance.GetAllEarnings();
        foreach (var item in itemInfomations)
        {
            var rewardItem = Instantiate(RewardItemPrefab, RewardItemPoint.transform);
            rewardItem.GetComponent<RewardItemController>().Init(item, _earningsPerSecond, earnings);
        }
        // In paid mode the close button starts transparent. The delayed callback activates it and
        // fades it in when the delay is nonzero.
        if (!freeGet)
        {
            Image image = CloseButton.gameObject.GetComponent<Image>();
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);

            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (CloseButton)
                {
                    if (GameConst.Instance.ShowCloseButtonDelay != 0)
                    {
                        Image closeImage = CloseButton.gameObject.GetComponent<Image>();
                        closeImage.color = new Color(closeImage.color.r, closeImage.color.g, closeImage.color.b, 0f);
                        closeImage.DOFade(1f, 1f);
                    }

                    CloseButton.gameObject.SetActive(true);
                }
            }, GameConst.Instance.ShowCloseButtonDelay);
        }
        else
        {
            // In free mode rewards are credited on opening, so the buttons only need to close the
            // dialog.
            _get();
        }
        // When the video icon is hidden, SpecialButton replaces GetButton in paid mode.
        var hideVideoIcon = !GameConst.Instance.ShowVideoIcon;
        // Exactly one of the three buttons ends up active: FreeGet in free mode, otherwise Get or
        // Special depending on the video icon setting.
        GetButton.gameObject.SetActive(!freeGet && !hideVideoIcon);
        FreeGetButton.gameObject.SetActive(freeGet);
        SpecialButton.gameObject.SetActive(!freeGet & hideVideoIcon);
    }

    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _getButtonClicked()
    {
        if (_freeGet)
        {
            CloseDialog();
        }
        else
        {
            // Once the video has credited the list, the dialog works as in free mode: the button
            // only closes it.
            GameConst.Instance.sdkManager.showRewardVideo(_videoLoc, () =>
            {
                _get();
                // After crediting, the free flag makes any later click simply close the dialog.
                _freeGet = true;
                CloseDialog();
            });
        }
    }

    /// <summary>
    /// Currency ID 0 is gold and ID 1 is diamonds; other currency IDs and item types other than
    /// props are skipped.
    /// </summary>
    private void _get()
    {
        foreach (var item in _itemInfomations)
        {
            if (item.ItemType == (int)ItemType.Item_Currency)
            {
                //金币
                if (item.ItemID == 0)
                {
                    // Gold is credited as a double, scaled by earnings when the per-second flag is
                    // set.
                    PlayerInfoManager.Instance.gold += _earningsPerSecond? item.Count * earnings : item.Count;
                    _mainSceneController?.AddGold();
                    // The fly effect receives the raw Count, not the scaled amount.
                    _mainSceneController?.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, item.Count);
                }
                //钻石
                else if (item.ItemID == 1)
                {
                    // Diamond counts are truncated to int before they are added.
                    var diamondCount = (int)item.Count;
                    PlayerInfoManager.Instance.diamond += diamondCount;
                    _mainSceneController?.AddDiamond();
                    _mainSceneController?.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, item.Count);
                }
            }
            else if (item.ItemType == (int)ItemType.Item_Prop)
            {
                PlayerInfoManager.Instance.propCountList[item.ItemID] += (int)item.Count;
                _mainSceneController?.UpdatePropCount();
            }
        }
        // A level of 0 leaves the stored phase gift level unchanged, while the button visibility
        // is refreshed either way.
        if (_phaseGiftLevel != 0)
        {
            PlayerInfoManager.Instance.phaseGiftLevel = _phaseGiftLevel;
        }
        _mainSceneController?.UpdatePhaseGiftButtonShow();
    }
}
