/*
 * A confirm dialog whose cancel button closes it and whose exit button calls
 * Main.ForceQuitApplication; both listeners are added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialogController : DialogBase
{
    public Button CanleButton;
    public Button ExitButton;
    protected override void Start()
    {
        base.Start();
        CanleButton.onClick.AddListener(_closeDialog);
        ExitButton.onClick.AddListener(_exit);
    }

    void _closeDialog()
    {
        CloseDialog();
    }

    void _exit()
    {
        Main.ForceQuitApplication();
    }
}
