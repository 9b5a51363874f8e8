/*
 * Drives the endless-mode HUD for EndlessSceneController. The box and money counters pulse their
 * icon and then show the new value, and the progress text shows the wave number. A death opens
 * either a revive dialog or a settlement dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndlessSceneUIController : BaseGameUIController
{
	public GameObject MoneyIcon;
	public GameObject BoxIcon;
	public Text MoneyText;
	public Text BoxText;
	public GameObject SettlementDialog;
	public GameObject RebornDialog;
	public Image RebornSucceedImage;

	protected override void Start()
	{
		base.Start();

		BoxText.text = "<color=#FFE613>" + ((EndlessSceneController)SceneController).endlessBoxCount.ToString() + "</color>个";
		MoneyText.text = EarningsManager.Instance.NumberFormat(((EndlessSceneController)SceneController).endlessMoney);
	}

	public override void UpdateBox()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(BoxIcon.transform.DOScale(1.4f, 0.5f));
		sequence.Append(BoxIcon.transform.DOScale(1f, 0.5f));
		// The count text changes only when the one-second pulse ends.
		sequence.OnComplete(() =>
		{
			BoxText.text = "<color=#FFE613>" + ((EndlessSceneController)SceneController).endlessBoxCount.ToString() + "</color>个";
		});
	}

	public override void UpdateProgressText()
	{
		int wave = SceneController.currentWave;
		ProgressText.text = "<color=#FF3737>" + wave + "</color> 波";
	}

	public override void UpdateMoney()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(MoneyIcon.transform.DOScale(1.4f, 0.5f));
		sequence.Append(MoneyIcon.transform.DOScale(1f, 0.5f));
		sequence.OnComplete(() =>
		{
			MoneyText.text = EarningsManager.Instance.NumberFormat(((EndlessSceneController)SceneController).endlessMoney);
		});
	}

	public override void OpenFailDialog()
	{
		SceneController.gamePause = true;

		// A revive is used up when its dialog opens. With one revive, the first death offers a
		// revive and the second goes to settlement.
		if(((EndlessSceneController)SceneController).rebornCount > 0)
		{
			((EndlessSceneController)SceneController).rebornCount--;
			Instantiate(RebornDialog, transform).GetComponent<RebornDialogController>().Init(((EndlessSceneController)SceneController));
		}
		else
		{
			Instantiate(SettlementDialog, transform).GetComponent<EndlesFailController>().Init(((EndlessSceneController)SceneController));
		}
	}

	public void ShowRebronImage()
	{
		// Alpha is reset to full first, so each revive restarts the two-second fade from fully
		// visible.
		RebornSucceedImage.color = new Color(1, 1, 1, 1);
		RebornSucceedImage.gameObject.SetActive(true);
		RebornSucceedImage.DOFade(0, 2).OnComplete(() =>
		{
			RebornSucceedImage.gameObject.SetActive(false);
		});
	}
}
