/*
 * Pauses the game while offering the laser for a rewarded video. Init freezes time and sets
 * gamePause, and _closeDialog restores both on every exit. The cost text comes from the laser
 * options.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class LaserDialogController : DialogBase
{
    public Text CostText;
    public Button CloseButton;
    public Button VideoButton;
    private BaseGameController _sceneController;

    protected override void Start()
    {
        base.Start();
    }
    public void Init(BaseGameController sceneController)
    {
        _sceneController = sceneController;
        _sceneController.gamePause = true;
        CostText.text = "需要支付" + GameConst.Instance.GetLaserOption["cost"];
        Time.timeScale = 0;
        CloseButton.onClick.AddListener(_closeDialog);
        VideoButton.onClick.AddListener(_onClickVideoButton);
    }
    private void _onClickVideoButton()
    {
        GameConst.Instance.sdkManager.showRewardVideo("laser", () => {
            _addLaserTime();

        });
    }
    private void _addLaserTime()
    {
        // The video reward takes one from the prop count at index 3 before firing the laser
        // through the scene UI.
        PlayerInfoManager.Instance.propCountList[3] -= 1;
        _sceneController.UIController.UseLaser();
        _closeDialog();
    }
    private void _closeDialog()
    {
        _sceneController.gamePause = false;
        Time.timeScale = 1;
        CloseDialog();
    }
}
