/*
 * Drives the lose dialog, which the game scene fills through Init rather than Start. Init reports
 * the stage end and failure counts, and copies the boss progress text and HP fill from the scene's
 * UI. It also shows gold, diamonds, a three-level strip with boss markers and the recommended gun
 * model. Collecting the gold award hides the collect button and reveals the back button in one of
 * three ways: at once, together with a feed ad, or after a delay. A zero award skips straight to
 * that state. Back reloads MainScene and replay destroys the dialog and restarts the level;
 * OnDestroy applies the tutorial and buyTips changes on both exits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NewFailDialogController : DialogBase
{
    public GameObject Finger;
    public GameObject GoldTips;
    public Text GunLevelText;
    public Text GunNameText;
    public Transform GunPoint;
    public Text ProgressGoldText;
    public Text ProgressText;
    public Slider slider;
    public GameObject UpgradeTips;
    public Text GoldText;
    public Text DiamondText;
    public Text LastLevelText;
    public GameObject LastLevelBossIcon;
    public Text CurrentLevelText;
    public GameObject CurrentLevelBossIcon;
    public Text NextLevelText;
    public GameObject NextLevelBossIcon;
    public Text NormalGetBtnText;
    public Button GetButton;
    public Button BlackButton;
    public Button ReplayButton;
    public CurrencyFlyEffect flyEffectController;

    /// <summary>
    /// Set in Init and used by _nextLevel to restart the level after this dialog is destroyed.
    /// </summary>
    private GameSceneController _sceneController;

    /// <summary>
    /// Stops repeated collect clicks from adding goldAward to gold more than once.
    /// </summary>
    private bool _isGetAward;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Must be called by the scene after instantiation. It fills the view and also wires all three
    /// buttons, so without it the dialog shows prefab defaults and ignores clicks.
    /// </summary>
    public void Init(GameSceneController sceneController)
    {
        AudioManager.Instance.PlayEffect(AudioName.lose);
        LWSDK.UnityWrapper.reportEndStage(PlayerInfoManager.Instance.gateLevel, 0, 0, 0, 60, (code, msg, data, strData) => { }, (code, msg) => { });
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            Finger.SetActive(true);
            GameConst.Instance.sdkManager.reportUserGuide(1004, transform);
        }
        if (PlayerInfoManager.Instance.gateLevel <= 5)
        {
            // Same per-level failure tally as the older dialog. Level 2's first failure reports
            // 500 + 20 + 1 = 521; from the sixth failure on, only the tally grows.
            TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1]++;
            if (TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1] <= 5)
            {
                GameConst.Instance.sdkManager.reportUserGuide(500 + PlayerInfoManager.Instance.gateLevel * 10 + TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1], transform);
            }
        }
        _sceneController = sceneController;
        NormalGetBtnText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.goldAward);

        ProgressGoldText.text = NormalGetBtnText.text;
        // The scene's UIController must be a GameSceneUIController. The dialog mirrors the
        // progress text and HP fill the game screen showed when the player lost.
        ProgressText.text = (sceneController.UIController as GameSceneUIController).MasterProgressText.text;
        slider.value = (sceneController.UIController as GameSceneUIController).MasterHpProgressFill.fillAmount;

        DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);

        GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
        // On level 1 the whole previous-level cell is hidden, although its text is still set to 0
        // below.
        if (PlayerInfoManager.Instance.gateLevel == 1)
        {
            LastLevelText.gameObject.transform.parent.gameObject.SetActive(false);
        }
        LastLevelText.text = (PlayerInfoManager.Instance.gateLevel - 1).ToString();
        CurrentLevelText.text = PlayerInfoManager.Instance.gateLevel.ToString();
        NextLevelText.text = (PlayerInfoManager.Instance.gateLevel + 1).ToString();

        // Each powerLevelList entry that equals one of the three shown levels lights that cell's
        // boss icon. For gateLevel 5 and a list of {4, 10}, only the previous-level icon turns on.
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
        LevelConfig levelConfig = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        GunLevelText.text = "Lv." + levelConfig.RecommendedLevel;
        GunInfomation config = ConfigManager.Instance.GetGunInfomationConfig(levelConfig.RecommendedLevel);
        GunNameText.text = config.Desc;
        GameObject GunPrefab = ResourceManager.Instance.LoadResource("MainGunItem/" + config.PrefabeName);
        // A missing MainGunItem prefab falls back to the AK47 item, so GunPoint still gets a
        // model.
        GunPrefab = GunPrefab ? GunPrefab : ResourceManager.Instance.LoadResource("MainGunItem/AK47");
        Instantiate(GunPrefab, GunPoint);

        GetButton.onClick.AddListener(_getAward);
        BlackButton.onClick.AddListener(_closeDialog);
        ReplayButton.onClick.AddListener(_nextLevel);

        // With a zero award there is nothing to collect, so the dialog goes directly to the
        // post-collect state.
        if (PlayerInfoManager.Instance.goldAward == 0)
        {
            _showBlackView();
        }
    }

    private void _getAward()
    {
        if (_isGetAward)
            return;
        // The flag is set before the fly effect starts, so clicks during the animation cannot pay
        // out again.
        _isGetAward = true;
        PlayerInfoManager.Instance.gold += PlayerInfoManager.Instance.goldAward;
        flyEffectController.StartFly(CurrencyFlyEffect.FlyType.Gold, PlayerInfoManager.Instance.goldAward, () =>
        {
            // In the first-game tutorial the dialog leaves for MainScene once the coins have
            // landed. The gold text update after this still runs, because the scene swap waits for
            // the end of the frame.
            if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
            {
                _closeDialog();
            }
            GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
        });
        _showBlackView();
    }

    private void _showBlackView()
    {
        GetButton.gameObject.SetActive(false);

        int gameover_start_level = GameConst.Instance.gameover_start_level;
        int interval = GameConst.Instance.gameover_interval;
        int current = PlayerInfoManager.Instance.gateLevel;
        // True on gateLevel gameover_start_level and on every interval-th level after it. With
        // start 3 and interval 2, levels 3, 5 and 7 qualify and level 4 does not.
        bool HalfScreenCall = current >= gameover_start_level && ((current - gameover_start_level) % interval) == 0;
        // game_over_show picks the mode. A value of 1 shows the back button at once together with
        // the feed; a value above 1 delays both by button_delayed seconds. Any other value, a
        // level off the cadence, or a nonzero AuditStatus shows the back button with no feed.
        if (GameConst.Instance.game_over_show == 1 && HalfScreenCall && ConfigManager.Instance.AuditStatus == 0)
        {
            BlackButton.gameObject.SetActive(true);//半屏
            GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", 100, 100, "NewFailDialogController", transform);
        }
        else if (GameConst.Instance.game_over_show > 1 && HalfScreenCall && ConfigManager.Instance.AuditStatus == 0)
        {
            Debug.Log("结算显示原生5 " + GameConst.Instance.game_over_show + " " + HalfScreenCall);
            // Invoke finds delayShow by its name string, so renaming that method would silently
            // stop the back button from appearing in this mode.
            Invoke("delayShow", GameConst.Instance.button_delayed);//返回按钮
        }
        else
        {
            BlackButton.gameObject.SetActive(true);//返回按钮
        }
        GoldTips.SetActive(false);
        LevelConfig levelConfig = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        // The upgrade tip appears when the selected gun is below the level's recommended gun
        // level.
        if (PlayerInfoManager.Instance.currentSelectGunLevel < levelConfig.RecommendedLevel)
        {
            UpgradeTips.SetActive(true);
        }
    }
    
    private void delayShow()
    {
        BlackButton.gameObject.SetActive(true);//返回按钮
        GameConst.Instance.sdkManager.showdrawfeed("endup_show_ad", 100, 100, "NewFailDialogController", transform);
    }

    private void _closeDialog()
    {
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Runs both when LoadScene unloads the dialog and when replay destroys it. The tutorial
    /// advance and buyTips therefore apply on either exit.
    /// </summary>
    private void OnDestroy()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1005, transform);
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
        }
        TutorialStepManager.Instance.buyTips = true;
    }

    private void _nextLevel()
    {
        // Destroy only takes effect at the end of the frame, so RestartLevel still runs while this
        // component exists; OnDestroy follows afterwards.
        Destroy(gameObject);
        _sceneController.RestartLevel();
    }
}
