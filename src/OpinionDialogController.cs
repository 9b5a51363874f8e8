/*
 * Wires the privacy button to the SDK policy dialog and the close button to CloseDialog, and shows
 * the configured QQ code once Start has run.
 */
using UnityEngine.UI;

public class OpinionDialogController : DialogBase
{
    public Button privacyButton;
    public Button CloseButton;
    public Text qqText;

    protected override void Start()
    {
        base.Start();
        privacyButton.onClick.AddListener(_clickPrivacyBtn);
        CloseButton.onClick.AddListener(_closeDialog);
        qqText.text = GameConst.Instance.qq_code;
    }

    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _clickPrivacyBtn()
    {
        GameConst.Instance.sdkManager.showPolicyDialog();
    }
}
