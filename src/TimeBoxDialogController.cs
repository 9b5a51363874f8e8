/*
 * A dialog for a timed box. It shows either the seconds left or an open label, with a grey or blue
 * button sprite. The free button claims only once the countdown reaches zero and otherwise just
 * closes. The video button claims after a reward video. TimeBoxController keeps the countdown and
 * pushes changes through TimeUpdate, and a successful claim calls its GotReward before the dialog
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TimeBoxDialogController : DialogBase
{
    public Button GetButton;
    public Button FreeGetButton;
    public Button CloseButton;
    public Text TimeText;
    public Sprite GraySprite;
    public Sprite BlueSprite;
    public Image ButtonImage;
    private double _openTime;
    private TimeBoxController _timeBoxController;
    private MainSceneController _mainSceneController;
    public GameObject VideoIcon;

    protected override void Start()
    {
        base.Start();
        GetButton.onClick.AddListener(_getButtonClicked);
        FreeGetButton.onClick.AddListener(_freeGetButtonClicked);
        CloseButton.onClick.AddListener(_closeDialog);
        GameConst.Instance.sdkManager.showbanner("banner_game");
    }

    void OnDestroy()
    {
        GameConst.Instance.sdkManager.hidebanner();
    }

    public void Init(double openTime, TimeBoxController timeBoxController, MainSceneController mainSceneController)
    {
        _openTime = openTime;
        _timeBoxController = timeBoxController;
        _mainSceneController = mainSceneController;
        _updateTimeText();

        // The close button appears after ShowCloseButtonDelay seconds; with a nonzero delay it
        // also fades from transparent to opaque over one second. The CloseButton check skips this
        // if the dialog was destroyed before the delay ended.
        Loom.QueueOnMainThreadWithDely(delegate
        {
            if (CloseButton)
            {
                if(GameConst.Instance.ShowCloseButtonDelay != 0){
                    var img = CloseButton.gameObject.GetComponent<Image>();
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
                    img.DOFade(1, 1f);
                }
                CloseButton.gameObject.SetActive(true);
           }
        }, GameConst.Instance.ShowCloseButtonDelay);
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    public void _freeGetButtonClicked()
    {
        // Before the countdown ends the free button only closes the dialog, with no reward.
        if (_openTime <= 0)
        {
            _get();
        }
        else
        {
            _closeDialog();
        }
    }

    public void _getButtonClicked()
    {
        GameConst.Instance.sdkManager.showRewardVideo("super_box",delegate
        {
            _get();
        });
    }

    public void _get()
    {
        _timeBoxController.GotReward();
        _closeDialog();
    }


    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _updateTimeText()
    {
        // Both references are checked, so a dialog without these elements skips the display
        // update.
        if (TimeText != null && ButtonImage != null)
        {
            if (_openTime > 0)
            {
                // Seconds are rounded to the nearest whole number, so 4.6 shows as 5.
                TimeText.text = "等" + Mathf.RoundToInt((float)_openTime) + "秒";
                ButtonImage.sprite = GraySprite;
            }
            else
            {
                TimeText.text = "开启";
                ButtonImage.sprite = BlueSprite;
            }
        }
    }

    public void TimeUpdate()
    {
        // The value is copied from the controller, which owns the countdown; the dialog does not
        // count down itself.
        _openTime = _timeBoxController._openTime;
        _updateTimeText();
    }
}
