/*
 * A Mask that inverts raycast filtering. While it is active, clicks inside its rect are rejected,
 * and when it is inactive every point is accepted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskComponent : Mask
{
    //设置在 overlay 下被遮挡的ui是否能点击
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!isActiveAndEnabled)
            return true;

        return !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }
}
