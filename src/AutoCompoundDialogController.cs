/*
 * Grants extra auto-merge time. The first grant is free and gives 180 seconds; afterwards each
 * grant needs a rewarded video and gives GetAutoCompoundTime seconds. Init must supply the scene
 * controller before any button is pressed, because granting time updates its display and starts
 * auto-merging. A banner is shown while the dialog exists and hidden when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoCompoundDialogController : DialogBase
{
    public Button FreeGetButton;
    public Button GetButton;
    public Button CloseButton;
    public Text TipsText;
    public GameObject VideoIcon;

    private MainSceneController _sceneController;
    private bool _autoOpen;

    protected override void Start()
    {
        base.Start();

        GameConst.Instance.sdkManager.showbanner("banner_game");

        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);

        GameConst.Instance.sdkManager.reportUserGuide(2005, transform);

        CloseButton.onClick.AddListener(_closeDialog);
        FreeGetButton.onClick.AddListener(() => {
            // The flag is set before the time is added, so the free offer works once; later
            // openings show the video button instead.
            StorageManager.Instance.storage.noFreeAutoCompound = true;
            _addAutoCompoundTime(180);
        });
        GetButton.onClick.AddListener(() => {
            GameConst.Instance.sdkManager.showRewardVideo("auto_merge", () =>
            {
                _addAutoCompoundTime(GameConst.Instance.GetAutoCompoundTime);
            });
        });
        // The tip text and which button is shown are decided once, at Start, from the saved flag.
        if (!StorageManager.Instance.storage.noFreeAutoCompound)
        {
            TipsText.text = "获得<color=#FF0060>" + 180 + "S</color>的自动合成时间";
            FreeGetButton.gameObject.SetActive(true);
            GetButton.gameObject.SetActive(false);
        }
        else
        {
            TipsText.text = "获得<color=#FF0060>" + GameConst.Instance.GetAutoCompoundTime + "S</color>的自动合成时间";
            FreeGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        GameConst.Instance.sdkManager.hidebanner();
    }

    public void Init(MainSceneController mainSceneController, bool autoOpen = false)
    {
        _sceneController = mainSceneController;
        _autoOpen = autoOpen;
    }

    private void _addAutoCompoundTime(int time)
    {
        GameConst.Instance.sdkManager.reportUserGuide(3003, transform);
        // Granted seconds add onto whatever time remains.
        EarningsManager.Instance.autoCompoundTime += time;
        _sceneController.PlayAutoCompoundAni();
        _sceneController.UpdateAutoCompoundTimeText();
        // The dialog is closed before AutoCompound runs; the scene controller is held in a field,
        // so the call still reaches it.
        _closeDialog();

        //自动合成
        _sceneController.AutoCompound();
    }

    private void _closeDialog()
    {
        CloseDialog();
    }
}
