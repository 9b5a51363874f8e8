/*
 * Runs the settings dialog. Start reports a guide step and wires the close, update, music,
 * vibration, copy and privacy controls. It also fills the contact and ID texts, loads the toggles
 * from AudioManager and shows a banner that _closeDialog hides. Toggle changes write straight to
 * AudioManager and swap the matching background tint. The update button asks UpdateManager for a
 * check and opens the notice dialog through the main scene when one is found, so Init must have
 * supplied the main scene before it is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingViewController : DialogBase
{
	public Button CloseBtn;
    public Text UIDText;
    public Toggle MusicBtn;
    public Toggle VibrateBtn;
    public Image VibrateToggleBg;

    public Text GZHText;
    public Button GZHBtn;
    public Text QQText;
    public Button QQBtn;
    public Text WXText;
    public Button WXBtn;

    public Button UpdateBtn;
    public Text VersionText;
    public Text GZHName;
    public Image ToggleBg;
    public Text SDKVersion;
    public Button PrivacyBtn;

    MainSceneController _sceneController;

	protected override void Start ()
	{
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2011, transform);
        CloseBtn.onClick.AddListener(_closeDialog);
        UpdateBtn.onClick.AddListener(_checkUpdate);
        MusicBtn.onValueChanged.AddListener((isOn) => {
            _onToggleClick(isOn);
        });
        VibrateBtn.onValueChanged.AddListener((isOn) => {
            _onVibrateToggleClick(isOn);
        });
        GZHBtn.onClick.AddListener(() =>
        {
            _copyText(UpdateManager.Instance.GZHText);
        });
        QQBtn.onClick.AddListener(() =>
        {
            _copyText(GameConst.Instance.qq_code);
        });
        WXBtn.onClick.AddListener(() =>
        {
            _copyText(UpdateManager.Instance.WXText);
        });
        PrivacyBtn.onClick.AddListener(() =>
        {
            GameConst.Instance.sdkManager.showPolicyDialog();
        });
        GZHText.text = "ID:" + UpdateManager.Instance.GZHText;
        QQText.text = "QQ:" + GameConst.Instance.qq_code;
        WXText.text = "微信:" + UpdateManager.Instance.WXText;
        GZHName.text = "微信公众号--" + UpdateManager.Instance.GZHName;
        // A null Uid shows as empty text.
        UIDText.text = ConfigManager.Instance.Uid == null ? "" : ConfigManager.Instance.Uid;
        VersionText.text = "";
        // The listeners are already attached, so if the stored status differs from the toggle's
        // current state, setting isOn fires the handler. The handler writes the same value back
        // and sets the tint.
        MusicBtn.isOn = AudioManager.Instance.MusicStatus;
        VibrateBtn.isOn = AudioManager.Instance.VibrateStatus;
        _setToggleBg(AudioManager.Instance.MusicStatus, ToggleBg);
        _setToggleBg(AudioManager.Instance.VibrateStatus, VibrateToggleBg);
        // A positive AuditStatus hides the update button.
        if (ConfigManager.Instance.AuditStatus > 0)
        {
            UpdateBtn.gameObject.SetActive(false);
        }
        else
        {
            UpdateBtn.gameObject.SetActive(true);
        }
        SDKVersion.text = "";
        GameConst.Instance.sdkManager.showbanner("banner_game");
      
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
    }
    void _checkUpdate()
    {
        // The check is run with true. A found update opens the notice dialog, and anything else
        // shows a tip.
        var isUpdate = UpdateManager.Instance.CheckUpdateStatus(true);
        if (isUpdate)
        {
            _sceneController.OpenNoticeDailog();
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("无需更新");
        }
    }

    void _onToggleClick(bool isOn)
    {
        AudioManager.Instance.MusicStatus = isOn;
        _setToggleBg(isOn, ToggleBg);
    }

    void _onVibrateToggleClick(bool isOn)
    {
        AudioManager.Instance.VibrateStatus = isOn;
        _setToggleBg(isOn, VibrateToggleBg);
    }

    /// <summary>
    /// The background gets zero alpha when the toggle is on and a non-zero alpha when it is off, so
    /// it shows only in the off state.
    /// </summary>
    void _setToggleBg(bool isOn,Image bg)
    {
        if (isOn)
        {
            bg.color = new Color(255, 255, 255, 0);
        }
        else
        {
            bg.color = new Color(255, 255, 255, 255);
        }
    }

    void _copyText(string str)
    {
        ClipboardUtils.CopyTextToClipboard(str);
        GloablCanvasManager.Instance.ShowTips("复制成功");
    }

    void _closeDialog()
    {
        GameConst.Instance.sdkManager.hidebanner();
        CloseDialog();
    }
}
