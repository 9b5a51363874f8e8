/*
 * Shows a hit-count badge for counts of 3 or more, placed at a random offset from the position
 * captured in Start.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class HitCountController : MonoBehaviour
{

    public Sprite[] HitCountSprite;

    public Image HitCoutImage;
    public Animator animator;

    private Vector2 _startPos;

    public RectTransform rectTransform;

    void Start()
    {
        _startPos = rectTransform.anchoredPosition;
    }

    public void Init(int cout)
    {
        if (cout >= 3)
        {
            // Sprite index is count minus 3, clamped to the last sprite: count 3 uses the first,
            // and with 5 sprites count 10 uses the fifth.
            int spritIndex = cout - 3;
            if (spritIndex > HitCountSprite.Length - 1)
            {
                spritIndex = HitCountSprite.Length - 1;
            }

            // Integer Range excludes the maximum, so offsets fall in -50..49 and -120..99.
            var x = UnityEngine.Random.Range(-50, 50);
            var y = UnityEngine.Random.Range(-120, 100);
            rectTransform.anchoredPosition = new Vector2(_startPos.x + x, _startPos.y + y);

            HitCoutImage.sprite = HitCountSprite[spritIndex];
            animator.Play("hitcount");
        }
    }
}
