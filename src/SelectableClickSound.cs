/*
 * Plays the click sound effect through AudioManager whenever a pointer is pressed down on this
 * object, which also carries a Selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]                              //在对象上保证这个组件存在，如果不存在就加上
public class SelectableClickSound :  UIBehaviour, IPointerDownHandler                    //继承这个接口，实现当前脚本可以接受硬件消息（手势点击）
{
    public void OnPointerDown(PointerEventData pointerEventData)    //实现OnPointerDown方法，当用户在该对象上按下手势时会触发该方法
    {
        // There is no interactable check here, so the sound plays on every press.
        AudioManager.Instance.PlayEffect(AudioName.click, 1);
        
    }
}
