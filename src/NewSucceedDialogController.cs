/*
 * Runs the win dialog, which the game scene fills through Init. Init counts the daily task,
 * reports the stage end, grants the pass diamonds and any permanent gains bonus for the cleared
 * level, shows the level strip, and then advances gateLevel. The player takes the gold award
 * either plain or multiplied by MuiltGetCtr through a reward video; the video is skipped for the
 * first FirstGetFree takes. Taking the award swaps the collect buttons for back and next-level,
 * redraws the level strip with a fade, and may queue a lucky-gift or extra-reward dialog, which
 * holds _lock until it is created. Back reloads MainScene; next destroys the dialog and restarts
 * play.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NewSucceedDialogController : DialogBase
{

    public CanvasGroup LevelProgressCanvas;
    public GameObject VideoIcon;
    public GameObject Finger;
    public GameObject GoldTips;
    public GameObject UpgradeTips;
    public Text GoldText;
    public Text DiamondText;
    public Text LastLevelText;
    public GameObject LastLevelBossIcon;
    public Text CurrentLevelText;
    public GameObject CurrentLevelBossIcon;
    public Text NextLevelText;
    public GameObject NextLevelBossIcon;
    public Text DiamondAwardText;
    public Text GainsbonusText;
    public Text NextBossLevelText;
    public Text NormalGetBtnText;
    public Text VideoGetBtnText;
    public Text VideoMultipleText;
    public Button VideoButton;
    public Button GetButton;
    public Button BlackButton;
    public Button NextLevelButton;
    public CurrencyFlyEffect flyEffectController;
    public GameObject ExtraRewardPrefab;
    public GameObject LuckyGiftPrefab;

    private GameSceneController _sceneController;
    private GameSceneUIController _sceneUIController;

    /// <summary>
    /// goldAward times MuiltGetCtr, computed once in Init so the video button's label and the
    /// amount paid match.
    /// </summary>
    private double _multipleAwardCount;

    /// <summary>
    /// Set by _getAward. It blocks the collect and video buttons and the delayed collect-button
    /// reveal once a payout has happened.
    /// </summary>
    private bool _isGetAward;

    /// <summary>
    /// True while a follow-up dialog waits out its 0.3 s delay. Back and next-level clicks are
    /// ignored during that time, so the dialog is not left or destroyed before the follow-up
    /// appears.
    /// </summary>
    private bool _lock;
    /// <summary>
    /// Set when the next-boss panel is hidden, and passed to the follow-up dialogs through their
    /// Init.
    /// </summary>
    private bool _hasFeed;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Called by name through Invoke in Init when game_over_show is above 1, so renaming it breaks
    /// the delayed reveal of both collect buttons.
    /// </summary>
    private void delayShow()
    {
        GetButton.gameObject.SetActive(true);
        VideoButton.gameObject.SetActive(true);//视频按钮
        GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", 100, 100, "NewSucceedDialogController", transform);
    }

    public void Init(GameSceneController sceneController, GameSceneUIController sceneUIController)
    {
        TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_invasion.ToString());
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(6, transform);
            Finger.SetActive(true);
        }
        LWSDK.UnityWrapper.reportEndStage(PlayerInfoManager.Instance.gateLevel, 1, 0, 0, 60, (code, msg, data, strData) => { }, (code, msg) => { });
        _sceneController = sceneController;
        _sceneUIController = sceneUIController;
        // The normal collect button appears after NormalGetButtonDelay seconds. The null check
        // covers the dialog being destroyed before then, _isGetAward an award already taken, and
        // the fade uses unscaled time so it still runs while the game is paused.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (GetButton && !_isGetAward)
            {
                if (GameConst.Instance.NormalGetButtonDelay != 0)
                {
                    CanvasGroup canvas = GetButton.GetComponent<CanvasGroup>();
                    canvas.alpha = 0;
                    canvas.DOFade(1, 1f).SetUpdate(true);
                }
                GetButton.gameObject.SetActive(true);
            }
        }, GameConst.Instance.NormalGetButtonDelay);
        AudioManager.Instance.PlayEffect(AudioName.win);
        //显示视频图标
        if (TutorialStepManager.Instance.videoGetTimes < GameConst.Instance.FirstGetFree || !GameConst.Instance.ShowVideoIcon)
        {
            VideoIcon.SetActive(false);
        }
        float gainsbonus = 0;
        // gainsbonusList is indexed by gateLevel - 1, so a level beyond the list's length gets no
        // bonus. The bonus is read before AddGateLevel, so it belongs to the level just cleared.
        if (ConfigManager.Instance.gainsbonusList.Count >= PlayerInfoManager.Instance.gateLevel)
        {
            gainsbonus = ConfigManager.Instance.gainsbonusList[PlayerInfoManager.Instance.gateLevel - 1];
        }
        if (gainsbonus == 0)
        {
            GainsbonusText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // A bonus of 0.5 reads as 50%. It is added to gainsBonus permanently, and earnings are
            // then recomputed.
            GainsbonusText.text = "本次通关永久+" + (gainsbonus * 100) + "%收益加成";
            PrivilegeManager.Instance.gainsBonus += gainsbonus;
            EarningsManager.Instance.UpdateEarn();
        }
        VideoMultipleText.text = "x" + GameConst.Instance.MuiltGetCtr;
        NormalGetBtnText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.goldAward);
        // With goldAward 1200 and MuiltGetCtr 3, the video option pays 3600.
        _multipleAwardCount = PlayerInfoManager.Instance.goldAward * GameConst.Instance.MuiltGetCtr;
        VideoGetBtnText.text = EarningsManager.Instance.NumberFormat(_multipleAwardCount);
        int diamond = GameConst.Instance.GetPassAward;
        // Pass diamonds are credited here in Init, whether or not the player later collects the
        // gold.
        PlayerInfoManager.Instance.diamond += diamond;
        DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);

        GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);

        _updateLevelProgress();

        int nextBossLevel = 0;
        // Picks the first entry in list order that is greater than gateLevel; nextBossLevel stays
        // 0 when no entry qualifies.
        foreach (var value in PlayerInfoManager.Instance.powerLevelList)
        {
            if (value >= PlayerInfoManager.Instance.gateLevel && value != PlayerInfoManager.Instance.gateLevel)
            {
                nextBossLevel = value;
                break;
            }
        }
        NextBossLevelText.text = nextBossLevel.ToString();
        // The next-boss panel hides when there is no later boss or it is more than two levels
        // away. At level 4 a boss at 6 is shown and a boss at 7 is hidden.
        if (nextBossLevel == 0 || nextBossLevel - PlayerInfoManager.Instance.gateLevel > 2)
        {
            NextBossLevelText.transform.parent.parent.gameObject.SetActive(false);
            _hasFeed = true;
        }
        // Runs after the bonus, the strip and the boss lookup have used the cleared level.
        // Everything after this line sees the next level, including the ad cadence check and the
        // post-collect strip redraw.
        PlayerInfoManager.Instance.AddGateLevel();

        VideoButton.onClick.AddListener(_onClickVideoButton);
        // The _isGetAward check also blocks a click made while a reward video for the multiplied
        // award is pending.
        GetButton.onClick.AddListener(() =>
        {
            if (_isGetAward)
                return;
            GameConst.Instance.sdkManager.closeNativeAd();
            _getAward(false);
        });
        BlackButton.onClick.AddListener(() =>
        {
            if (!_lock)
            {
                _closeDialog();
            }
        });
        NextLevelButton.onClick.AddListener(() =>
        {
            if (!_lock)
            {
                _nextLevel();
            }
        });

        // A bottom_ad_show of 1 always shows the stay feed and bypasses the cadence rules below.
        if (GameConst.Instance.bottom_ad_show == 1)
        {
            Debug.Log("结算显示原生1");
            GameConst.Instance.sdkManager.showdrawfeed("infor_flow_stay", 100, 100, "noAdShow", transform);//信息流原生
        }
        else
        {
            int gameover_start_level = GameConst.Instance.gameover_start_level;
            int interval = GameConst.Instance.gameover_interval;
            int current = PlayerInfoManager.Instance.gateLevel;
            // Same cadence rule as the lose dialog, but evaluated on the level after AddGateLevel.
            // With start 3 and interval 2, clearing level 4 makes current 5, which qualifies.
            bool HalfScreenCall = current >= gameover_start_level && ((current - gameover_start_level) % interval) == 0;
            Debug.Log("结算显示原生4 " + GameConst.Instance.game_over_show + " " + HalfScreenCall + " " + current);
            if (GameConst.Instance.game_over_show == 1 && HalfScreenCall && ConfigManager.Instance.AuditStatus == 0)
            {//半屏
                Debug.Log("结算显示原生2");
                GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", 100, 100, "NewSucceedDialogController", transform);
            }
            else if (GameConst.Instance.game_over_show > 1 && HalfScreenCall && ConfigManager.Instance.AuditStatus == 0)
            {//返回、双倍按钮延迟出现
                Debug.Log("结算显示原生3");
                // Both collect buttons are hidden here and shown again by delayShow after
                // button_delayed seconds. The Loom reveal queued above can still show GetButton
                // earlier if NormalGetButtonDelay is shorter.
                GetButton.gameObject.SetActive(false);
                VideoButton.gameObject.SetActive(false);
                Invoke("delayShow", GameConst.Instance.button_delayed);
            }
        }
    }

    private void _onClickVideoButton()
    {
        if (_isGetAward)
            return;
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(7, transform);
        }
        // Until FirstGetFree takes have happened, the multiplied award is paid directly. After
        // that it is paid only when showRewardVideo runs its callback.
        if (TutorialStepManager.Instance.videoGetTimes < GameConst.Instance.FirstGetFree)
        {
            _getAward(true);
            return;
        }
        GameConst.Instance.sdkManager.showRewardVideo("double", () =>
        {
            _getAward(true);
        });
    }

    private void _updateLevelProgress()
    {
        LastLevelBossIcon.SetActive(false);
        CurrentLevelBossIcon.SetActive(false);
        NextLevelBossIcon.SetActive(false);
        if (PlayerInfoManager.Instance.gateLevel == 1)
        {
            LastLevelText.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            LastLevelText.gameObject.transform.parent.gameObject.SetActive(true);
        }
        LastLevelText.text = (PlayerInfoManager.Instance.gateLevel - 1).ToString();
        CurrentLevelText.text = PlayerInfoManager.Instance.gateLevel.ToString();
        NextLevelText.text = (PlayerInfoManager.Instance.gateLevel + 1).ToString();

        foreach (var value in PlayerInfoManager.Instance.powerLevelList)
        {
            if (value == PlayerInfoManager.Instance.gateLevel - 1)
            {
                LastLevelBossIcon.SetActive(true);
            }
            if (value == PlayerInfoManager.Instance.gateLevel)
            {
                CurrentLevelBossIcon.SetActive(true);
            }
            if (value == PlayerInfoManager.Instance.gateLevel + 1)
            {
                NextLevelBossIcon.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns at or below the Limiting level; otherwise the dialog appears with chance
    /// Probability. With Probability 0.3, a roll above 0.3 returns here, about 70% of the time.
    /// </summary>
    private void TryExtraRewardDialog()
    {
        if (PlayerInfoManager.Instance.gateLevel <= ConfigManager.Instance.extraRewardInfomation.Limiting)
            return;
        if (UnityEngine.Random.Range(0.0f, 1.0f) > ConfigManager.Instance.extraRewardInfomation.Probability)
            return;
        _lock = true;
        Loom.QueueOnMainThreadWithDely(() =>
        {
            // this is false once the dialog has been destroyed, so a scene change during the 0.3 s
            // wait creates nothing.
            if (this)
            {
                ExtraRewardDialogController secondPageController = Instantiate(ExtraRewardPrefab, _sceneUIController.transform).GetComponent<ExtraRewardDialogController>();
                secondPageController.Init(_sceneController, _sceneUIController, this, _hasFeed);
                _lock = false;
            }
        }, 0.3f);
    }
    /// <summary>
    /// Counts each non-tutorial collect towards the lucky-gift interval. It returns true when it
    /// queued the gift, so the caller skips the extra-reward roll for that collect. With Interval
    /// 3, the third collect since the last gift qualifies, provided gateLevel has reached Limiting
    /// and mislead_box_show is 1.
    /// </summary>
    private bool TryLuckyGiftDialog()
    {
        PlayerInfoManager.Instance.luckyGiftLevels++;
        if (PlayerInfoManager.Instance.gateLevel >= ConfigManager.Instance.luckyGiftInfomation.Limiting && PlayerInfoManager.Instance.luckyGiftLevels >= ConfigManager.Instance.luckyGiftInfomation.Interval && GameConst.Instance.mislead_box_show == 1)
        {
            _lock = true;
            PlayerInfoManager.Instance.luckyGiftLevels = 0;
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (this)
                {
                    LuckyGiftDialogController luckyGiftDialogController = Instantiate(LuckyGiftPrefab, _sceneUIController.transform).GetComponent<LuckyGiftDialogController>();
                    luckyGiftDialogController.Init(0, "lucky_gift", null, _sceneUIController, this, _hasFeed);
                    _lock = false;
                }
            }, 0.3f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fades the strip out over 0.5 s and redraws it for the advanced level when the fade
    /// completes. It fades back in at 0.6 s; the null check covers a dialog that is gone before
    /// then.
    /// </summary>
    private void _playLevelProgressAni()
    {
        LevelProgressCanvas.DOFade(0, 0.5f).OnComplete(() =>
        {
            _updateLevelProgress();
        });
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (LevelProgressCanvas) LevelProgressCanvas.DOFade(1, 0.5f);
        }, 0.6f);
    }

    private void _getAward(bool multiple)
    {
        // fullScreenInterval rises on each collect. It resets to 0 on a plain collect only when
        // gateLevel exceeds premise and the counter exceeds interval: with premise 5 and interval
        // 3 at level 6, the fourth collect resets it. FullScreenParam must hold int-castable
        // premise and interval entries.
        StorageManager.Instance.storage.fullScreenInterval++;
        if (!multiple && PlayerInfoManager.Instance.gateLevel > (int)GameConst.Instance.FullScreenParam["premise"] && StorageManager.Instance.storage.fullScreenInterval > (int)GameConst.Instance.FullScreenParam["interval"])
        {
            StorageManager.Instance.storage.fullScreenInterval = 0;
        }
        // Plain collects also raise videoGetTimes, so any collect uses up one of the free video
        // takes.
        TutorialStepManager.Instance.videoGetTimes++;
        _isGetAward = true;
        double awardCount = PlayerInfoManager.Instance.goldAward;
        if (multiple)
        {
            awardCount = _multipleAwardCount;
        }
        PlayerInfoManager.Instance.gold += awardCount;
        // In the first-game tutorial the gold is kept, but the dialog leaves for MainScene at
        // once, with no fly effect and no follow-up dialog.
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            _closeDialog();
            return;
        }
        VideoButton.gameObject.SetActive(false);
        GetButton.gameObject.SetActive(false);
        BlackButton.gameObject.SetActive(true);
        NextLevelButton.gameObject.SetActive(true);
        GoldTips.gameObject.SetActive(false);
        LevelConfig levelConfig = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        if (PlayerInfoManager.Instance.currentSelectGunLevel < levelConfig.RecommendedLevel)
        {
            UpgradeTips.SetActive(true);
        }

        flyEffectController.StartFly(CurrencyFlyEffect.FlyType.Gold, awardCount, () =>
        {
            GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
        });

        _playLevelProgressAni();
        if (!TryLuckyGiftDialog())
        {
            TryExtraRewardDialog();
        }
    }

    /// <summary>
    /// The tutorial advance happens only on this exit, so leaving through next-level keeps the
    /// current tutorial step.
    /// </summary>
    private void _closeDialog()
    {
        GameConst.Instance.sdkManager.closeNativeAd();
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(9, transform);
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
        }
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Destroy waits for the end of the frame, so RestartLevel runs while this object still exists.
    /// </summary>
    private void _nextLevel()
    {
        GameConst.Instance.sdkManager.closeNativeAd();
        Destroy(gameObject);
        _sceneController.RestartLevel();
    }

    /// <summary>
    /// Public so the follow-up dialogs, which receive this dialog through Init, can animate gold
    /// they granted. It only refreshes the label from the stored total, so that total must already
    /// include the amount.
    /// </summary>
    public void ExtraRewardGold(double gold)
    {
        flyEffectController.StartFly(CurrencyFlyEffect.FlyType.Gold, gold, () =>
        {
            GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
        });
    }

    /// <summary>
    /// Same as ExtraRewardGold for diamonds: the label shows the stored diamond total once the fly
    /// effect finishes.
    /// </summary>
    public void ExtraRewardDiamond(int diamond)
    {
        flyEffectController.StartFly(CurrencyFlyEffect.FlyType.Diamond, diamond, () =>
        {
            DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);
        });
    }
}
