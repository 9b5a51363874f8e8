/*
 * Keeps the progress of each task, keyed by task name, in a lazily created singleton. Init must
 * run first: it takes saved progress (or an empty table) and fills every entry's reward, type,
 * needed count and text from the task config in GameConst, adding entries for new config keys.
 * SetTaskTimes counts a completion and caps it at needTimes. GetTaskPrize claims a reward,
 * IsCanGetTask syncs the red-point flag, and RefreshTask resets all progress. A times value of -1
 * marks a claimed task.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class TaskManager
{
    private static TaskManager _instance;
    public static TaskManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TaskManager();
            }

            return _instance;
        }
    }

    private Dictionary<string, TaskData> _taskData;

    public Dictionary<string, TaskData> TaskData
    {
        get
        {
            return _taskData;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="taskData"></param>
    public void Init(Dictionary<string, TaskData> taskData)
    {
        if (taskData == null)
        {
            _taskData = new Dictionary<string, TaskData>();
        }
        else
        {
            _taskData = taskData;
        }

        // The config is parsed as a map from task key to an object holding reward_value, type,
        // free, times, desc and name.
        Dictionary<string, JObject> overall = JsonConvert.DeserializeObject<Dictionary<string, JObject>>(GameConst.Instance.GetTaskOption.ToString());
        foreach (var item in overall.Keys)
        {
            JObject values = overall[item];
            // Saved entries keep their times, and only keys missing from the saved data start at
            // zero. Saved keys absent from the config are left untouched.
            if (!_taskData.ContainsKey(item))
            {
                _taskData[item] = new TaskData();
                _taskData[item].times = 0;
                _taskData[item].type = item;
            }
            _taskData[item].prizeNum = (int) values["reward_value"];
            _taskData[item].prizeType = (string) values["type"];
            _taskData[item].adType = (int) values["free"];
            _taskData[item].needTimes = (int) values["times"];

            _taskData[item].taskDesc = (string) values["desc"];
            _taskData[item].taskName = (string) values["name"];
            _taskData[item].key = item;

            // Recomputed from saved progress. For example, times 3 with needTimes 3 makes the task
            // claimable, while a claimed task at -1 is not.
            if (_taskData[item].times >= _taskData[item].needTimes)
            {
                _taskData[item].canReceivePrize = true;
            }
            else
            {
                _taskData[item].canReceivePrize = false;
            }
        }
    }

    /// <summary>
    /// 设置任务次数
    /// </summary>
    /// <param name="loc"></param>
    public TaskData SetTaskTimes(string loc)
    {
        Debug.Log("设置任务" + loc);
        TaskData taskData = null;
        // Unknown keys and null entries return null, the same result as no newly completed task.
        if (!_taskData.ContainsKey(loc))
        {
            return taskData;
        }

        TaskData data = _taskData[loc];
        if (data == null)
        {
            return taskData;
        }

        // Claimed tasks at -1 are not counted, so they stay at -1 until RefreshTask.
        if (data.times >= 0)
        {
            data.times += 1;
        }

        // Only the first arrival at the goal raises the red point and returns the data; later
        // calls just clamp times and return null. With needTimes 3, calls 1 and 2 return null,
        // call 3 returns data and call 4 returns null.
        if (data.times >= data.needTimes && !data.canReceivePrize)
        {
            data.times = data.needTimes;
            data.canReceivePrize = true;
            RedPointManager.Instance.taskRedPoint = true;
            EarningsManager.Instance.DispatchUpdateRedPointEvent();
            taskData = data;
        }
        else if (data.times >= data.needTimes)
        {
            data.times = data.needTimes;
            
        }

        return taskData;
    }

    /// <summary>
    /// 获得任务奖励
    /// </summary>
    /// <param name="loc"></param>
    /// <returns></returns>
    public TaskData GetTaskPrize(string loc)
    {
        if (_taskData.ContainsKey(loc))
        {
            TaskData data = _taskData[loc];
            // If the task is not claimable, the entry is still returned unchanged, so a non-null
            // result does not by itself mean a reward was claimed.
            if (data.canReceivePrize)
            {
                data.canReceivePrize = false;
                data.times = -1;
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// 是否有任务可以领取
    /// </summary>
    /// <returns></returns>
    public bool IsCanGetTask()
    {
        bool isCanGetTask = false;
        // Requires Init to have run, since _taskData is null before it.
        foreach (var item in _taskData.Keys)
        {
            if (_taskData[item].canReceivePrize)
            {
                isCanGetTask = true;
            }
        }

        // The flag is written even when false, which clears the red point.
        RedPointManager.Instance.taskRedPoint = isCanGetTask;
        return isCanGetTask;
    }

    /// <summary>
    /// 刷新任务
    /// </summary>
    public void RefreshTask()
    {
        // This also reopens claimed tasks by replacing times -1 with 0.
        foreach (var item in _taskData.Keys)
        {
            TaskData taskData =_taskData[item];
            taskData.times = 0;
            taskData.canReceivePrize = false;
        }
    }
}
