/*
 * Shows the Tips canvas group while the pointer is over this UI element or held down on it, and
 * hides it otherwise. The four pointer callbacks only set two flags, and Update turns them into an
 * alpha value every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHoldController : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler,IPointerEnterHandler
{
    private bool isHoldOn;
    private bool isPressed;

    public CanvasGroup Tips;
    public void OnPointerEnter(PointerEventData eventData)
    {
        isHoldOn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHoldOn = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
    }

    public void Update()
    {
        Tips.alpha = isHoldOn || isPressed ? 1 : 0;
    }

}
