/*
 * Shows the older lose dialog. When the component starts, it plays the lose sound, reports the
 * stage end and counts the failure. It then fills in the diamond total, the recommended gun level
 * and a model of that gun. Its one button loads MainScene, moves a first-game tutorial on to the
 * buy-gun step, and sets buyTips on the way out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FailDialogController : DialogBase
{
    public Text DiamondText;
    public Text LevelText;
    public Transform GunPoint;
    public Button BlackButton;
    public GameObject Finger;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        AudioManager.Instance.PlayEffect(AudioName.lose);
        LWSDK.UnityWrapper.reportEndStage(PlayerInfoManager.Instance.gateLevel, 0, 0, 0, 60, (code, msg, data, strData) => { }, (code, msg) => { });
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1004, transform);
            Finger.SetActive(true);
        }
        //统计失败次数关卡的失败显示
        if (PlayerInfoManager.Instance.gateLevel <= 5)
        {
            // failCount is indexed by gateLevel - 1, so only levels 1 to 5 are tallied. The tally
            // keeps rising after five failures, but only the first five are reported below.
            TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1]++;
            if (TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1] <= 5)
            {
                // The reported code combines the level and the attempt: level 3 on its third
                // failure gives 500 + 30 + 3 = 533.
                GameConst.Instance.sdkManager.reportUserGuide(500 + PlayerInfoManager.Instance.gateLevel * 10 + TutorialStepManager.Instance.failCount[PlayerInfoManager.Instance.gateLevel - 1], transform);
            }
        }
        DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);
        LevelConfig levelConfig = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        GunInfomation config = ConfigManager.Instance.GetGunInfomationConfig(levelConfig.RecommendedLevel);
        LevelText.text = "LV." + levelConfig.RecommendedLevel;
        GameObject GunPrefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + config.PrefabeName);
        // If the recommended gun has no prefab, the AK47 item is used instead, so GunPoint still
        // gets a model.
        GunPrefab = GunPrefab ? GunPrefab : ResourceManager.Instance.LoadResource("ShopGunItem/AK47");
        Instantiate(GunPrefab, GunPoint);

        BlackButton.onClick.AddListener(_closeDialog);
    }

    private void _closeDialog()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1005, transform);
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
        }
        // LoadScene only swaps scenes at the end of the frame, so the buyTips write after it still
        // runs on this object.
        SceneManager.LoadScene("MainScene");
        TutorialStepManager.Instance.buyTips = true;
    }
}
