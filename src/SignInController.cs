/*
 * Runs the daily sign-in dialog that awards diamonds. init must be called with the scene
 * controller; it refreshes the award time, wires the buttons, marks each day slot, and shows the
 * claim buttons only while SignInManager.cantSignIn is false. The normal claim pays the day's
 * award, and the video claim pays three times that after a reward video. _isGetAward stops a
 * second claim while this dialog is open, and cantSignIn keeps the day claimed after it closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// 签到界面控制脚本
/// </summary>
public class SignInController : DialogBase
{
    public SignInItemCotroller[] item;
    public Button GetButton;
    public Button DoubleGetButton;
    public Button CloseButton;

    public GameObject TipsText;

    public Text LastDayText;
    
    public GameObject VideoIcon;

    //当前获取的领取数量
    private int _awardCount;

    private bool _isGetAward = false;

    private MainSceneController _sceneController;

    protected override void Start()
    {
        base.Start();
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
        GameConst.Instance.sdkManager.reportUserGuide(2008, transform);
    }

    /// <summary>
    /// 初始化签到界面
    /// </summary>
    public void init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        UpdateAwardManager.Instance.UpdateAwardTime();
        _initButton();
        _initItem();
        SetGetStatus();
        // With a nonzero NormalGetButtonDelay the normal button starts hidden and reappears after
        // the delay, faded in through a CanvasGroup the button must carry.
        if(GameConst.Instance.NormalGetButtonDelay!=0)
            GetButton.gameObject.SetActive(false);
        
        //启动延时按钮展示逻辑
        Loom.QueueOnMainThreadWithDely(() =>
        {
            // The Unity null check skips the work if the dialog was destroyed during the delay.
            // Reading cantSignIn at that moment keeps the button hidden if the day was claimed
            // meanwhile.
            if (GetButton)
            {
                GetButton.gameObject.SetActive(!SignInManager.Instance.cantSignIn);
                if(GameConst.Instance.NormalGetButtonDelay!=0)
                {
                    var con = GetButton.GetComponent<CanvasGroup>();
                    con.alpha = 0;
                    con.DOFade(1, 1f);
                }
            }
        }, GameConst.Instance.NormalGetButtonDelay);
        
        
      
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void _initButton()
    {
        GetButton.onClick.AddListener(_clickGetButton);
        DoubleGetButton.onClick.AddListener(_clickDoubleGetButton);
        CloseButton.onClick.AddListener(() =>
        {
            CloseDialog();
        });
    }

    /// <summary>
    /// 点击获取奖励
    /// </summary>
    private void _clickGetButton()
    {
        if (_isGetAward)
            return;
        _getAward(false);
    }

    private void _clickDoubleGetButton()
    {
        if (_isGetAward)
            return;
        // _isGetAward is checked again in the callback because a claim may have happened while the
        // video was showing.
        GameConst.Instance.sdkManager.showRewardVideo("sign", () => { if (!_isGetAward) _getAward(true); });
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <param name="isDoule">是否双倍领取</param>
    private void _getAward(bool isDoule)
    {
        GameConst.Instance.sdkManager.reportUserGuide(3001, transform);
        AudioManager.Instance.PlayEffect(AudioName.diamonds);
        _isGetAward = true;
        // Days past the seventh reuse slot 6: a signInDayCount of 9 pays awardArray[6].
        var awardDay = SignInManager.Instance.signInDayCount > 6 ? 6 : SignInManager.Instance.signInDayCount;
        _awardCount = SignInManager.Instance.awardArray[awardDay];
        // Example: an award of 20 becomes 60 on the video claim.
        _awardCount = isDoule ? _awardCount * 3 : _awardCount;
        _sceneController.AddDiamond(_awardCount);
        item[awardDay].SetGetStatus(true);
        SignInManager.Instance.cantSignIn = true;
        RedPointManager.Instance.signRedPoint = false;
        _sceneController.UpdateRedPoint();
        _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, _awardCount);
        
        SetGetStatus();
    }

    /// <summary>
    /// 初始化签到状态
    /// </summary>
    private void _initItem()
    {
        // Slots before today are grayed; today's slot is highlighted if unclaimed, otherwise
        // grayed. Past day 7 the last slot's label shows the real day, so a signInDayCount of 9
        // shows day 10.
        var awardDay = SignInManager.Instance.signInDayCount > 6 ? 6 : SignInManager.Instance.signInDayCount;
        for (int i = 0; i < item.Length; i++)
        {
            if (i < awardDay)
            {
                item[i].SetGetStatus(true);
            }
            else
            {
                item[i].SetGetStatus(false);
            }

            item[i].CountText.text = "+" + SignInManager.Instance.awardArray[i];
            item[i].DayText.text = "第" + (i + 1) + "天";
        }

        if (!SignInManager.Instance.cantSignIn)
        {
            item[awardDay].SetHight();
        }
        else
        {
            item[awardDay].SetGetStatus(true);
        }

        if (SignInManager.Instance.signInDayCount > 6)
        {
            LastDayText.text = "第" + (SignInManager.Instance.signInDayCount+1) + "天";
        }
    }


    public void SetGetStatus()
    {
        GetButton.gameObject.SetActive(!SignInManager.Instance.cantSignIn);
        DoubleGetButton.gameObject.SetActive(!SignInManager.Instance.cantSignIn);
        TipsText.SetActive(SignInManager.Instance.cantSignIn);
    }

    void OnDestroy()
    {
    }
}
