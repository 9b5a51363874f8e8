/*
 * A slot in a merge grid that can be empty, hold a gun of some level, hold a box, or hold a timed
 * box. The `_isEmpty`, `_isBox`, `_isTimeBox`, `_isLock` and `_isAutoCompund` flags decide whether
 * the slot can be dragged. `InitController` must supply the scene controller before the fill,
 * upgrade or clear methods run. Slot state is written to `PlayerInfoManager` through `ChangeData`,
 * and gun visuals are rebuilt from prefabs in `UpdateItem`. Dragging spawns a clone that follows
 * the pointer and hands the drop to `CloneGunController`. The scene controller then runs
 * `AutoCompound`.
 */
using DG.Tweening;


using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemController : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Text LevelText;
    public GameObject BoxPrefab;
    public GameObject TimeBoxPrefab;
    public Text AddGoldText;
    public GameObject GunPoint;
    public GameObject GunClonePrefab;
    public GameObject EffectGameObject;
    public GameObject CreatEffectGameObject;
    public GameObject UpgradeEffectGameObject;
    public Image MoneysIcon;
    public Animator ItemAnimator;
    public Transform AniGunPoint1;
    public Transform AniGunPoint2;
    public GameObject CompundEffect;

    public Image icon
    {
        get
        {
            return _icon;
        }
    }

    public bool isAutoCompound
    {
        get
        {
            return _isAutoCompund;
        }

        set
        {
            _isAutoCompund = value;
        }
    }

    public bool isDrag
    {
        get
        {
            return _isDrag;
        }

        set
        {
            _isDrag = value;
        }
    }

    // 自定义代码============>
    public GameObject Gun
    {
        get
        {
            return _gun;
        }
    }

    public GunData gunData
    {
        get
        {
            return _gunData;
        }

        set
        {
            _gunData = value;
        }
    }

    public bool IsBox
    {
        get
        {
            return _isBox;
        }

        set
        {
            _isBox = value;
        }
    }

    public bool IsTimeBox
    {
        get
        {
            return _isTimeBox;
        }
        set
        {
            _isTimeBox = value;
        }
    }

    public bool IsLock
    {
        get
        {
            return _isLock;
        }

        set
        {
            _isLock = value;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return _isEmpty;
        }

        set
        {
            _isEmpty = value;
        }
    }

    public double OpenTime
    {
        get
        {
            return _openTime;
        }

        set
        {
            _openTime = value;
        }
    }

    private RectTransform _rt;
    private Image _icon;
    private GameObject _gunClone;
    private Tween _alphaTween, _alphaIconTween, _moveTween;
    /// <summary>
    /// The stored record for this slot. `CleanItem` and `CleanTimeBox` set level to -1. Boxes use
    /// level 0, with `boxType` 0 for a plain box and 1 for a timed box.
    /// </summary>
    private GunData _gunData = new GunData();
    /// <summary>
    /// A slot starts locked and empty until `SetLockStaus` and one of the `Init` methods run.
    /// </summary>
    private bool _isLock = true;
    private bool _isEmpty = true;
    private bool _isAutoCompund;
    private bool _isDrag;
    private GameObject _gun;
    private MainSceneController _sceneController;
    private bool _isBox;
    private bool _isTimeBox;
    /// <summary>
    /// Remaining seconds on a timed box. `UpdateTimeBox` counts it down.
    /// </summary>
    private double _openTime;

    // 保存计时宝箱的打开时间
    private TimeBoxController _timeBoxController;

    // Start is called before the first frame update
    private void Start()
    {
        _rt = GetComponent<RectTransform>();
        _initTween();
    }

    /// <summary>
    /// The tweens are created once and marked not to auto-kill, so `PlayAddGoldAni` can `Restart`
    /// them repeatedly. `OnDestroy` must kill them for the same reason. The completion callback
    /// hides the gold text once its fade reaches alpha 0.
    /// </summary>
    private void _initTween()
    {
        _alphaTween = AddGoldText.DOColor(
            new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 0f),
            1.0f
        );
        _alphaIconTween = MoneysIcon.DOColor(
            new Color(MoneysIcon.color.r, MoneysIcon.color.g, MoneysIcon.color.b, 0f),
            1.0f
        );
        _moveTween = AddGoldText.rectTransform.DOLocalMoveY(50f, 1.0f);
        _alphaTween.SetAutoKill(false);
        _moveTween.SetAutoKill(false);
        _alphaIconTween.SetAutoKill(false);

        _alphaTween.OnComplete(() => { AddGoldText.gameObject.SetActive(false); });
    }

    public void InitController(MainSceneController sceneController)
    {
        _sceneController = sceneController;
    }

    /// <summary>
    /// A locked slot is deactivated, so its `Update` and drag callbacks stop running.
    /// </summary>
    public void SetLockStaus(bool isLock)
    {
        _isLock = isLock;
        if (_isLock)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// `isBuy` is forwarded to `UpdateItem`, which adds a pop-in scale animation.
    /// </summary>
    public void InitItem(int level, bool isBuy = false)
    {
        _isEmpty = false;
        _isBox = false;
        _isTimeBox = false;
        _gunData.level = level;
        LevelText.transform.parent.gameObject.SetActive(true);
        UpdateItem(isBuy);
    }

    /// <summary>
    /// Returns the spawned box so the caller can place or animate it. `FlyBoxController` is given
    /// this slot so it can act back on it.
    /// </summary>
    public GameObject InitBox()
    {
        _isEmpty = false;
        _isBox = true;
        _isTimeBox = false;
        _gunData.level = 0;
        _gunData.boxType = 0;
        // 更新到内存
        PlayerInfoManager.Instance.ChangeData(_gunData);

        GameObject flyBox = Instantiate(BoxPrefab, GunPoint.transform);
        FlyBoxController flyBoxController = flyBox.GetComponent<FlyBoxController>();
        flyBoxController.Init(this);
        return flyBox;
    }

    /// <summary>
    /// `openTime` is stored in three places: the field, the saved record and the
    /// `TimeBoxController`. `Update` then counts the field down every frame while `_isTimeBox` is
    /// set.
    /// </summary>
    public GameObject InitTimeBox(double openTime)
    {
        _isEmpty = false;
        _isTimeBox = true;
        _gunData.level = 0;
        _openTime = openTime;
        _gunData.boxType = 1;
        _gunData.openTime = _openTime;
        // 更新到内存
        PlayerInfoManager.Instance.ChangeData(_gunData);
        // 计时宝箱是固定的
        GameObject timeBox = Instantiate(TimeBoxPrefab, GunPoint.transform);
        _timeBoxController = timeBox.GetComponent<TimeBoxController>();
        _timeBoxController.Init(this, _openTime, _sceneController);
        return timeBox;
    }

    /// <summary>
    /// 整体时间更新
    /// </summary>
    /// <param name="deltaTime">传入的差值时间</param>
    public void UpdateTimeBox(double deltaTime)
    {
        // Counting only continues while the value is at least 0, so it stops just below zero. For
        // example, 0.01 minus a 0.016 frame gives -0.006, and that value then stays fixed.
        if (_openTime >= 0)
        {
            _openTime -= deltaTime;
        }
        _gunData.openTime = _openTime;
        // 更新计时宝箱时间
        PlayerInfoManager.Instance.ChangeData(_gunData.parentId, _openTime);
        _timeBoxController?.TimeUpdate();
    }

    private void Update()
    {
        if (_isTimeBox)
        {
            UpdateTimeBox(Time.deltaTime);
        }
    }

    /// <summary>
    /// Hides the real gun while "CompundAnim" plays on the copies under `AniGunPoint1` and
    /// `AniGunPoint2`. `Upgrade` switches the animator back to "Default" and shows `GunPoint`
    /// again.
    /// </summary>
    public void PlayUpgradeAni()
    {
        GunPoint.SetActive(false);
        ItemAnimator.Play("CompundAnim", 0);
    }

    public bool Upgrade()
    {
        // 播放动画
        ItemAnimator.Play("Default", 0);
        CompundEffect.SetActive(true);
        // The merge effect is hidden 0.8 s later. The null check covers a slot destroyed within
        // that delay.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (CompundEffect)
            {
                CompundEffect.SetActive(false);
            }
        }, 0.8f);
        GunPoint.SetActive(true);
        // Level 30 is the cap. The visuals above are restored first, then the method returns false
        // without changing any data.
        if (_gunData.level + 1 > 30)
        {
            GloablCanvasManager.Instance.ShowTips("已是最高等级！");
            return false;
        }
        // 自动合成提示信息
        TutorialStepManager.Instance.showAutoCompoundDialog = true;

        AudioManager.Instance.PlayEffect(AudioName.merge, 1f);

        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.compoundGun)
        {
            GameConst.Instance.sdkManager.reportUserGuide(11, transform);
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.secondGame;
        }

        // 合并成功获得经验
        // 下一级的【合并提供的经验】
        TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_merger.ToString());
        // Experience uses the level before the increment, so merging two level-5 guns grants 10.
        // The returned flag decides which dialog opens below.
        bool addLevelExp = PlayerInfoManager.Instance.AddExperience(_gunData.level * 2);

        bool unlock = false;
        _sceneController.UpdateLevelProgress();

        _sceneController.DestoryFinger();
        _gunData.level += 1;
        // Reaching a level above the best one so far records it as the new `gunLevel` and opens
        // the unlock dialog. For levels 3 to 30 it also reports guide step 100 plus the level, so
        // level 7 reports 107.
        if (PlayerInfoManager.Instance.gunLevel < _gunData.level)
        {
            GoldPropsManager.Instance.RefrestGoldPropsData();
            unlock = true;
            PlayerInfoManager.Instance.gunLevel = _gunData.level;
            if (_gunData.level >= 3 && _gunData.level <= 30)
            {
                GameConst.Instance.sdkManager.reportUserGuide(100 + _gunData.level, transform);
            }

            _sceneController.OpenUnlockDialog(addLevelExp);

            // 更新阶段礼包按钮资源
            _sceneController.UpdatePhaseGiftButtonShow();
        }
        // The upgrade dialog opens only when no unlock dialog was shown, so the two never open
        // together.
        if (!unlock && addLevelExp)
        {
            _sceneController.OpenUpgradeDialog();
        }

        // `Invoke` finds the method by name string, so renaming `HideUpgradeEffect` breaks this
        // silently.
        Invoke("HideUpgradeEffect", 0.5f);
        UpdateItem(true);
        return true;
    }

    // 隐藏升级特效
    private void HideUpgradeEffect()
    {
        UpgradeEffectGameObject.SetActive(false);
    }

    // 隐藏生成特效
    private void HideCreatEffect()
    {
        CreatEffectGameObject.SetActive(false);
    }

    private void _updateGunAni()
    {
        // The child count is read once and GetChild(i) is destroyed each time. Destroy is deferred
        // until the end of the frame, so the children keep their indexes and none is skipped.
        int childCount1 = AniGunPoint1.childCount;
        for (int i = 0; i < childCount1; i++)
        {
            Destroy(AniGunPoint1.GetChild(i).gameObject);
        }

        int childCount2 = AniGunPoint2.childCount;
        for (int i = 0; i < childCount2; i++)
        {
            Destroy(AniGunPoint2.GetChild(i).gameObject);
        }
        // A missing prefab for the level falls back to the AK47 prefab.
        string name = ConfigManager.Instance.GetGunInfomationConfig(_gunData.level).PrefabeName;
        GameObject prefab = ResourceManager.Instance.LoadResource("MainGunItem/" + name);
        prefab = prefab ? prefab : ResourceManager.Instance.LoadResource("MainGunItem/AK47");
        Instantiate(prefab, AniGunPoint1);
        Instantiate(prefab, AniGunPoint2);
    }

    public void UpdateItem(bool isBuy = false)
    {
        // 是否显示出售提示
        if (PlayerInfoManager.Instance.gunLevel - _gunData.level >= 9 && !StorageManager.Instance.storage.sellTips)
        {
            StorageManager.Instance.storage.sellTips = true;
            _sceneController.SellTips.SetActive(true);
        }
        _updateGunAni();

        // A rebuilt slot is no longer reserved for auto-compound, so it can be dragged again.
        _isAutoCompund = false;
        LevelText.text = (_gunData.level).ToString();
        // Earnings are recomputed before the gold text and the scene total read them.
        _gunData.SetEarn();
        UpdateGoldText();
        PlayerInfoManager.Instance.ChangeData(_gunData);
        _sceneController.UpdateAllEarnings();

        if (_gun)
        {
            Destroy(_gun);
        }
        string name = ConfigManager.Instance.GetGunInfomationConfig(_gunData.level).PrefabeName;
        GameObject prefab = ResourceManager.Instance.LoadResource("MainGunItem/" + name);
        prefab = prefab ? prefab : ResourceManager.Instance.LoadResource("MainGunItem/AK47");
        _gun = Instantiate(prefab, GunPoint.transform);
        // `DragStatus` and `RecoverStatus` change the alpha of this `Image`, so they need a gun
        // built by `UpdateItem` first.
        _icon = Gun.GetComponentInChildren<Image>();
        if (!isBuy)
        {
            return;
        }

        // The gun grows to 1.4 in 0.2 s, settles back to 1.2 in 0.1 s, and the creation effect is
        // hidden 0.5 s after that.
        _gun.transform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.2f).OnComplete(() =>
        {
            _gun.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
            Invoke("HideCreatEffect", 0.5f);
        });

    }

    public void UpdateGoldText()
    {
        AddGoldText.text = "+" + EarningsManager.Instance.NumberFormat(gunData.GetEarningGoldCout());
    }

    /// <summary>
    /// Clearing saves level -1 and refreshes earnings. It then triggers a delayed auto-compound
    /// check and asks `DialManager` for the next gun.
    /// </summary>
    public void CleanItem()
    {
        _gunData.level = -1;
        PlayerInfoManager.Instance.ChangeData(_gunData);
        _sceneController.UpdateAllEarnings();
        LevelText.transform.parent.gameObject.SetActive(false);
        Destroy(_gun);
        _isEmpty = true;
        _isAutoCompund = false;
        ShowEffect(false);
        // 0.5秒后检查一次物品
        Loom.QueueOnMainThreadWithDely(() => { _sceneController.AutoCompound(); }, 0.5f);

        // 生成下一个
        DialManager.Instance.CreatGun(_sceneController);
    }

    /// <summary>
    /// Only data and flags are reset here. The box object and the earnings total are left
    /// unchanged.
    /// </summary>
    public void CleanTimeBox()
    {
        _gunData.level = -1;
        PlayerInfoManager.Instance.ChangeData(_gunData);

        _isEmpty = true;
        _isTimeBox = false;
    }
    #region 拖拽处理

    public void OnBeginDrag(PointerEventData eventData)
    {

        // All three drag callbacks share this guard, so empty, locked, box, timed-box and
        // auto-compounding slots cannot be dragged.
        if (_isEmpty || _isLock ||
            _isBox || _isAutoCompund || _isTimeBox)
        {
            return;
        }
        _isDrag = true;
        DragStatus();
        _cloneGun();
        _sceneController.ShowHighLightItem(_gunData, true);
        _sceneController.ShowSellArea(true);

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_isEmpty || _isLock ||
            _isBox || _isAutoCompund || _isTimeBox)
        {
            return;
        }
        // Maps the screen mouse position onto the plane of this slot's `RectTransform` using the
        // main camera.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(
            _rt, Input.mousePosition, Camera.main, out Vector3 globalMousePos
           );
        if (_gunClone && _gunClone.transform) _gunClone.transform.position = globalMousePos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_isEmpty || _isLock ||
            _isBox || _isAutoCompund || _isTimeBox)
        {
            return;
        }
        _isDrag = false;

        RecoverStatus();
        _sceneController.ShowHighLightItem(_gunData, false);

        // The clone is not destroyed here. `StopMove` leaves the drop to `CloneGunController`.
        if (_gunClone)
        {
            _gunClone.GetComponent<CloneGunController>().StopMove();
        }
        _sceneController.ShowSellArea(false);
        _sceneController.AutoCompound();

    }

    private void _cloneGun()
    {
        if (_gunClone != null)
        {
            Destroy(_gunClone);
        }
        // The clone is parented two levels up rather than under this slot.
        _gunClone = Instantiate(GunClonePrefab, transform.parent.parent.transform);
        _gunClone.transform.position = gameObject.transform.position;
        _gunClone.GetComponent<CloneGunController>().Init(this, _sceneController);
    }

    public void DragStatus()
    {
        _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, 0.5f);
    }
    public void RecoverStatus()
    {
        _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, 1f);
    }

    /// <summary>
    /// When the app pauses, this undoes any drag state in the same way as `OnEndDrag`. Unlike
    /// `OnEndDrag`, it destroys the clone instead of letting it resolve a drop.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {

            if (_isEmpty || _isLock || _isBox || _isAutoCompund || _isTimeBox)
            {
                return;
            }
            _isDrag = false;

            RecoverStatus();
            _sceneController.ShowHighLightItem(_gunData, false);

            if (_gunClone)
            {
                Destroy(_gunClone);
            }
            _sceneController.ShowSellArea(false);
            _sceneController.AutoCompound();
        }
    }

    #endregion

    public void PlayAddGoldAni()
    {
        // Resets the start state the tweens end away from, namely x 58 and full alpha, before
        // restarting them. The text then rises to y 50 and fades to 0 over 1 s.
        AddGoldText.rectTransform.localPosition = new Vector3(58, 0, 0);
        AddGoldText.color = new Color(AddGoldText.color.r, AddGoldText.color.g, AddGoldText.color.b, 1f);
        MoneysIcon.color = new Color(MoneysIcon.color.r, MoneysIcon.color.g, MoneysIcon.color.b, 1f);
        AddGoldText.gameObject.SetActive(true);
        _moveTween.Restart();
        _alphaTween.Restart();
        _alphaIconTween.Restart();
    }

    public void ShowEffect(bool show)
    {
        EffectGameObject.SetActive(show);
    }

    // 销毁的时候停止动画
    public void OnDestroy()
    {
        _moveTween.Kill();
        _alphaTween.Kill();
        _alphaIconTween.Kill();
    }
}
