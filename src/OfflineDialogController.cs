/*
 * Shows the offline-earnings dialog. Init stores the base gold amount and a multiplied amount for
 * the video path, fills the texts and wires the buttons. Start shows a banner ad and reveals the
 * normal claim button after a configured delay. The normal button grants the base amount, and the
 * video button plays a rewarded ad whose callback grants the multiplied amount. Both paths end in
 * _getAward, which sets _isGetAward so only one grant happens, adds the gold, starts the fly
 * effect and closes the dialog, hiding the banner.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfflineDialogController : DialogBase
{
    public Button CloseButton;
    public Button GetButton;
    public Text GetButtonText;
    public Text GoldText;

    private double _goldCount;
    private double _videoGoldCount;
    public Button VideoGetButton;
    public Text SkinRateText;
    public GameObject VideoIcon;

    private int offlineRate;

    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.showbanner("banner_game");
        // The reveal runs after NormalGetButtonDelay seconds, and the GetButton check covers the
        // dialog being destroyed before then. When the delay is nonzero, the button fades from
        // alpha 0 to 1 over one second, which needs a CanvasGroup on the button.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (GetButton)
            {
                GetButton.gameObject.SetActive(true);
                if (GameConst.Instance.NormalGetButtonDelay != 0)
                {
                    CanvasGroup thisCvg = GetButton.GetComponent<CanvasGroup>();
                    thisCvg.alpha = 0;
                    thisCvg.DOFade(1, 1);
                }   
            }
        }, GameConst.Instance.NormalGetButtonDelay);
    }

    private void OnDestroy()
    {
        GameConst.Instance.sdkManager.hidebanner();
    }

    private MainSceneController _mainSceneController;

    public void Init(double goldCount, MainSceneController mainSceneController)
    {
        _mainSceneController = mainSceneController;
        offlineRate = GameConst.Instance.GetVideoRewardRate;
        _goldCount = goldCount;
        // Example: a goldCount of 1500 with a rate of 3 gives 4500 for the video claim.
        _videoGoldCount = goldCount * offlineRate;
        GetButtonText.text = offlineRate + "倍领取";
        GoldText.text = EarningsManager.Instance.NumberFormat(goldCount);
        // Listeners are added here, so Init must run only once per dialog; a second call would
        // attach each handler twice.
        CloseButton.onClick.AddListener(() => { _closeDialog(); });
        GetButton.onClick.AddListener(() =>
        {
            if (_isGetAward)
            {
                return;
            }

            _getAward(false);
        });
        VideoGetButton.onClick.AddListener(_getOffineClick);
        // gainGate acts as a multiplier: 1.25 gives 25, shown as +25%.
        float per = (PrivilegeManager.Instance.gainGate - 1) * 100;
        SkinRateText.text = "(+" + per + "%挂机收益)";
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    /// <summary>
    /// The video path checks _isGetAward on click and again when the ad callback runs.
    /// </summary>
    private void _getOffineClick()
    {
        if (_isGetAward) return;
        GameConst.Instance.sdkManager.showRewardVideo("offline", () => { if (!_isGetAward) _getAward(true); });
    }

    private bool _isGetAward = false;

    private void _getAward(bool _isMuilt)
    {
        GameConst.Instance.sdkManager.reportUserGuide(3010, transform);
        TutorialStepManager.Instance.offineGetCount++;
        // The first ten claims also report steps 301 to 310, one for each claim count.
        if (TutorialStepManager.Instance.offineGetCount <= 10)
            GameConst.Instance.sdkManager.reportUserGuide(300 + TutorialStepManager.Instance.offineGetCount,
                transform);
        // The flag is set before the gold is added, so a late ad callback or a second click finds
        // it set and grants nothing.
        _isGetAward = true;
        double reward = _goldCount;
        if (_isMuilt) reward = _videoGoldCount;
        AudioManager.Instance.PlayEffect(AudioName.cash);
        _mainSceneController.AddGold(reward);
        Debug.Log("获得离线收益：" + EarningsManager.Instance.NumberFormat(reward) + " 金币");
        _mainSceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, reward);
        _closeDialog();
    }

    private void _closeDialog()
    {
        GameConst.Instance.sdkManager.hidebanner();
        CloseDialog();
    }
}
