/*
 * Draws one daily task row and pays its diamond reward. SetTaskView picks one of three states from
 * the task data: claimable, already claimed (times below 0), or in progress, where tapping only
 * shows a tip. Claiming pays at once when adType is 0 and after a reward video otherwise. Either
 * way, _freeGet adds the diamonds, asks TaskManager for the updated task and redraws the row from
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItemController : MonoBehaviour
{
    public Text TaskName;

    public Text TaskDesc;

    public Text ProgressTex;

    public Slider TaskProgress;

    public Button CanGetButton;

    public Button CanFreeGetButton;
    
    public Button GetButton;

    public Button OverGetButton;

    public Text AwardCoutText;

    public GameObject Award;

    public GameObject VideoIcon;

    private TaskData _taskData;

    private MainSceneController _sceneController;
    private bool _canClick=true;
    private bool _isPlaying=false;
    
    private void Start()
    {
        CanGetButton.onClick.AddListener(_getTaskPrizeClick);
        CanFreeGetButton.onClick.AddListener(_getTaskPrizeClick);
        GetButton.onClick.AddListener(() =>
        {
            GloablCanvasManager.Instance.ShowTips("任务尚未完成");
        });
        OverGetButton.onClick.AddListener(() =>
        {
            GloablCanvasManager.Instance.ShowTips("任务奖励已领取，明天再来");
        });
        
    }

    public void SetTaskView(TaskData data)
    {
        _taskData = data;
        TaskName.text = data.taskName;
        TaskDesc.text = data.taskDesc;
        // A negative times marks the task claimed and is shown as complete. Times 3 of 5 shows 3/5
        // and a value of 0.6; times -1 of 5 shows 5/5 and 1.
        var doneTimes=data.times >= 0 ? (float)data.times : data.needTimes;
        ProgressTex.text = doneTimes + "/" + data.needTimes;
        TaskProgress.value = doneTimes / data.needTimes;
        AwardCoutText.text = "X" + data.prizeNum;
        if (data.canReceivePrize)
        {
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(false);
            Award.SetActive(true);
            // adType 0 shows the button that pays without a video.
            var isFree = data.adType == 0;
            CanGetButton.gameObject.SetActive(!isFree);
            CanFreeGetButton.gameObject.SetActive(isFree);
            
        }
        else if (!data.canReceivePrize && data.times < 0)
        {
            CanGetButton.gameObject.SetActive(false);
            CanFreeGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(false);
            OverGetButton.gameObject.SetActive(true);
            Award.SetActive(false);
        }
        else
        {
            CanGetButton.gameObject.SetActive(false);
            CanFreeGetButton.gameObject.SetActive(false);
            GetButton.gameObject.SetActive(true);
            OverGetButton.gameObject.SetActive(false);
            Award.SetActive(true);
        }
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    private void _getTaskPrizeClick()
    {
        // Blocks repeat taps. An unfinished video never calls back, so the video path lets go of
        // _canClick once the video is asked for, and its callback pays only a task still claimable.
        if (!_canClick)
            return;
        _canClick = false;
        _isPlaying = true;
        // On the free path nothing sets _canClick back, so this row takes no further claim taps.
        if (_taskData.adType == 0)
        {
            _freeGet();
        }
        else
        {
            GameConst.Instance.sdkManager.showRewardVideo("mission", () => { if (_taskData.canReceivePrize) _freeGet(); });
            _canClick = true;
        }
    }

    public void _freeGet()
    {
        GameConst.Instance.sdkManager.reportUserGuide(3008, transform);
        AudioManager.Instance.PlayEffect(AudioName.diamonds);
        _sceneController.AddDiamond(_taskData.prizeNum);
        var task = TaskManager.Instance.GetTaskPrize(_taskData.type);
        // After SetTaskView, _taskData is the record returned by GetTaskPrize, so the fly effect
        // below uses that record's prizeNum.
        SetTaskView(task);
        TaskManager.Instance.IsCanGetTask();
        _sceneController.UpdateRedPoint();
        _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond,_taskData.prizeNum);
        Debug.Log("点击按钮");
    }

    private void _getTaskPrizeReward(bool verify, int rewardNum, string rewardNam)
    {
        // Pays the same reward as _freeGet, but only while _isPlaying is set, and then clears it,
        // so one started claim pays at most once here. _canClick is released either way.
        if (_isPlaying)
        {
            GameConst.Instance.sdkManager.reportUserGuide(3008, transform);
            AudioManager.Instance.PlayEffect(AudioName.diamonds);
            _sceneController.AddDiamond(_taskData.prizeNum);
            var task = TaskManager.Instance.GetTaskPrize(_taskData.type);
            SetTaskView(task);
            TaskManager.Instance.IsCanGetTask();
            _sceneController.UpdateRedPoint();
            _sceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond,_taskData.prizeNum);
            _isPlaying = false;
        }
        _canClick = true;
    }
}
