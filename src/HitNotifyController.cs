/*
 * Puts a hit label on the canvas at the point matching a world position, then floats it up by
 * RiseHeight while it fades, and destroys it when the fade ends. Critical hits also pop from 1.5x
 * scale back to normal.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字伤害：在命中点对应的屏幕位置显示，上飘并淡出后自毁。
/// </summary>
public class HitNotifyController : MonoBehaviour
{
    public Text HitText;
    public float RiseHeight = 80f;
    public float Duration = 0.8f;

    public void ShowHitNotify(string text, Color color, Canvas canvas, Vector3 worldPos, Camera eye, bool crit)
    {
        HitText.text = text;
        HitText.color = color;

        // 世界坐标 -> 屏幕坐标 -> 画布上的位置
        Vector3 screenPos = eye ? eye.WorldToScreenPoint(worldPos) : worldPos;
        if (canvas)
        {
            // The battle canvas is rendered by the UI controller's UICamera (the same camera
            // DropGold uses to put coins on the canvas).
            BaseGameUIController uiController = canvas.GetComponent<BaseGameUIController>();
            // A null camera makes RectTransformUtility treat the canvas as a screen-space overlay.
            Camera uiCamera = uiController ? uiController.UICamera : null;
            Vector3 uiPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)canvas.transform, screenPos, uiCamera, out uiPos);
            transform.position = uiPos;
        }
        else
        {
            transform.position = screenPos;
        }

        // 暴击放大弹出
        if (crit)
        {
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            transform.DOScale(1f, 0.2f);
        }

        transform.DOLocalMoveY(transform.localPosition.y + RiseHeight, Duration);
        // The fade waits half of Duration and then runs for the other half. With the default 0.8,
        // it starts at 0.4s and ends at 0.8s, together with the rise, so the label is destroyed
        // only after it has finished moving.
        HitText.DOFade(0, Duration * 0.5f).SetDelay(Duration * 0.5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
