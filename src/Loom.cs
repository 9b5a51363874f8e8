/*
 * Collects actions from any thread under one lock and runs them on the main thread in Update,
 * either in the next frame or after a delay in game time. Update swaps both pending lists for
 * fresh ones inside the lock and runs them outside it, so an action may queue more work; that work
 * waits for the next frame. A delayed item gets its due time only when Update first picks it up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主线程调度器：收益线程和 SDK 回调线程把操作排进队列，由主线程在 Update 中执行。
/// 两个队列都可以在任何线程调用；延时按游戏时间（Time.time）计算，暂停时不走。
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;

    private static readonly object _lock = new object();

    //待执行的操作（任意线程写入）
    private static List<Action> _actions = new List<Action>();

    //待计时的延时操作（任意线程写入，主线程记下到期时间）
    private static List<DelayedItem> _newDelayed = new List<DelayedItem>();

    private readonly List<DelayedItem> _delayed = new List<DelayedItem>();

    private struct DelayedItem
    {
        public float delay;
        public float time;
        public Action action;
    }

    public static Loom Current
    {
        get { return _current; }
    }

    /// <summary>
    /// 在主线程创建调度对象，切换场景不销毁
    /// </summary>
    public static void Initialize()
    {
        if (_current != null)
        {
            return;
        }
        var go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        // Nothing queued runs until Initialize has created this object, since only its Update
        // drains the lists.
        _current = go.AddComponent<Loom>();
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_lock)
        {
            _actions.Add(action);
        }
    }

    public static void QueueOnMainThreadWithDely(Action action, float time)
    {
        lock (_lock)
        {
            _newDelayed.Add(new DelayedItem { delay = time, action = action });
        }
    }

    void Update()
    {
        List<Action> actions;
        List<DelayedItem> newDelayed;
        lock (_lock)
        {
            actions = _actions;
            _actions = new List<Action>();
            newDelayed = _newDelayed;
            _newDelayed = new List<DelayedItem>();
        }
        // An item with zero or negative delay becomes due at once and runs later in this same
        // Update, after the plain actions.
        foreach (var item in newDelayed)
        {
            // Example: queued with delay 2 and picked up at Time.time 10 gives time 12, so it runs
            // in the first frame where Time.time reaches 12.
            _delayed.Add(new DelayedItem { time = Time.time + item.delay, action = item.action });
        }
        foreach (var action in actions)
        {
            _run(action);
        }
        // Due items are removed before any runs, so an action that throws or queues itself again
        // is not run twice.
        var due = _delayed.FindAll(item => item.time <= Time.time);
        _delayed.RemoveAll(item => item.time <= Time.time);
        foreach (var item in due)
        {
            _run(item.action);
        }
    }

    //一个操作出错不影响同一帧的其他操作
    private void _run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
