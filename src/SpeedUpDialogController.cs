/*
 * Offers speed-up time for diamonds or for a reward video. While enabled it listens to
 * EarningsManager.SpeedUp and sets the slider to speedUpTime / GetSpeedMaxTime, so 300 of 1200
 * shows 0.25. Init must supply the scene controller before either purchase path runs, since
 * _speedUp calls it.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 领取加速
/// </summary>
public class SpeedUpDialogController : DialogBase
{
    public Text DiamondText;
    
    public Text TimeTipsText;

    public Button CloseButton;

    public Button GetDiamondButton;

    public Button FreeGetButton;

    public Slider TimeSlider;

    public Text TimeText;

    public GameObject SpeedAni;
    


    private MainSceneController _sceneController;
    void OnEnable()
    {
        EarningsManager.Instance.SpeedUp += _updateSpeedTimeText;
    }

    void OnDisable()
    {
        EarningsManager.Instance.SpeedUp -= _updateSpeedTimeText;

    }


    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2006, transform);
        _updateSpeedTimeText("");
        DiamondText.text = "-" + GameConst.Instance.GetSpeedCost;
        CloseButton.onClick.AddListener(() => { _closeDialog(); });
        GetDiamondButton.onClick.AddListener(_diamondGet);
        FreeGetButton.onClick.AddListener(_getFreeClick);
        TimeTipsText.text = "获得<color=#FF0060>" + GameConst.Instance.GetSpeedNTime + "</color>秒加速时间";
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
    }
    /// <summary>
    /// 刷新加速计时
    /// </summary>
    /// <param name="time"></param>
    private void _updateSpeedTimeText(string time)
    {
        // The cast makes the division fractional; the time argument is not used.
        TimeSlider.value = (float)EarningsManager.Instance.speedUpTime / GameConst.Instance.GetSpeedMaxTime;
    }
    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _getFreeClick()
    {
        // The dialog closes only inside the video callback, so it stays open if the callback never
        // comes.
        GameConst.Instance.sdkManager.showRewardVideo("speed",()=>
        {
            _speedUp();
            _closeDialog();
        });
    }

    private void _speedUp(int time=0)
    {
        GameConst.Instance.sdkManager.reportUserGuide(3002, transform);
        EarningsManager.Instance.SetSpeedUp(time);
        _sceneController.UpdateAllEarnings();
        _sceneController.PlaySpeedUpAni();
    }

    private void _diamondGet()
    {
        // The balance is checked before diamonds are taken through AddDiamond with a negative
        // amount.
        if (PlayerInfoManager.Instance.diamond - GameConst.Instance.GetSpeedCost < 0)
        {
            GloablCanvasManager.Instance.ShowTips("E币不足！！");
        }
        else
        {
            _sceneController.AddDiamond(-GameConst.Instance.GetSpeedCost);
            _speedUp();
        }

        // The dialog closes whether or not the purchase went through.
        _closeDialog();
    }

}
