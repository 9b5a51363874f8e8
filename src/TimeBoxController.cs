/*
 * Shows a timed box's countdown and gives a random reward when it runs out. Init stores the
 * remaining time and the references the box needs. TimeUpdate, called from outside, pulls
 * ItemController.OpenTime, refreshes the label and any open TimeBoxDialogController, and switches
 * to the ready animation once the time goes negative. Clicking either claims the reward or opens
 * the countdown dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeBoxController : MonoBehaviour
{
    public Button Button;
    public Text TimeText;
    public GameObject TimeTextBG;
    public GameObject TimeBoxDialogPrefab;
    public GameObject CommonRewardDialogPrefab;

    private ItemController _itemController;
    private MainSceneController _mainSceneController;
    private TimeBoxDialogController _timeBoxDialogController;
    public double _openTime;
    public Animator Ani;

    public void Init(ItemController itemController,double openTime, MainSceneController mainSceneController)
    {
        _openTime = openTime;
        TimeText.text = EarningsManager.Instance.ChangeTimeToShow(_openTime);
        _itemController = itemController;
        _mainSceneController = mainSceneController;
        Button.onClick.AddListener(_onClick);
        // At exactly 0 the label still shows while the animator runs; TimeUpdate hides the label
        // only below 0.
        TimeText.gameObject.SetActive(_openTime >= 0);
        TimeTextBG.SetActive(_openTime >= 0);
        Ani.enabled = _openTime <= 0;
    }

    void _onClick()
    {
        if(_openTime <=0)
        {
            GotReward();
        }else
        {
            _timeBoxDialogController = Instantiate(TimeBoxDialogPrefab, _mainSceneController.transform).GetComponent<TimeBoxDialogController>();
            _timeBoxDialogController.Init(_openTime, this, _mainSceneController);
        }
    }
    public void GotReward()
    {
        _itemController.CleanTimeBox();
        var commonRewardDialogController = Instantiate(CommonRewardDialogPrefab, _mainSceneController.transform).GetComponent<CommonRewardDialogController>();
        var count = ConfigManager.Instance.timeBoxInfomationConfig.Count;
        // Integer Random.Range excludes the top value, so 5 entries give an index from 0 to 4.
        var i = Random.Range(0, count);
        commonRewardDialogController.Init(ConfigManager.Instance.timeBoxInfomationConfig[i].Items, _mainSceneController, true,true,"恭喜获得",0,false,"gift");
        // Removes this box's object after the reward dialog has been created.
        Destroy(gameObject);
    }

    public void TimeUpdate()
    {
        _openTime = _itemController.OpenTime;
        // Destroyed Unity objects compare equal to null, so a torn-down label skips the refresh.
        if(TimeText!=null && Ani!=null)
        {
            TimeText.text = EarningsManager.Instance.ChangeTimeToShow(_openTime);
            _timeBoxDialogController?.TimeUpdate();
            if (_openTime < 0)
            {
                TimeText.gameObject.SetActive(false);
                TimeTextBG.SetActive(false);
                Ani.enabled = true;
            }
        }
    }
}
