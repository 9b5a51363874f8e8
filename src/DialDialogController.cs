/*
 * Lucky-wheel dialog. Each spin uses one of DialManager's free counts and requires a rewarded
 * video. DialManager.GetAwardIndex picks the slot, a 6 second tween turns Context so it lands on
 * that slot, and on completion the prize is applied through the scene controller and singletons,
 * and the dialog closes. Init must supply the scene controller before a spin finishes. While
 * enabled, the countdown text is refreshed by EarningsManager's DialTimeChange event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
public class DialDialogController : DialogBase
{
    public List<Text> ItemTextList;
    public Button CloseButton;
    public Button GetButton;
    public Button OverGetButton;
    public GameObject Context;
    public GameObject SpeedAni;
    public AnimationCurve Curve;
    public Text TimeText;
    public Text CountText;
    public GameObject VideoIcon;
    /// <summary>
    /// Z angle where the wheel last stopped, the slot index times 60; the next spin snaps to it
    /// before turning.
    /// </summary>
    int _lastAngle = 0;
    int _lastIndex = 0;
    int _index = 0;
    /// <summary>
    /// True while the wheel turns; it blocks both the close and get buttons.
    /// </summary>
    bool _banButton;

    MainSceneController _sceneController;     //主场景
    /// <summary>
    /// Full backward turns made in each spin.
    /// </summary>
    int _rotaCount = 10;

    /// <summary>
    /// Set once a prize is paid, so no second spin starts from this dialog.
    /// </summary>
    private bool _isGetAward;
    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2009, transform);

        _initItem();
        _initButton();
        _updateTimeText();
        _updateCountText();
        _showButton();
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    private void OnEnable()
    {
        EarningsManager.Instance.DialTimeChange += _updateTimeText;
    }

    private void OnDisable()
    {
        EarningsManager.Instance.DialTimeChange -= _updateTimeText;
    }

    private void _updateTimeText()
    {
        // The remaining time is converted to whole seconds and shown as hours, minutes and
        // seconds; for example, 3725 displays as 01:02:05.
        TimeSpan span = new TimeSpan(0, 0, Convert.ToInt32(DialManager.Instance.updateDialTime));
        TimeText.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
    }

    private void _updateCountText()
    {
        // Refreshing the count also re-chooses which button is visible.
        _showButton();
        CountText.text = "免费次数:" + "<color=#14C900>(" + DialManager.Instance.dialCount + "/" + DialManager.Instance.maxCount + ")</color>";
    }

    private void _initItem()
    {
        for (int i = 0; i < ItemTextList.Count; i++)
        {
            // Label i is tied to dialData entry i, so dialData needs at least as many entries as
            // ItemTextList.
            ItemTextList[i].text = DialManager.Instance.dialData[i].Desc;
        }
    }

    private void _initButton()
    {
        GetButton.onClick.AddListener(_onClickGetButton);
        CloseButton.onClick.AddListener(_onClickCloseButton);
        OverGetButton.onClick.AddListener(() => {
            GloablCanvasManager.Instance.ShowTips("免费次数已用完，请稍后再试");
        });
    }

    private void _showButton()
    {
        // With no free spins left, OverGetButton replaces GetButton, and it only shows a tip.
        if (DialManager.Instance.dialCount <= 0)
        {
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
        }
        else
        {
            GetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
        }
    }

    private void _onClickCloseButton()
    {
        if (_banButton)
        {
            return;
        }
        CloseDialog();
    }

    private void _onClickGetButton()
    {
        if (_banButton || _isGetAward)
        {
            return;
        }

        // The count is checked again here before the video is requested.
        if (DialManager.Instance.dialCount <= 0)
        {
            GloablCanvasManager.Instance.ShowTips("免费次数已用完，请稍后再试");
            return;
        }
        GameConst.Instance.sdkManager.showRewardVideo("turntable", () =>
        {
            _starDial();
        });
    }

    private void _starDial()
    {
        _banButton = true;
        // The spin count is spent only after the video finishes, at the moment the wheel starts.
        DialManager.Instance.dialCount--;
        _index = DialManager.Instance.GetAwardIndex();
        _lastIndex = _index;
        Context.transform.rotation = Quaternion.Euler(0, 0, _lastAngle);
        // Ten full turns backward ending on the slot; for example index 2 gives -(3600 - 120) =
        // -3480 degrees. FastBeyond360 turns the whole way instead of the shortest way round.
        int rota = -(360* _rotaCount - (_index * 60));
        Context.transform.DORotate(new Vector3(0, 0, rota), 6f, RotateMode.FastBeyond360).SetEase(Curve).OnComplete(() => {
            _lastAngle = _index * 60;
            _banButton = false;
            _getAward();
        });
    }

    private void _getAward()
    {
        GameConst.Instance.sdkManager.reportUserGuide(3007, transform);
        _isGetAward = true;
        DialManager.DialItem dialItem = DialManager.Instance.dialData[_index];
        // The dialog closes before the prize is applied. The switch still runs, because it uses
        // the saved dialItem and the scene controller.
        CloseDialog();
        switch (dialItem.Type)
        {
            case "cion":
                // Coin prizes scale with total earnings; for example, Value 300 with earnings 50
                // gives 15000 gold.
                var addCion = dialItem.Value * EarningsManager.Instance.GetAllEarnings();
                _sceneController.AddGold(addCion);
                _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, addCion);
                GloablCanvasManager.Instance.ShowTips("获得金币：" + EarningsManager.Instance.NumberFormat(addCion));
                AudioManager.Instance.PlayEffect(AudioName.cash);
                break;
            case "diamond":
                _sceneController.AddDiamond(dialItem.Value);
                _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, dialItem.Value);
                GloablCanvasManager.Instance.ShowTips("获得E币：" + dialItem.Value);
                AudioManager.Instance.PlayEffect(AudioName.diamonds);
                break;
            case "gun":
                // The gun level is the player's gunLevel minus Value, floored at 1. For example,
                // gunLevel 5 with Value 2 gives 3, and gunLevel 2 with Value 3 gives 1. Four guns
                // of that level are queued before CreatGun runs.
                var level = PlayerInfoManager.Instance.gunLevel - dialItem.Value;
                if(level <= 0) { level = 1; }
                for (int i = 0; i < 4; i++)
                {
                    DialManager.Instance.dialGunList.Add(level);
                }
                DialManager.Instance.CreatGun(_sceneController);
                GloablCanvasManager.Instance.ShowTips("获得四把枪");
                break;
            case "speed":
                // The speed prize's Value is passed to SetSpeedUp as seconds of speed-up.
                EarningsManager.Instance.SetSpeedUp(dialItem.Value);
                _sceneController.UpdateAllEarnings();
                _sceneController.PlaySpeedUpAni();
                GloablCanvasManager.Instance.ShowTips("获得" + dialItem.Value + "秒加速时间");
                break;
            // Unknown prize types give nothing, though the spin count is already spent and the
            // dialog closed.
            default:
                break;
        }
    }
}
