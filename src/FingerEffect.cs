/*
 * Runs a looping hint animation on enable, chosen by type. scale pulses between scaleSize and 1,
 * slider moves left by twice the rect's width and restarts, and upslider moves down 250 units and
 * back. ResetScale replaces any running sequence with a new scale pulse built the same way, but it
 * does not set loops on the outer sequence. IgnoreTimeScale makes the tweens run on unscaled time.
 */
using UnityEngine;
using DG.Tweening;

public class FingerEffect : MonoBehaviour
{
    public enum EffectType
    {
        slider,
        scale,
        upslider
    }

    public EffectType type = EffectType.scale;

    public float scaleSize = 1.1f;
    public float scaleTime = 0.3f;
    public bool IgnoreTimeScale;
    private Sequence _sequence;

    void OnEnable()
    {
        _sequence = DOTween.Sequence();
        _sequence.SetUpdate(IgnoreTimeScale);
        var tran = GetComponent<RectTransform>();
        // Twice the rect width, so a hint 100 units wide slides 200 units left of its current
        // local position.
        var width = tran.rect.width * 2;
        switch (type)
        {
            case EffectType.scale:
                _sequence.Append(transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), scaleTime))
                    .AppendInterval(0).Append(transform.DOScale(new Vector3(1, 1, 1), scaleTime)
                        .SetLoops(-1, LoopType.Yoyo));
                _sequence.SetLoops(-1, LoopType.Yoyo);
                break;
            case EffectType.slider:
                var endPos = new Vector3(tran.localPosition.x - width, tran.localPosition.y, tran.localPosition.z);
                _sequence.Append(tran.DOLocalMove(endPos, 1)
                    .SetLoops(-1, LoopType.Restart));
                _sequence.SetLoops(-1, LoopType.Restart);
                break;
            case EffectType.upslider:
                // A fixed 250-unit drop that does not depend on the rect size.
                var endPos2 = new Vector3(tran.localPosition.x, tran.localPosition.y - 250, tran.localPosition.z);
                _sequence.Append(tran.DOLocalMove(endPos2, 1)
                    .SetLoops(-1, LoopType.Yoyo));
                _sequence.SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }

    void OnDisable()
    {
        // Rewound first, so the next enable starts from where this one did.
        _sequence.Rewind();
        _sequence.Kill();
    }

    public void ResetScale()
    {
        // The old sequence is killed first, so it stops driving the scale before the new one
        // starts.
        _sequence.Kill();
        _sequence = DOTween.Sequence().SetUpdate(IgnoreTimeScale);
        _sequence.Append(transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), scaleTime))
            .AppendInterval(0).Append(transform.DOScale(new Vector3(1, 1, 1), scaleTime)
                .SetLoops(-1, LoopType.Yoyo));
    }
}
