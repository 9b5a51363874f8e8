/*
 * A task dialog that creates one TaskItem for each entry in TaskManager.TaskData. Init must be
 * called right after instantiation, before Start runs, because InitItem hands _sceneController to
 * every item. Start shows a banner, and OnDestroy hides it, so the two calls are paired over the
 * dialog's life.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

// 任务版面
public class TaskViewController : DialogBase
{
    public Button CloseButton;

    public GameObject Content;
    public GameObject TaskItem;

    private MainSceneController _sceneController;

    protected override void Start()
    {
        base.Start();
	    GameConst.Instance.sdkManager.reportUserGuide(2010, transform);
        // The award time is refreshed before the items are built.
        UpdateAwardManager.Instance.UpdateAwardTime();
        CloseButton.onClick.AddListener(Close);
        InitItem();
        GameConst.Instance.sdkManager.showbanner("banner_game");
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
    }

    public void InitItem()
    {
        var taskDates = TaskManager.Instance.TaskData;
        // 遍历键和对应的值
        foreach (string key in taskDates.Keys)
        {
            TaskData value = taskDates[key];
            GameObject taskItem = Instantiate(TaskItem, Content.transform);
            TaskItemController taskItemController = taskItem.GetComponent<TaskItemController>();
            // SetTaskView receives the data before Init receives the scene controller.
            taskItemController.SetTaskView(value);
            taskItemController.Init(_sceneController);
        }
    }

    private void Close()
    {
        CloseDialog();
    }

    public void OnDestroy()
    {
        // Hides the banner shown in Start, whether the dialog is closed by the button or destroyed
        // another way.
        GameConst.Instance.sdkManager.hidebanner();
    }
}
