/*
 * Implements a quick-buy button that sells a gun at the level given to Init, priced by
 * FastBuyManager from that level and the player's per-level purchase counts. Init can run again
 * later and rebuilds the level text, price and icon each time. A click checks gold, then free
 * slots, then whether the refresh counter has filled; if so, it may open an UpdateGunDialog
 * instead of buying. FastBuyGun creates the item, charges the price, bumps the purchase count and
 * asks the scene to refresh the buttons. FastBuyManager.Instance.count is shared with
 * UpdateGunDialogController: it is set to -1 while that dialog is open and reset to 0 after it is
 * destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 快捷购买按钮
/// </summary>
public class FastBuyButtonController : MonoBehaviour
{
	public GameObject Tips;
	public GameObject UpdateGunDialog;
	public Text LevelText;
	public Text PriceText;
	private GameObject _iconImage;
	public GameObject IconPoint;
	private int _level;
	private double _price;
	private MainSceneController _sceneController;

	public int Level { get { return _level; } }

	public double Price { get { return _price; } }

	void Start()
	{
		// The click listener is added once here rather than in Init, so repeated Init calls do not
		// stack handlers.
		transform.gameObject.GetComponent<Button>().onClick.AddListener(_fastBuy);
		// buyTips is a one-shot flag, so the tips show on the first button that starts while it is
		// set and are then cleared.
		if (TutorialStepManager.Instance.buyTips)
		{
			Tips.SetActive(true);
			TutorialStepManager.Instance.buyTips = false;
		}
	}

	public void Init(int level, MainSceneController mainSceneController)
	{
		_sceneController = mainSceneController;
		_level = level;
		LevelText.text = level.ToString();
		// The price is recomputed on every Init because goldBuyCount changes after each purchase,
		// which can change the next price.
		_price = FastBuyManager.Instance.CalculateMoney(level, PlayerInfoManager.Instance.goldBuyCount);
		PriceText.text = EarningsManager.Instance.NumberFormat(_price);
        // The previous icon is destroyed so that re-initialising does not leave several icons
        // under IconPoint.
        if(_iconImage){
            Destroy(_iconImage);
           }
		string prefabeName = ConfigManager.Instance.GetGunInfomationConfig(level).PrefabeName;
		var asset = ResourceManager.Instance.LoadResource("FastBuyButtonItem/" + prefabeName);
		// A Unity object tests false when the load returns nothing, so an unknown prefab name
		// falls back to the AK47 icon.
		asset = asset ? asset : ResourceManager.Instance.LoadResource("FastBuyButtonItem/AK47");
		_iconImage = Instantiate(asset, IconPoint.transform);
	}

	private void _fastBuy()
	{
		Tips.SetActive(false);
		// For example, with 90 gold and a price of 100 the result is -10, so the tip shows and,
		// instead of buying, the air-drop panel opens if boxes remain, or else the gold props
		// panel.
		if (PlayerInfoManager.Instance.gold - _price < 0)
		{
			GloablCanvasManager.Instance.ShowTips("现金不足！");
			if (AirDropManager.Instance.boxCount > 0)
			{
				_sceneController.airDropController.ClickAirDropButton(true);
			}
			else
			{
				_sceneController.OnClickGoldPropsButton(true);
			}
			return;
		}

        // When GetUnActiveItem returns zero or less, the buy is refused.
        if (_sceneController.GetUnActiveItem() <= 0)
        {
            GloablCanvasManager.Instance.ShowTips("空位已满，请先合成或回收枪械");
            // The auto-compound dialog is offered at most once, through the tutorial flag, and
            // only while autoCompoundTime has run out.
            if (TutorialStepManager.Instance.showAutoCompoundDialog && EarningsManager.Instance.autoCompoundTime <= 0)
            {
                _sceneController.OnClickAutoCompoundButton(true);
                TutorialStepManager.Instance.showAutoCompoundDialog = false;
            }
            return;
        }
		//刷新次数达到上限
		if (PlayerInfoManager.Instance.gunLevel >= GameConst.Instance.FastBuyUpdateOpenLevel &&
		FastBuyManager.Instance.count >= GameConst.Instance.FastBuyUpdateCoutCtr)
		{
			// Zero means no refresh rule matched this button's level.
			var targetLevel = 0;
			//获取刷新规则
			foreach (var key in FastBuyManager.Instance.updateConfig.Keys)
			{
				// Each key is an offset below the player's gunLevel, and its value caps the jump.
				// For example, with gunLevel 10, key 2, button level 8 and value 3, random.Next(1,
				// 4) yields 1 to 3, so the target is 9 to 11. Keys are distinct, so at most one
				// matches.
				if (PlayerInfoManager.Instance.gunLevel - key == _level)
				{
					System.Random random = new System.Random();
					targetLevel = _level + random.Next(1, FastBuyManager.Instance.updateConfig[key] + 1);
				}
			}
            // With no matching rule, the purchase goes ahead normally.
            if(targetLevel == 0){
                FastBuyGun();
                return;
            }
			
			// Setting -1 pauses the counter while the dialog is open; UpdateGunDialogController
			// sets it back to 0 after it is destroyed.
			FastBuyManager.Instance.count = -1;
			var updateGunDialog = Instantiate(UpdateGunDialog, _sceneController.transform);
			// The dialog calls back into FastBuyGun, with 0 to buy at this level or with the
			// target level.
			updateGunDialog.GetComponent<UpdateGunDialogController>().Init(_level, targetLevel, _sceneController);
		}else{
            FastBuyGun();
        }
	}

	// 购买枪械
	public void FastBuyGun(int level = 0)
	{
		// With level 0 this button's level is bought; otherwise the given level is created. Either
		// way the price and purchase count use this button's _price and _level.
		AudioManager.Instance.PlayEffect(AudioName.buygun);
		TutorialStepManager.Instance.tutorialBuyCount++;
		// During the buyGun tutorial step, the third purchase moves the tutorial on to
		// compoundGun.
		if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.buyGun)
        {
            if (TutorialStepManager.Instance.tutorialBuyCount == 1)
            {
                GameConst.Instance.sdkManager.reportUserGuide(10, transform);
            }
			if (TutorialStepManager.Instance.tutorialBuyCount >= 3)
			{
				TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.compoundGun;	
			}
		}
		
		// Reports 200 plus the running count for the first 30 purchases, so the first buy reports
		// 201 and the thirtieth reports 230.
		if (TutorialStepManager.Instance.tutorialBuyCount <= 30)
		{
			GameConst.Instance.sdkManager.reportUserGuide(200 + TutorialStepManager.Instance.tutorialBuyCount, transform);
		}

		// 购买枪
		if (level == 0)
		{
			// The counter only grows when it is not paused at -1 and the player's gunLevel has
			// reached the opening level.
			_sceneController.CreatNewItem(_level);
			//刷新次数计数器
			if (FastBuyManager.Instance.count >= 0 && PlayerInfoManager.Instance.gunLevel >= GameConst.Instance.FastBuyUpdateOpenLevel)
			{
				FastBuyManager.Instance.count++;
			}
		}
		else
		{
			_sceneController.CreatNewItem(level);
		}
	
		// 扣钱
		_sceneController.AddGold(-_price);
		// 增加购买次数
		PlayerInfoManager.Instance.goldBuyCount[_level - 1]++;
		// The scene rebuilds the button after goldBuyCount has changed.
		_sceneController.InitFastBuyButton();
	}
}
