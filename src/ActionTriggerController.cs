/*
 * Turns pointer events on this object's EventTrigger into input that other code polls. Start
 * registers press, release and drag handlers, which set flags and a drag delta, and callers read
 * these through the getters. GetFireDown and GetDrapVector return their value once and then clear
 * it, while GetFire reports the held state without clearing it. Start needs an EventTrigger
 * component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ActionTriggerController : MonoBehaviour
{
    private float _dragSensitivity = 0.1f;
    private bool _fireDown = false;
    private bool _fire = false;

    private Vector2 _pressPosition;
    private Vector2 _dragVector;

    /// <summary>
    /// Returns the latest drag delta and resets it to zero, so a second call made before another
    /// drag event returns zero.
    /// </summary>
    public Vector2 GetDrapVector()
    {
        var retVal = _dragVector;
        _dragVector = Vector2.zero;
        return retVal;
    }

    /// <summary>
    /// Returns true once per press: the first call after a pointer down clears the flag, and a
    /// release clears it as well.
    /// </summary>
    public bool GetFireDown()
    {
        var retVal = _fireDown;
        _fireDown = false;
        return retVal;
    }

    public bool GetFire()
    {
        return _fire;
    }

    // Use this for initialization
    void Start()
    {
        // 获取 EventTrigger 组件
        var trigger = GetComponent<EventTrigger>();
        // 新建一个事件入口
        var entry = new EventTrigger.Entry();
        // 设置为按下事件
        entry.eventID = EventTriggerType.PointerDown;
        // 为事件添加响应事件
        entry.callback.AddListener(data => OnPointerDownDelegate((PointerEventData)data));
        // 把入口事件添加到事件触发组件里
        trigger.triggers.Add(entry);

        //按下抬起
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener(data => OnPointerUpDelegate((PointerEventData)data));
        trigger.triggers.Add(entry);

        //滑动
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback.AddListener(data => OnDragDelegate((PointerEventData)data));
        trigger.triggers.Add(entry);
    }

    //按下回调方法
    public void OnPointerDownDelegate(PointerEventData data)
    {
        _fire = true;
        _fireDown = true;
        _pressPosition = data.position;
    }

    //抬起回调方法
    public void OnPointerUpDelegate(PointerEventData data)
    {
        _fire = false;
        _fireDown = false;
    }

    //拖拽回调方法
    public void OnDragDelegate(PointerEventData data)
    {
        // Previous position minus current, so a 20-pixel drag to the right gives (-20, 0), scaled
        // by 0.1 to (-2, 0); each drag event overwrites any unread delta.
        var d = _pressPosition - data.position;
        _dragVector = d * _dragSensitivity;
        _pressPosition = data.position;
    }
}
