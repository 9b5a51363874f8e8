/*
 * Shows a prop's description and icon from its config in a dialog; Init fills the content and
 * Start makes both buttons close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropUnlockDialogController : DialogBase
{
    public Button Button;
    public Button CloseButton;
    public Text DescText;
    public Image Icon;

    protected override void Start()
    {
        base.Start();
        Button.onClick.AddListener(_closeDialog);
        CloseButton.onClick.AddListener(_closeDialog);
    }

    public void Init(int propID)
    {
        DescText.text = ConfigManager.Instance.GetPropInfomationConfig(propID).Desc;
        // The icon is loaded from Resources at the config's PrefabName path.
        Icon.sprite = Resources.Load<Sprite>(ConfigManager.Instance.GetPropInfomationConfig(propID).PrefabName);
    }

    private void _closeDialog()
    {
        CloseDialog();
    }
}
