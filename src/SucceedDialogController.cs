/*
 * The level-cleared dialog. Start records the win, computes the diamond and gold rewards, shows
 * the normal claim button after a configured delay and wires both claim buttons. Claiming adds the
 * rewards, multiplied on the video path, and plays a diamond fly effect whose completion returns
 * to MainScene after half a second. The gate level is advanced at the end of Start, after the
 * rewards and level text were taken from the cleared level.
 */
using DG.Tweening;
using LWSDK;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SucceedDialogController : DialogBase
{
	public Text GoldText;
	public Text GoldAwardText;
	public Text DiamondText;
	public Text AwardText;
	public Text LevelText;
	public Button GetButton;
	public Button VideoGetButton;
	public GameObject VideoIcon;
	public Text VideoGetText;
	public GameObject Finger;
	public CurrencyFlyEffect currencyFlyEffect;
	public GameObject ExtraRewardPrefab;

	private int _awardCount;
	private double _goldAwardCount;
	private bool _isGetAward;

	protected override void Start()
	{
		base.Start();

		TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_invasion.ToString());

		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
		{
			GameConst.Instance.sdkManager.reportUserGuide(6, transform);
		}

		UnityWrapper.reportEndStage(PlayerInfoManager.Instance.gateLevel, 1, 0, 0, 60, (int code, string msg, JObject data, string strData) => { }, (int code, string msg) => { });

		Loom.QueueOnMainThreadWithDely(() =>
		{
			if (GetButton)
			{
				if (GameConst.Instance.NormalGetButtonDelay != 0)
				{
					CanvasGroup canvasGroup = GetButton.GetComponent<CanvasGroup>();
					canvasGroup.alpha = 0;
					// SetUpdate(true) makes the fade run on unscaled time, so it still plays when
					// the game's time scale is zero.
					canvasGroup.DOFade(1, 1).SetUpdate(true);
				}

				GetButton.gameObject.SetActive(true);
			}
		}, GameConst.Instance.NormalGetButtonDelay);

		AudioManager.Instance.PlayEffect(AudioName.win, 1);
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
		{
			Finger.SetActive(true);
		}

		_awardCount = GameConst.Instance.GetPassAward;
		int level = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel).RecommendedLevel;
		// RecommendedLevel is clamped to the reward list, e.g. level 12 with 10 entries reads the
		// last entry, at index 9.
		if (level > ConfigManager.Instance.cashRewardList.Count)
		{
			level = ConfigManager.Instance.cashRewardList.Count;
		}
		_goldAwardCount = ConfigManager.Instance.cashRewardList[level - 1];

		GoldAwardText.text = "X" + EarningsManager.Instance.NumberFormat(_goldAwardCount);

		DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);
		GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
		VideoGetText.text = GameConst.Instance.MuiltGetCtr + "倍领取";

		AwardText.text = "X" + _awardCount;
		LevelText.text = "第<color=#FCE31E>" + PlayerInfoManager.Instance.gateLevel + "</color>关";

		// Under this condition the multiplied reward is granted without a video, so the video icon
		// is hidden.
		if (!TutorialStepManager.Instance.isFirstGetDiamond && GameConst.Instance.FirstGetFree == 0)
		{
			VideoIcon.SetActive(false);
		}

		GetButton.onClick.AddListener(() =>
		{
			// _isGetAward blocks a second claim once either reward has been taken.
			if (_isGetAward)
			{
				return;
			}

			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(8, transform);
			}

			_getAward(false);
		});

		VideoGetButton.onClick.AddListener(() =>
		{
			if (_isGetAward)
			{
				return;
			}

			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(7, transform);
			}

			if (!TutorialStepManager.Instance.isFirstGetDiamond && GameConst.Instance.FirstGetFree == 0)
			{
				_getAward(true);
			}
			else
			{
				// Otherwise the multiplied reward is granted only from the rewarded video's
				// callback.
				GameConst.Instance.sdkManager.showRewardVideo("double", () =>
				{
					_getAward(true);
				});
			}
		});

		// This must stay after the reads of gateLevel above, which need the level just cleared.
		PlayerInfoManager.Instance.AddGateLevel();
	}

	private void _getAward(bool isMuilt)
	{
		_isGetAward = true;
		int count = _awardCount;
		double goldAwardCount = _goldAwardCount;

		AudioManager.Instance.PlayEffect(AudioName.diamonds, 1);

		if (isMuilt)
		{
			// Both rewards scale by the same factor, e.g. 50 diamonds with a factor of 3 become
			// 150.
			count = count * GameConst.Instance.MuiltGetCtr;
			goldAwardCount = goldAwardCount * GameConst.Instance.MuiltGetCtr;
		}
		PlayerInfoManager.Instance.diamond += count;
		PlayerInfoManager.Instance.gold += goldAwardCount;

		DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);
		GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);

		// The dialog closes only from the fly effect's completion callback.
		currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, count, _closeDialongDely);

		if (!TutorialStepManager.Instance.isFirstGetDiamond)
		{
			TutorialStepManager.Instance.isFirstGetDiamond = true;
		}
	}

	private void _closeDialongDely()
	{
		TutorialStepManager.Instance.showTips = true;
		Loom.QueueOnMainThreadWithDely(() =>
		{
			_closeDialog();
		}, 0.5f);
	}

	private void _closeDialog()
	{
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
		{
			GameConst.Instance.sdkManager.reportUserGuide(9, transform);
			// The first-game tutorial step moves on to buying a gun before the main scene loads.
			TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
		}

		SceneManager.LoadScene("MainScene");
	}
}
