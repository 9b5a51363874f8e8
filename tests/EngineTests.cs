/*
 * Spawns UI prefabs from Resources and steps frames through GameHarness to check their timing: a
 * dialog fades and scales in, then is destroyed only after its closing tween. A tip on the global
 * canvas shows at once, fades and then hides.
 */
using UnityEngine;
using Xunit;

/// <summary>The game's own UI classes on the stand-ins: dialogs and tips as every screen uses them.</summary>
public class EngineTests
{
    private static T Spawn<T>(string prefab) where T : Component =>
        Object.Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<T>();

    [Fact]
    public void DialogOpensAndCloseDialogDestroysItAfterItsTween()
    {
        using (var game = new GameHarness())
        {
            var dialog = Spawn<DialogBase>("Dialogs/Dialog");
            game.Run(0.5f);
            Assert.Equal(0.7f, dialog.targetImage.color.a, 2);
            Assert.Equal(1f, dialog.ScaleContent.localScale.x, 1);

            dialog.CloseDialog();
            game.Run(0.1f);
            // At 0.1 s the closing tween is still running, so the dialog exists; by 0.4 s it is
            // destroyed.
            Assert.True(dialog);
            game.Run(0.3f);
            Assert.False(dialog);
        }
    }

    [Fact]
    public void ShowTipsShowsATipThatFadesOut()
    {
        using (var game = new GameHarness())
        {
            var canvas = Spawn<GloablCanvasManager>("Boot/GlobalCanvas");
            game.Run(3.5f);
            Assert.False(canvas.TipTipsBg.gameObject.activeSelf);

            canvas.ShowTips("现金不足！");
            Assert.True(canvas.TipTipsBg.gameObject.activeSelf);
            Assert.Equal("现金不足！", canvas.TipTips.text);
            game.Run(1.5f);
            // At 1.5 s the alpha sits between 0.2 and 0.8, so the fade is still in progress.
            Assert.InRange(canvas.TipTipsBg.color.a, 0.2f, 0.8f);
            game.Run(2f);
            Assert.False(canvas.TipTipsBg.gameObject.activeSelf);
            Assert.Equal(0f, canvas.TipTips.color.a, 2);
        }
    }
}
