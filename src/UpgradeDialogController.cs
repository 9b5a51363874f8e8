/*
 * A reward dialog that grants gold equal to total earnings times UpgradeAwardTime. Both plain
 * buttons give the base amount, and the video button gives it times UpgradeAwardRate after a
 * reward video. The close button destroys the dialog without paying. isIncreased chooses between
 * the DoubleItem and AloneItem layouts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UpgradeDialogController : DialogBase
{
    public Button CloseButton;
    public Button GetButton;
    public Button GetButton1;
    public Button VideoButton;
    public Text GoldText;
    public Text GoldText1;

    public GameObject DoubleItem;
    public GameObject AloneItem;

    public GameObject VideoIcon;

    private double _gold;
    private MainSceneController _mainSceneController;

    protected override void Start()
    {
        base.Start();
    }

    public void Init(MainSceneController mainSceneController)
    {
        _mainSceneController = mainSceneController;
        // For example, earnings of 1000 with an UpgradeAwardTime of 60 give 60000 gold, which is
        // shown in both texts.
        _gold = EarningsManager.Instance.GetAllEarnings() * GameConst.Instance.UpgradeAwardTime;
        GoldText.text = EarningsManager.Instance.NumberFormat(_gold);
        GoldText1.text = GoldText.text;
        GetButton.onClick.AddListener(delegate
            {
                _getAward(false);
            });
        GetButton1.onClick.AddListener(delegate
                {
                    // GetButton1 also reports a guide step when playerLevel is 2.
                    if (PlayerInfoManager.Instance.playerLevel == 2)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(13, transform);
                    }
                    _getAward(false);
                });
        VideoButton.onClick.AddListener(delegate
        {
            GameConst.Instance.sdkManager.showRewardVideo("levelup",delegate
            {
                _getAward(true);
            });
        });
        CloseButton.onClick.AddListener(delegate
        {
            // Closing destroys the dialog directly, so no gold is added.
            Destroy(gameObject);
        });

        if (PlayerInfoManager.Instance.isIncreased)
        {
            DoubleItem.SetActive(true);
        }
        else
        {
            AloneItem.SetActive(true);
        }

        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    private void _getAward(bool _isMulit)
    {
        AudioManager.Instance.PlayEffect(AudioName.cash);
        var num = _gold;
        if (_isMulit)
        {
            // For example, 60000 gold with a rate of 3 becomes 180000, and the fly effect shows
            // the same amount.
            num = _gold * GameConst.Instance.UpgradeAwardRate;
        }
        _mainSceneController.AddGold(num);
        _mainSceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, num);
        CloseDialog();
    }
}
