/*
 * Pause menu that freezes time and sets gamePause when it starts. Go On resumes both and closes
 * the menu; the other button leaves for the main scene. During the first-game tutorial step it
 * reports guide events for opening, resuming and leaving, and leaving also moves the tutorial to
 * the buy-gun step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseDialogController : DialogBase
{
    public Button BlackButton;
    public Button GoOnButton;
    private BaseGameController _sceneController;

    /// <summary>
    /// Must run before Start, because Start writes gamePause through _sceneController.
    /// </summary>
    public void Init(BaseGameController ctrl)
    {
        _sceneController = ctrl;
    }

    protected override void Start()
    {
        base.Start();
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1001, transform);
        }
        Time.timeScale = 0;
        BlackButton.onClick.AddListener(_black);
        GoOnButton.onClick.AddListener(_goOn);
        _sceneController.gamePause = true;
    }
    private void _goOn()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1002, transform);
        }
        Time.timeScale = 1;
        _sceneController.gamePause = false;
        CloseDialog();
    }
    private void _black()
    {
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            GameConst.Instance.sdkManager.reportUserGuide(1003, transform);
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
        }
        // The time scale is reset before loading, because Time.timeScale carries over into the
        // next scene.
        Time.timeScale = 1;

        SceneManager.LoadSceneAsync("MainScene");
    }
}
