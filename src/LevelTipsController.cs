/*
 * Shows how far away the next power-level stage is, relative to the current gate level, and keeps
 * the tip on a repeating cycle. A click, or the one-off tutorial flag, shows the tip at full
 * alpha. Five seconds later it fades out over 1 s, and it comes back on its own 10 s after each
 * showing.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class LevelTipsController : MonoBehaviour
{
    public Text TipsText;
    public Button button;
    public CanvasGroup canvasGroup;

    private void Start()
    {
        var targetPowerLevel = 0;
        // Takes the first entry in list order that is at least `gateLevel`. With [5, 10, 15] and
        // gate 7 it picks 10. Gate 10 picks 10 and shows the incoming warning. Gate 20 finds
        // nothing, keeps 0 and hides the tip.
        foreach (int powerLevel in PlayerInfoManager.Instance.powerLevelList)
        {
            if (powerLevel >= PlayerInfoManager.Instance.gateLevel)
            {
                targetPowerLevel = powerLevel;
                break;
            }
        }

        if (targetPowerLevel == 0)
        {
            gameObject.SetActive(false);
        }
        else if (targetPowerLevel == PlayerInfoManager.Instance.gateLevel)
        {
            TipsText.text = "强敌来袭!!!";
        }
        else
        {
            TipsText.text = "强敌下次出现在<color=#F6FF00>第" + targetPowerLevel + "关</color>";
        }

        button.onClick.AddListener(_onClick);
        if (TutorialStepManager.Instance.showTips)
        {
            _onClick();
            TutorialStepManager.Instance.showTips = false;
        }
    }
    private float _showTime = 10;
    private float _hideTime;
    public MainSceneController sceneController;

    private void _onClick()
    {
        canvasGroup.alpha = 1;
        // Stops any fade still running, so the restored alpha is not overwritten.
        canvasGroup.DOKill();
        _showTime = 10;
        _hideTime = 5;
    }

    private void Update()
    {
        // When the 10 s timer runs out, `_onClick` runs again, which resets both timers and loops
        // the cycle.
        if (_showTime > 0)
        {
            _showTime -= Time.deltaTime;
            if (_showTime <= 0)
            {
                _onClick();
            }
        }

        if (_hideTime > 0)
        {
            _hideTime -= Time.deltaTime;
            if (_hideTime <= 0)
            {
                _hideTime = 0;
                canvasGroup.DOFade(0, 1);
            }
        }
    }
}
