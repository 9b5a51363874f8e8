/*
 * Pauses the game while offering invincibility in return for a rewarded video. Init sets gamePause
 * and a time scale of 0. Every exit goes through _closeDialog, which undoes both before closing.
 * The video reward grants twice the configured invincibility time.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class InvincibleDialogController : DialogBase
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
        CostText.text = "需要支付" + GameConst.Instance.GetInvincibleOption["cost"];
        Time.timeScale = 0;
        // Listeners are added here, so the buttons do nothing until Init has run.
        CloseButton.onClick.AddListener(_closeDialog);
        VideoButton.onClick.AddListener(_onClickVideoButton);
    }
    private void _onClickVideoButton()
    {
        GameConst.Instance.sdkManager.showRewardVideo("invincible", () => {
            _addInvincibleTime();

        });
    }
    private void _addInvincibleTime()
    {
        // The configured time is doubled: a value of 5 grants 10 seconds.
        var time = ((float)GameConst.Instance.GetInvincibleOption["time"]) * 2f;
        _sceneController.PlayerController.AddInvincibleTime(time);
        _closeDialog();
    }
    private void _closeDialog()
    {
        _sceneController.gamePause = false;
        Time.timeScale = 1;
        CloseDialog();
    }
}
