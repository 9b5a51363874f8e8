/*
 * A lazily created singleton holding tutorial and counter state: the current tutorial step,
 * purchase, offline-reward and recruit counts, fail counts, the first-diamond and daily video
 * values, and three dialog and tip flags. Init copies saved values from StorageManager's storage
 * into the fields. The setters change only these in-memory fields, and nothing here writes back to
 * storage. Setting tutorialStep asks the registered TutorialController to choose its step UI, so
 * the controller must be assigned before step changes that should refresh the screen.
 */
using UnityEngine;

public class TutorialStepManager {
    private static TutorialStepManager _instance;
    
    
    /// <summary>
    /// Optional; when it is unset, step changes are only logged.
    /// </summary>
    private TutorialController _tutorialController;
    public TutorialController tutorialController
    {
        get { return _tutorialController; }
        set { _tutorialController = value; }
    }
    
    public static TutorialStepManager Instance
    {
        get
        {
            if (_instance==null)
            {
                _instance = new TutorialStepManager();
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Init loads this field directly, bypassing the setter, so loading saved state neither calls
    /// ChoseStepUI nor logs.
    /// </summary>
    private GameType.TutorialStep _tutorialStep;
    /// <summary>
    /// 引导步骤
    /// </summary>
    /// <value>The tutorial step.</value>
    public GameType.TutorialStep tutorialStep
    {
        set
        {
            _tutorialStep = value;
            // The UI is refreshed only when a controller has been assigned.
            if (_tutorialController)
            {
                _tutorialController.ChoseStepUI();
            }
            
            Debug.Log("步驟："+_tutorialStep.ToString());
        }
        get { return _tutorialStep; }
    }

 

    private int _tutorialBuyCount;
    /// <summary>
    /// 首冲计数
    /// </summary>
    /// <value>The tutorial buy count.</value>
    public int tutorialBuyCount
    {
        get { return _tutorialBuyCount; }
        set { _tutorialBuyCount = value; }
    }

    private int _offineGetCount;
    /// <summary>
    /// 离线奖励计数
    /// </summary>
    /// <value>The offine get count.</value>
    public int offineGetCount
    {
        get { return _offineGetCount; }
        set { _offineGetCount = value; }
    }

    private int _recruitCount;
    /// <summary>
    /// 急速转生计数
    /// </summary>
    /// <value>The recruit count.</value>
    public int recruitCount
    {
        get { return _recruitCount; }
        set { _recruitCount = value; }
    }

    /// <summary>
    /// 失败计数
    /// </summary>
    /// <value>The fail count.</value>
    private int[] _failCount;

    /// <summary>
    /// There is no setter; the array is the one Init received from storage and is returned as is,
    /// so element writes change that array. Before Init it is null.
    /// </summary>
    public int[] failCount
    {
        get
        {
            return _failCount;
        }
    }

    /// <summary>
    /// 是否第一次领取宝石
    /// </summary>
    private bool _isFirstGetDiamond;

    public bool isFirstGetDiamond
    {
        get
        {
            return _isFirstGetDiamond;
        }
        set
        {
            _isFirstGetDiamond = value;
        }
    }
    
    /// <summary>
    /// 当日通过激励视频获得钻石次数
    /// </summary>
    private int _videoGetTimes;

    public int videoGetTimes
    {
        get
        {
            return _videoGetTimes;
        }
        set
        {
            _videoGetTimes = value;
        }
    }

    /// <summary>
    /// Unlike the other values it starts true and is not loaded by Init, so it is true again
    /// whenever the singleton is created.
    /// </summary>
    private bool _showAutoCompoundDialog = true;
    public bool showAutoCompoundDialog
    {
        get
        {
            return _showAutoCompoundDialog;
        }
        set { _showAutoCompoundDialog = value; }
    }

    /// <summary>
    /// 是否已经弹出提示
    /// </summary>
    private bool _showTips = false;
    /// <summary>
    /// Like buyTips, this is not loaded by Init and starts false for each new singleton.
    /// </summary>
    public bool showTips
    {
        set
        {
            _showTips = value;
        }
        get { return _showTips; }
    }

    /// <summary>
    /// 是否购买完提示
    /// </summary>
    private bool _buyTips = false;

    public bool buyTips
    {
        set
        {
            _buyTips = value;
        }
        get { return _buyTips; }
    }

    /// <summary>
    /// Must run after StorageManager's storage is loaded. showAutoCompoundDialog, showTips and
    /// buyTips keep their defaults.
    /// </summary>
    public void Init()
    {
        _isFirstGetDiamond = StorageManager.Instance.storage.isFirstGetDiamond;
        _videoGetTimes = StorageManager.Instance.storage.videoGetTimes;
        _failCount = StorageManager.Instance.storage.failCount;
        _offineGetCount = StorageManager.Instance.storage.offineGetCount;
        _tutorialStep = StorageManager.Instance.storage.tutorialStep;
        _recruitCount = StorageManager.Instance.storage.recruitCount;
        _tutorialBuyCount = StorageManager.Instance.storage.tutorialBuyCount;
        
        
    }
}
