/*
 * Drives one prop button from the shared propCountList entry and the gate level. It shows a lock
 * below the unlock level and keeps the count label in step with the list each frame. On a tap it
 * checks pause, lock, cooldown and stock in that order, then takes one prop, starts the cooldown
 * and passes the prop ID to the UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗界面的道具按钮，每个 propCountList 条目一个（0 轰炸，1 医疗包，2 无敌，3 激光）。
/// 点击消耗一个道具并通过 BaseGameUIController.UseProp 使用，之后进入冷却（PropConfig CDTime）。
/// </summary>
public class PropButtonController : MonoBehaviour
{
    public Button button;
    public Image Icon;
    public Text CountText;
    public GameObject LockObject;
    //冷却遮罩，fillAmount 为剩余冷却比例
    public Image CDFill;

    private int _propID;
    private BaseGameUIController _uiController;
    private PropInfomation _propInfo;
    private float _cdTime;
    /// <summary>
    /// Starts at -1, so the label counts as stale until _updateCount first runs.
    /// </summary>
    private int _count = -1;

    public void Init(int propID, BaseGameUIController uiController)
    {
        _propID = propID;
        _uiController = uiController;
        _propInfo = ConfigManager.Instance.GetPropInfomationConfig(propID);
        // The config's PrefabName is also used as the Resources path of the icon sprite.
        Icon.sprite = Resources.Load<Sprite>(_propInfo.PrefabName);
        CDFill.fillAmount = 0;
        button.onClick.AddListener(_onClick);
        UpdateLockState();
    }

    /// <summary>
    /// 关卡未达到 UnlockGateLevel 时显示锁
    /// </summary>
    public void UpdateLockState()
    {
        LockObject.SetActive(_isLock());
        _updateCount();
    }

    void Update()
    {
        if (_cdTime > 0)
        {
            _cdTime -= Time.deltaTime;
            if (_cdTime <= 0)
            {
                _cdTime = 0;
            }
            // Example: CDTime 10 with 4 s left gives a fill of 0.4; a CDTime of 0 keeps the fill
            // at 0.
            CDFill.fillAmount = _propInfo.CDTime > 0 ? _cdTime / _propInfo.CDTime : 0;
        }

        // The count can also change outside this button (e.g. LaserDialog), so the label follows it.
        if (_count != PlayerInfoManager.Instance.propCountList[_propID])
        {
            _updateCount();
        }
    }

    private void _onClick()
    {
        if (_uiController.SceneController.gamePause) return;

        if (_isLock())
        {
            _showTips(_propInfo.UnlockGateLevel + "关解锁");
            return;
        }
        // 冷却中
        if (_cdTime > 0) return;

        if (PlayerInfoManager.Instance.propCountList[_propID] <= 0)
        {
            _showTips(_propInfo.Name + "数量不足");
            return;
        }

        // The prop is taken and the cooldown started before UseProp is called.
        PlayerInfoManager.Instance.propCountList[_propID]--;
        _updateCount();
        _cdTime = _propInfo.CDTime;
        CDFill.fillAmount = _cdTime > 0 ? 1 : 0;
        _uiController.UseProp(_propID);
    }

    private bool _isLock()
    {
        // Example: at gate level 3 with UnlockGateLevel 5 the button stays locked; it unlocks at
        // level 5.
        return PlayerInfoManager.Instance.gateLevel < _propInfo.UnlockGateLevel;
    }

    private void _updateCount()
    {
        _count = PlayerInfoManager.Instance.propCountList[_propID];
        CountText.text = _count.ToString();
    }

    private void _showTips(string tips)
    {
        if (GloablCanvasManager.Instance)
        {
            GloablCanvasManager.Instance.ShowTips(tips);
        }
    }
}
