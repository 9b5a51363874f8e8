/*
 * Countdown dialog offering revival in an endless run. A ten-second timer drains the fill bar, and
 * when it reaches zero, or on a give-up click, the scene UI opens the fail dialog. Watching the
 * rewarded video destroys this dialog and calls Reborn on the endless controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RebornDialogController : DialogBase
{
    public Image Fill;
    [SerializeField] private float _time = 10;
    public Text TimeText;
    public Button GiveUpButton;
    public Button RebornButton;
    public GameObject VideoIcon;
    private EndlessSceneController _controller;
    protected override void Start()
    {
        base.Start();
    }

    public void Init(EndlessSceneController controller)
    {
        _controller = controller;
        GiveUpButton.onClick.AddListener(_giveUp);
        RebornButton.onClick.AddListener(_onClickRebornButton);
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }
    private void _onClickRebornButton()
    {
        GameConst.Instance.sdkManager.showRewardVideo("resurrection", () =>
        {
            _reborn();
        });
    }
    private void _reborn()
    {
        Destroy(this.gameObject);
        _controller.Reborn();
    }
    private void Update()
    {
        // Once the time drops below zero the countdown stops updating.
        if (_time < 0) return;
        _time -= Time.deltaTime;
        // The fill assumes a 10-second total: 4 seconds left gives 0.4.
        Fill.fillAmount = _time / 10f;
        // The cast truncates, so 3.7 seconds left shows "3s".
        TimeText.text = (int)_time + "s";
        if (_time <= 0)
        {
            _giveUp();
        }
    }
    private void _giveUp()
    {
        _controller.UIController.OpenFailDialog();
    }
}
