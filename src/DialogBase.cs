/*
 * Animates a dialog in and out. Start calls OpenDialog, which fades targetImage from transparent
 * to TargetAlpha and pops ScaleContent from 0.7 up to 1.15. After that the content keeps yo-yoing
 * between 1.15 and 1. CloseDialog fades the image back out and shrinks the content, then destroys
 * the dialog's game object. All tweens use unscaled time, so dialogs still animate while the game
 * is paused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogBase : MonoBehaviour
{
    public float TargetAlpha = 0.7f;
    public Transform ScaleContent;
    public Image targetImage;
    private float _startAlpha = 0;

    protected virtual void Start()
    {
        OpenDialog();
    }

    //动画进入
    public void OpenDialog()
    {
        targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, _startAlpha);
        targetImage.DOFade(TargetAlpha, 0.3f).SetUpdate(true);

        if (ScaleContent)
        {
            ScaleContent.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            var seq = DOTween.Sequence();
            // Ties the sequence to ScaleContent, so DOTween calls that target this transform also
            // reach the sequence.
            seq.SetTarget(ScaleContent);
            seq.SetUpdate(true);
            seq.Append(ScaleContent.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.08f))
                .AppendInterval(0).Append(ScaleContent.DOScale(new Vector3(1f, 1f, 1f), 0.18f)
                    .SetLoops(-1, LoopType.Yoyo));
        }
    }

    //动画退出
    public void CloseDialog()
    {
        targetImage.DOFade(_startAlpha, 0.3f).SetUpdate(true);

        // With no ScaleContent the object is destroyed at once, which cuts the 0.3s fade short.
        if (ScaleContent)
            ScaleContent.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.2f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(gameObject);
            }).SetUpdate(true);
        else
            Destroy(gameObject);
    }
}
