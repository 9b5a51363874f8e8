/*
 * Fades targetImage between alpha 0 and targetAlpha with a color tween that yo-yos loopCount
 * times, where -1 means forever. The tween starts on enable and is killed on disable. Awake takes
 * both colors from the image's RGB, so that color must be set before Awake runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AlphaEffect : MonoBehaviour
{
    public Image targetImage;

    public float targetAlpha = 1;
    public int loopCount = -1;
    public float aniTime = 0.7f;
    public bool isBlack = true;
    public bool IgnoreTimeScale;

    private Tween _tween;
    private Color _startColor;
    private Color _targetColor;

    private void Awake()
    {
        _startColor = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, 0);
        _targetColor = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, targetAlpha);
    }

    private void OnEnable()
    {
        _tween.Restart();
        targetImage.color = _startColor;
        _tween = targetImage.DOColor(_targetColor, aniTime).OnComplete(() =>
        {
            // Once every loop has finished, a further tween fades the image back to zero alpha.
            if (isBlack)
                targetImage.DOColor(_startColor, aniTime);
        }).SetLoops(loopCount, LoopType.Yoyo);

        _tween.SetUpdate(IgnoreTimeScale);
    }

    private void OnDisable()
    {
        _tween.Kill();
    }
}
