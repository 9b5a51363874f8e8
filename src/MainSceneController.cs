/*
 * Drives the home screen of a merge-style gun game: it builds a 12-slot grid of ItemController
 * cells, restores saved guns and boxes into it, and wires every menu button to open its dialog
 * prefab as a child of this object. Per-frame Update spawns fly boxes and timed boxes into free
 * slots, runs the idle merge hint, and stamps the last-home time into storage. Auto compound finds
 * the lowest-level pair of equal guns and animates one onto the other. Manager events subscribed
 * in OnEnable refresh gold, speed-up, auto-compound and red-point displays. Most state lives in
 * singleton managers that this controller reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainSceneController : MonoBehaviour
{
    public GameObject SellTips;
    public Text RecommendedText;
    public AirDropController airDropController;
    public Sprite EndlessSprite;
    public Text LevelText;
    public Image LevelBgFill;
    public Text EarningsText;
    public Text EaringRateText;
    public Text SpeedUpRateText;
    public Text SpeedUpTimeText;
    public Text AutoCompoundTimeText;
    public Text GoldText;
    public Text DiamondText;
    public Button PurchaseButton;
    public Button GoldPropsButton;
    public Button SpeedUpButton;
    public Button TaskButton;
    public Button DialButton;
    public Button RankButton;
    public Button SettingButton;
    public Button EquipButton;
    public Button AutoCompoundButton;
    public Button ShopButton;
    public FastBuyButtonController fastBuyButtonController;
    public Button RecruitButton;
    public Text RecruitButtonText;
    public Button EndlessButton;
    public Button SignInButton;
    public bool SpeedUpButtonVisible;
    public Button PropShopButton;
    public Button PhaseGiftButton;
    public Button OpinionButton;
    public Button MoreButton;

    public GameObject SpeedUpRedPoint;
    public GameObject AutoCompundRedPoint;
    public GameObject ShopRedPoint;
    public GameObject SignRedPoint;
    public GameObject DialRedPoint;
    public GameObject TaskRedPoint;
    public GameObject SidebarRedPoint;

    public GameObject SignInDialog;
    public GameObject EquipDialog;
    public GameObject TaskDialog;
    public GameObject RankDialog;
    public GameObject GoldPropsDialog;
    public GameObject SpeedUpDialog;
    public GameObject DialDialog;
    public GameObject AutoCompoundDialog;
    public GameObject UpgradeDialog;
    public GameObject UnlockDialog;
    public GameObject SettingDialog;
    public GameObject AboutWebView;
    public GameObject NoticeDialog;
    public GameObject BoxAni;
    public GameObject TimeBoxAni;

    public GameObject OfflineDialogDialog;

    public GameObject ShopDialog;

    public GameObject PropUnlockDialog;

    public GameObject CommonRewardDialog;

    public GameObject ItemPrefab;
    public GameObject Content;
    public GameObject AutoCompundItem;
    public GameObject Tutorial;
    public GameObject Finger;
    /// <summary>
    /// Holds the open offline-earnings dialog so a later call can destroy it before creating a new
    /// one.
    /// </summary>
    private GameObject _offlineDialogDialog;
    public GameObject OpinionDialog;
    public GameObject nativeDialog;

    /// <summary>
    /// PropViewController entries to be refreshed by UpdatePropCount.
    /// </summary>
    public List<PropViewController> propViewControllers=new List<PropViewController>();
    /// <summary>
    /// The 12 grid cells in creation order; since _initPoint gives each cell a parentId equal to
    /// its index, code below uses parentId values directly as indexes into this list.
    /// </summary>
    private List<ItemController> _pointList=new List<ItemController>();

    public ShowGunAreaController showAreaController;

    public ShowGunController showGunController;

    public CurrencyFlyEffect currencyFlyEffect;
    public Image SellArea;

    public GameObject SpeedUpAni;
    public GameObject SpeedUpEffect;
    public GameObject AutoCompoundpAni;

    public GameObject LevelTips;


    public GameObject FingerPrefab;
    private GameObject _finger;

    /// <summary>
    /// Seconds of the current idle period since the merge hint was last reset; DestoryFinger sets
    /// it back to 0.
    /// </summary>
    private float _compoundInterval;

    /// <summary>
    /// Accumulates seconds toward the next fly-box spawn; it is only advanced while gunLevel is
    /// between 3 and 6.
    /// </summary>
    private float _boxTime=0;
    /// <summary>
    /// Accumulates seconds toward the next timed-box spawn, compared against BoxInterval.
    /// </summary>
    private float _timeBoxTime=0;

    /// <summary>
    /// A single shared image, created in Start, that flies from one slot to the other during each
    /// auto compound.
    /// </summary>
    private GameObject _autoCompundItem;

    /// <summary>
    /// Countdown before the tutorial Finger object is shown again; it is reloaded from
    /// GetFingerTime when the recruit button is pressed.
    /// </summary>
    private float _fingerTime;

    /// <summary>
    /// Exposes the busy flag that AutoCompound sets, so other code can see or clear it.
    /// </summary>
    public bool autoCompund{ 
        get{return _autoCompund;}
        set{_autoCompund=value;}
    }

    private Task<bool> _syncDataTask;
    /// <summary>
    /// True while an auto-compound animation is running; it stays true for 0.3 s after the move
    /// ends, which blocks a second merge from starting in the meantime.
    /// </summary>
    private bool _autoCompund;

    public List<ItemController> PointList{
        get{return _pointList;}
    }

    private void Awake() 
    {
        AudioManager.Instance.PlayBgm(AudioName.bgm,true);
        // Starts the storage sync while the scene is loading and keeps the returned task.
        _syncDataTask=StorageManager.Instance.SyncData(false);
    }


    void OnEnable(){
         // These subscriptions must match the removals in OnDisable; otherwise the managers would
         // keep calling handlers on a controller that has been disabled or destroyed.
         EarningsManager.Instance.AddGold+=new EarningsManager.AddGoldEventHandler(_showEarningAni);
         EarningsManager.Instance.SpeedUp+=new EarningsManager.SpeedUpEventHandler(_updateSpeedTimeText);
         EarningsManager.Instance.AutoCompound+=new EarningsManager.AutoCompoundEventHandler(UpdateAutoCompoundTimeText);
         EarningsManager.Instance.UpdateEarnEvent+=_updateEarn;
         EarningsManager.Instance.UpdateRedPoint+=new EarningsManager.UpdateRedPointEventHandler(UpdateRedPoint);
         PlayerInfoManager.Instance.UnlockItem+=new PlayerInfoManager.UnlockItemEventHandler(_unlockItem);
         // When the loading image is dismissed, the about web view is shown only the first time,
         // because DispaliedAbout is set once it has been displayed.
         GloablCanvasManager.Instance.DismissLoadingImage(()=>
         {
            if(!UpdateManager.Instance.DispaliedAbout){
                AboutWebView.SetActive(true);
                UpdateManager.Instance.DispaliedAbout=true;
                }else{
                    AboutWebView.SetActive(false);
                }
         });
    }
    void OnDisable(){
     // Removes exactly the handlers added in OnEnable; new delegates for the same methods compare
     // equal, so each removal matches its addition.
     EarningsManager.Instance.AddGold-=new EarningsManager.AddGoldEventHandler(_showEarningAni);
     EarningsManager.Instance.SpeedUp-=new EarningsManager.SpeedUpEventHandler(_updateSpeedTimeText);
     EarningsManager.Instance.AutoCompound-=new EarningsManager.AutoCompoundEventHandler(UpdateAutoCompoundTimeText);
     EarningsManager.Instance.UpdateEarnEvent-=new Action(_updateEarn);
     EarningsManager.Instance.UpdateRedPoint-=new EarningsManager.UpdateRedPointEventHandler(UpdateRedPoint);
     PlayerInfoManager.Instance.UnlockItem-=new PlayerInfoManager.UnlockItemEventHandler(_unlockItem);
    }
    void Start()
    {
        // Order matters here: gold and diamond text are set first, the grid must exist
        // (_initPoint) before items are shown or compounded, and _tryRecommend runs before
        // firstHome is cleared, so the first visit to the home screen never pops a recommendation.
        LevelConfig lc = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        RecommendedText.text = "推荐" + lc.RecommendedLevel + "级枪";
        UpdateAwardManager.Instance.UpdateAwardTime();
        AddDiamond();
        AddGold();
        _initPoint();
        _initButton();
        UpdateShowItem();
        UpdateLevelProgress();
        _openOfflineEarningDialog();
        _updateTimeBox();
        _updateEaringRateText();
        _updateSpeedText();
        UpdateAutoCompoundTimeText();
        _showTutorial();
        UpdatePhaseGiftButtonShow();
        TaskManager.Instance.IsCanGetTask();
        UpdateRedPoint();
        // The auto-compound sprite is created hidden; AutoCompound does not animate while this is
        // still null.
        _autoCompundItem=Instantiate(AutoCompundItem,transform);
        _autoCompundItem.SetActive(false);
        _fingerTime=GameConst.Instance.GetFingerTime;
        // Saves the time of arriving home, in the current culture's DateTime.ToString format;
        // Update overwrites it every frame.
        StorageManager.Instance.storage.lastHomeTime=DateTime.Now.ToString();
        _tryRecommend();
        _tryUnlockDialog();
        PlayerInfoManager.Instance.firstHome=false;
        GameConst.Instance.sdkManager.canBackShowSplash();
        // The repeating native ad starts only when AuditStatus is 0 and the interval is positive,
        // first after 0.01 s and then every game_time_interval seconds.
        if(ConfigManager.Instance.AuditStatus==0 && GameConst.Instance.game_time_interval>0){
            InvokeRepeating("showNativeAd",0.01f,GameConst.Instance.game_time_interval);
        }
        
    }
    private void showNativeAd(){
        GameConst.Instance.sdkManager.showdrawfeed("time_show_ad",100,100,"Mistake",transform);
    }
    void Update()
    {
        // After the tutorial, the finger counts down once; when it reaches 0 it is clamped at 0
        // and the Finger is shown, and it stays visible until the recruit button resets the timer.
        if(TutorialStepManager.Instance.tutorialStep==GameType.TutorialStep.tutorialEnd){
            if(_fingerTime>0){
                _fingerTime-=Time.deltaTime;
                if(_fingerTime<=0){
                    _fingerTime=0;
                    Finger.SetActive(true);
                }
            }
        }
        if(TutorialStepManager.Instance.tutorialStep==GameType.TutorialStep.tutorialEnd){
            // Once 40 s have built up, CompoundTutorial is called; it always resets the interval
            // through DestoryFinger, so either the looping merge finger or the fast-buy tips
            // appear at most once per 40 s.
            _compoundInterval+=Time.deltaTime;
            if(_compoundInterval>=40f){
                if(!CompoundTutorial()){
                    fastBuyButtonController.Tips.SetActive(true);
                }
            }
        }
        // 开启生成红包时间 达到3级开启
        if(PlayerInfoManager.Instance.gunLevel>=3 && PlayerInfoManager.Instance.gunLevel<7)
        {
          // The fly-box timer only runs for gunLevel 3 to 6; outside that range it pauses at its
          // current value.
          _boxTime+=Time.deltaTime;
          // The FlyBoxConfig "time" entry is cast to int, so only whole seconds count as the
          // interval.
          if(_boxTime>= (int)GameConst.Instance.FlyBoxConfig["time"])
          {
            // The timer resets even if there is no free slot, so a full grid skips that spawn
            // rather than spawning as soon as a slot frees up.
            _boxTime=0;
            int emptyCount=GetUnActiveItem();
            if( emptyCount>0)
            {
                // GetUnActiveItem and GetEmptyPoint use different tests, so the slot lookup can
                // still return null; that case is checked below.
                GameObject emptyPoint=GetEmptyPoint();
                if(emptyPoint){
                ItemController ic=emptyPoint.GetComponent<ItemController >();
                GameObject box=ic.InitBox();
                if(box){
                  // The real box stays hidden while a separate animated copy scales up and down
                  // and then flies to it; the box is only revealed when the copy arrives and is
                  // destroyed.
                  box.SetActive(false);
                  GameObject boxAni=Instantiate(BoxAni,transform);
                  Sequence seq=DOTween.Sequence();
                  seq.SetTarget(boxAni);
                  // Steps: scale to 1.8 over 0.2 s, then to 1.5 over 0.2 s; on completion, shrink
                  // to 1 and move to the box over 0.3 s at the same time.
                  seq.Append(boxAni.transform.DOScale(1.8f,0.2f)).AppendInterval(0).Append(boxAni.transform.DOScale(1.5f,0.2f)).OnComplete(()=>{
                      boxAni.transform.DOScale(1f,0.3f);
                      boxAni.transform.DOMove(box.transform.position,0.3f).OnComplete(()=>{
                      Destroy(boxAni);
                      box.SetActive(true);
                      });
                      // The sequence is killed in its own completion callback, which does not
                      // affect the separate scale and move tweens started just before.
                      seq.Kill();
                  });
                }
                }
            }
          }
        }

        //开启计时礼盒逻辑
        if(PlayerInfoManager.Instance.gunLevel >= ConfigManager.Instance.extraRewardInfomation.BoxLevel)
        {
          // Timed boxes begin once gunLevel reaches the configured BoxLevel, and from then on the
          // timer runs every frame.
          _timeBoxTime+=Time.deltaTime;

          if(_timeBoxTime>= ConfigManager.Instance.extraRewardInfomation.BoxInterval)
          {
            //归零计时
              _timeBoxTime=0;
            int emptyCount=GetUnActiveItem();
            // At most one timed box exists on the grid; a new one is placed only when
            // GetTimeBoxCount is 0 and a slot is free.
            int timeBoxCount=GetTimeBoxCount();
            if( emptyCount>0 )
            {
                  if(timeBoxCount<=0){
                GameObject emptyPoint=GetEmptyPoint();
                if(emptyPoint){
                ItemController ic=emptyPoint.GetComponent<ItemController >();
                // The new box is created with the configured BoxTimeout, and it uses the same
                // hidden-box fly-in animation as the fly box above.
                GameObject timeBox=ic.InitTimeBox(ConfigManager.Instance.extraRewardInfomation.BoxTimeout);
                if(timeBox){
                  timeBox.SetActive(false);
                  GameObject timeBoxAni=Instantiate(TimeBoxAni,transform);
                  Sequence seq=DOTween.Sequence();
                  seq.SetTarget(timeBoxAni);
                  seq.Append(timeBoxAni.transform.DOScale(1.8f,0.2f)).AppendInterval(0).Append(timeBoxAni.transform.DOScale(1.5f,0.2f)).OnComplete(()=>{
                      timeBoxAni.transform.DOScale(1f,0.3f);
                      timeBoxAni.transform.DOMove(timeBox.transform.position,0.3f).OnComplete(()=>{
                      Destroy(timeBoxAni);
                      timeBox.SetActive(true);
                      });
                      seq.Kill();
                  });
                }
            }
            }
            }
          }
        }

        // Refreshing this every frame keeps the stored last-home time current, so the elapsed-time
        // logic in the managers has an up-to-date stamp.
        StorageManager.Instance.storage.lastHomeTime=DateTime.Now.ToString();
    }

    private void _tryRecommend()
    {
        // Shows at most one recommendation per home visit, never on the first visit, and only once
        // the gate level is above 3.
        if(PlayerInfoManager.Instance.firstHome){
            return;
        }
        if(PlayerInfoManager.Instance.gateLevel<=3){
            return;
        }
        // The phase gift is recommended once: the flag is cleared before the dialog opens, and
        // this happens only when some gift is pending, meaning the gun has reached a level above
        // the last claimed gift level.
        if(PlayerInfoManager.Instance.recommendPhaseGift){
            int pl=PlayerInfoManager.Instance.phaseGiftLevel;
            bool visible=false;
            foreach (var giftInfomation in ConfigManager.Instance.giftInfomationConfig)
            {
                if(pl<giftInfomation.Level && PlayerInfoManager.Instance.gunLevel>=giftInfomation.Level){
                    visible=true;
                    break;
                }

            }

            if(visible){
                PlayerInfoManager.Instance.recommendPhaseGift=false;
                _onClickPhaseGiftButton();
            return;
            }
        }
        // Only reached when no phase gift was shown; the sign-in dialog opens once when cantSignIn
        // is false, and its flag is then cleared.
        if(PlayerInfoManager.Instance.recommendSigninGift){
            if(!SignInManager.Instance.cantSignIn){
                PlayerInfoManager.Instance.recommendSigninGift=false;
                _onClickSignInButton();
            return;
            }
        }
    }

    private void _tryUnlockDialog()
    {
        // preLevel is set to the gate level when a game starts, so if the gate level has not gone
        // past it, nothing was unlocked and the unlock marker is just brought in line.
        if(PlayerInfoManager.Instance.preLevel>=PlayerInfoManager.Instance.gateLevel){
            PlayerInfoManager.Instance.propUnlockLevel = PlayerInfoManager.Instance.gateLevel;
            return;
        }
        // Scans props from the highest index down and opens a dialog only for the first prop whose
        // unlock gate lies in the range above propUnlockLevel and at or below gateLevel.
        for (int i = PlayerInfoManager.Instance.propCountList.Count - 1; i >= 0; i--)
        {
            // For example, with propUnlockLevel 5 and gateLevel 8, a prop with UnlockGateLevel 7
            // matches and one with 9 does not.
            if (PlayerInfoManager.Instance.propUnlockLevel < ConfigManager.Instance.GetPropInfomationConfig(i).UnlockGateLevel && PlayerInfoManager.Instance.gateLevel >= ConfigManager.Instance.GetPropInfomationConfig(i).UnlockGateLevel)
            {
                var op = Instantiate(PropUnlockDialog, transform).GetComponent<PropUnlockDialogController>();
                op.Init(i);
                // Moving the marker up to gateLevel means props unlocked by the same advance are
                // not shown again on a later visit; if no prop matched, the marker is left
                // unchanged.
                PlayerInfoManager.Instance.propUnlockLevel = PlayerInfoManager.Instance.gateLevel;
                break;
            }
        }

    }

    private void _updateRecommendedText(){
        LevelConfig lc = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
         // The recommendation text is hidden once the showcased gun's level reaches the level's
         // RecommendedLevel.
         if(PlayerInfoManager.Instance.showGunData.level>=lc.RecommendedLevel){
            RecommendedText.gameObject.SetActive(false);
        }else{
            RecommendedText.gameObject.SetActive(true);
        }
    }
    private void _initButton(){
        // Gate levels of 100 or more are formatted without the spaces around the number, which
        // keeps the label shorter.
        RecruitButtonText.text="第 "+PlayerInfoManager.Instance.gateLevel+" 关";
        if(PlayerInfoManager.Instance.gateLevel>=100){
            RecruitButtonText.text="第"+PlayerInfoManager.Instance.gateLevel+"关";
        }
         InitFastBuyButton();
        RecruitButton.onClick.AddListener(_onClickRecruitButton);
        // Once the gate level reaches the endless "limit" option, the endless button switches to
        // EndlessSprite; the click handler checks the same limit.
        if(PlayerInfoManager.Instance.gateLevel>=(int)GameConst.Instance.GetEndlessOption["limit"]){
            EndlessButton.gameObject.GetComponent<Image>().sprite=EndlessSprite;
        }
        EndlessButton.onClick.AddListener(_onClickEndlessButton);
        ShopButton.onClick.AddListener(_onClickShopButton);
        SignInButton.onClick.AddListener(_onClickSignInButton);
        AutoCompoundButton.onClick.AddListener(()=>{
            OnClickAutoCompoundButton();
        });
        EquipButton.onClick.AddListener(_onClickEquipButton);
        SettingButton.onClick.AddListener(_onClickSettingButton);
        DialButton.onClick.AddListener(_onClickDialButton);
        TaskButton.onClick.AddListener(_onClickTaskButton);
        SpeedUpButton.onClick.AddListener(_onClickSpeedUpButton);
        GoldPropsButton.onClick.AddListener(()=>{
            OnClickGoldPropsButton();
        });
        PurchaseButton.onClick.AddListener(_onClickPurchaseButton);
        RankButton.onClick.AddListener(_onClickRankButton);
        PropShopButton.onClick.AddListener(_onClickPropShopButton);
        PhaseGiftButton.onClick.AddListener(_onClickPhaseGiftButton);
        OpinionButton.onClick.AddListener(_onClickOpinionButton);
        MoreButton.onClick.AddListener(_onClickMoreButton);
        // Visibility rules: the speed-up button follows the inspector flag, MoreButton and
        // OpinionButton need their GameConst switches to be exactly 1, and RankButton hides
        // whenever AuditStatus is 1 or more.
        SpeedUpButton.gameObject.SetActive(SpeedUpButtonVisible);
        if(GameConst.Instance.jump_moregame_show!=1){
            MoreButton.gameObject.SetActive(false);
        }
        if(GameConst.Instance.kefu_is_open!=1){
            OpinionButton.gameObject.SetActive(false);
        }
        if(ConfigManager.Instance.AuditStatus>=1){
            RankButton.gameObject.SetActive(false);
        }
    }

    private void _onClickOpinionButton()
    {
        Instantiate(OpinionDialog,transform).GetComponent<OpinionDialogController>();
    }
    private void _onClickMoreButton()
    {
        GameConst.Instance.sdkManager.openMoreGame();
    }

    private void _onClickPhaseGiftButton()
    {
        // Unlike UpdatePhaseGiftButtonShow, this loop does not break, so it keeps the last pending
        // gift in config order.
        int pl=PlayerInfoManager.Instance.phaseGiftLevel;
        int index=-1;
        foreach (var giftInfomation in ConfigManager.Instance.giftInfomationConfig)
        {
            if(pl<giftInfomation.Level && PlayerInfoManager.Instance.gunLevel>=giftInfomation.Level){
                // For example, with phaseGiftLevel 5, gunLevel 12 and gift levels 10, 12 and 15,
                // both 10 and 12 qualify and the index of the level-12 entry is used.
                index=ConfigManager.Instance.giftInfomationConfig.IndexOf(giftInfomation);
            }
        }
        // No pending gift means the button is out of date, so it is refreshed (hidden) instead of
        // opening a dialog.
        if(index<0){
            UpdatePhaseGiftButtonShow();
            return;
        }

            Instantiate(CommonRewardDialog,transform).GetComponent<CommonRewardDialogController>().Init(ConfigManager.Instance.giftInfomationConfig[index].Items,this,false,false,ConfigManager.Instance.giftInfomationConfig[index].Name,ConfigManager.Instance.giftInfomationConfig[index].Level,false,"gift",true,false);

    }

    private void _onClickPropShopButton()
    {
        // Before the prop shop opens, the SDK's auto feed is shown if checkShowAutoFeed allows it;
        // StartTab(2) then selects a tab of the shared shop dialog.
        if(GameConst.Instance.sdkManager.checkShowAutoFeed()){
            GameConst.Instance.sdkManager.autoJumpFeed();
        }
        var shop=Instantiate(ShopDialog,transform).GetComponent<ShopController>();
        shop.InitSceneController(this);
        shop.StartTab(2);
    }
    private void _onClickPurchaseButton()
    {
    }

    private void _onClickRankButton()
    {
        Instantiate(RankDialog,transform).GetComponent<RankDialogController>().Init(this);
    }
    /// <summary>
    /// autoOpen is passed to the dialog's Init; the tutorial and other callers can use it to open
    /// the dialog in that mode.
    /// </summary>
    public void OnClickGoldPropsButton(bool autoOpen=false)
    {
        if(GameConst.Instance.sdkManager.checkShowAutoFeed()){
            GameConst.Instance.sdkManager.autoJumpFeed();
        }
        Instantiate(GoldPropsDialog,transform).GetComponent<GoldPropsDialogController>().Init(this,autoOpen);
    }

    private void _onClickSpeedUpButton()
    {
        // Opening the speed-up dialog clears its red point in the manager and immediately updates
        // all the red-point views.
        if(RedPointManager.Instance.speedUpRedPoint){
            RedPointManager.Instance.speedUpRedPoint=false;
            UpdateRedPoint();
        }
        Instantiate(SpeedUpDialog,transform).GetComponent<SpeedUpDialogController>().Init(this);
    }

    private void _onClickTaskButton()
    {
        Instantiate(TaskDialog,transform).GetComponent<TaskViewController>().Init(this);
    }

    private void _onClickDialButton()
    {
        if(RedPointManager.Instance.dialRedPoint){
            RedPointManager.Instance.dialRedPoint=false;
            UpdateRedPoint();
        }
        Instantiate(DialDialog,transform).GetComponent<DialDialogController>().Init(this);
    }

    private void _onClickSettingButton()
    {
        Instantiate(SettingDialog,transform).GetComponent<SettingViewController>().Init(this);
    }

    private void _onClickEquipButton()
    {
        Instantiate(EquipDialog,transform).GetComponent<EquipDialogController>().Init(this);
    }
    /// <summary>
    /// Public so other code can open it; as with speed-up and dial, the red point is cleared first.
    /// </summary>
    public void OnClickAutoCompoundButton(bool autoOpen=false)
    {
        if(RedPointManager.Instance.autoCompundRedPoint){
            RedPointManager.Instance.autoCompundRedPoint=false;
            UpdateRedPoint();
        }
        Instantiate(AutoCompoundDialog,transform).GetComponent<AutoCompoundDialogController>().Init(this,autoOpen);
    }

    private void _onClickShopButton()
    {
        if(GameConst.Instance.sdkManager.checkShowAutoFeed()){
            GameConst.Instance.sdkManager.autoJumpFeed();
        }
        Instantiate(ShopDialog,transform).GetComponent<ShopController>().InitSceneController(this);
    }
    private void _onClickRecruitButton()
    {
        // The tutorial is marked finished when the second game is started from here.
        if(TutorialStepManager.Instance.tutorialStep==GameType.TutorialStep.secondGame){
            TutorialStepManager.Instance.tutorialStep=GameType.TutorialStep.tutorialEnd;
        }
        Finger.SetActive(false);
        _fingerTime=GameConst.Instance.GetFingerTime;
        AudioManager.Instance.StopBgm();
        // Recording the gate level before loading the game lets _tryUnlockDialog, on the next home
        // visit, tell whether a new gate was reached.
        PlayerInfoManager.Instance.preLevel=PlayerInfoManager.Instance.gateLevel;
        GloablCanvasManager.Instance.LoadScene("GameScene");
        // This check runs after LoadScene has been requested, and it reports guide step 2 only
        // while still in the first-game tutorial step.
        if(TutorialStepManager.Instance.tutorialStep==GameType.TutorialStep.fistGame){
        GameConst.Instance.sdkManager.reportUserGuide(2,transform);}
    }
    private void _onClickEndlessButton()
    {
        // When AuditStatus is 1 or more, this button starts endless mode, which needs the gate
        // limit and a positive endlessCount (decremented per entry); when AuditStatus is 0 it
        // opens the rank dialog instead.
        if(ConfigManager.Instance.AuditStatus>=1){
            if(PlayerInfoManager.Instance.gateLevel>=(int)GameConst.Instance.GetEndlessOption["limit"]){
                if(PlayerInfoManager.Instance.endlessCount>0){
                    PlayerInfoManager.Instance.endlessCount--;
                    AudioManager.Instance.StopBgm();
                    GloablCanvasManager.Instance.LoadScene("EndlessScene");
                }else{
                    GloablCanvasManager.Instance.ShowTips("今日无尽模式次数已达上限");
                }
            }
            else{
                GloablCanvasManager.Instance.ShowTips("闯关模式达到"+GameConst.Instance.GetEndlessOption["limit"]+"关开启");

            }   
        }else{
            _onClickRankButton();
        }
    }

    public void InitFastBuyButton()
    {
        // Asks FastBuyManager for a gun level and hands it to the fast-buy button together with
        // this controller.
        int gunLevel = FastBuyManager.Instance.Buy();
        fastBuyButtonController.Init(gunLevel,this);
    }

    public void UpdateShowItem(){
         // Level -1 marks no showcased gun, and then nothing is updated.
         if (PlayerInfoManager.Instance.showGunData.level == -1)
            {
                return;
            }
            // The selected gun level is set before InitGun and ShowLevelText, which then read the
            // selection.
            PlayerInfoManager.Instance.currentSelectGunLevel = PlayerInfoManager.Instance.showGunData.level;
            showGunController.InitGun();
            showAreaController.ShowLevelText();
            _updateRecommendedText();
    }
    public void UpdatePhaseGiftButtonShow(){
        int pl=PlayerInfoManager.Instance.phaseGiftLevel;
        bool visible=false;
        foreach (var giftInfomation in ConfigManager.Instance.giftInfomationConfig)
        {
            // The button is shown if at least one configured gift level is above the claimed
            // phaseGiftLevel and at or below gunLevel; LevelTips shows whenever the button is
            // hidden.
            if(pl<giftInfomation.Level &&PlayerInfoManager.Instance.gunLevel>=giftInfomation.Level){
                visible=true;
                break;
            }
        }
        PhaseGiftButton.gameObject.SetActive(visible);
        LevelTips.SetActive(!visible);
    }


    /// <summary>
    /// Places the new gun in the first unlocked empty slot in grid order and then tries an auto
    /// compound; it returns false and shows a full-grid tip when none is free.
    /// </summary>
    public bool CreatNewItem(int level)
    {
        bool isNull=true;
        foreach (var item in _pointList)
        {
            if(!item.IsLock){
                if (item.IsEmpty)
                {
                    isNull = false;
                    item.InitItem(level,true);
                    AutoCompound();
                    break;
                }
            }
            
        }
        if (isNull)
        {
            GloablCanvasManager.Instance.ShowTips("空位已满，请先合成或回收枪械");
            return false;
        }else{
            return true;
        }

    }
    
    // 实例化点位
    private void _initPoint(){
        // lockIndex is the last unlocked slot. For example, lockCount 3 gives lockIndex 8, so
        // slots 0 to 8 are unlocked and slots 9 to 11 are created locked.
        int lockIndex=12-PlayerInfoManager.Instance.lockCount-1;
        for (int i = 0; i < 12; i++)
        {
            var itemController=Instantiate(ItemPrefab,Content.transform).GetComponent<ItemController>() ;
            itemController.gunData.parentId=i;
            itemController.gunData.level=-1;
            // Each slot is given its parentId and empty level -1 before the lock state and
            // controller are set.
            bool isLock=i>lockIndex?true:false;
            itemController.SetLockStaus(isLock);
            itemController.InitController(this);
            _pointList.Add(itemController);
        }
        // Only the unlocked slots are placed with the grid layout; locked slots keep their prefab
        // position.
        List<Vector3> poses=GetPointPos(lockIndex+1);
        for (int j = 0; j < lockIndex+1; j++)
        {
            _pointList[j].gameObject.GetComponent<RectTransform>().localPosition=poses[j];
        }
        // Saved guns are restored only after all 12 slots exist, because _initItem indexes them by
        // parentId.
        _initItem();
    }
    private void _unlockItem(){
        // Handles the unlock event by laying out the first 12 minus lockCount slots again and
        // unlocking each of them; the rest stay locked.
        int unlockCount=12-PlayerInfoManager.Instance.lockCount;
        List<Vector3> poses=GetPointPos(unlockCount);
        for (int j = 0; j < unlockCount; j++)
        {
            _pointList[j].gameObject.GetComponent<RectTransform>().localPosition=poses[j];
            _pointList[j].SetLockStaus(false);
        }
    }

    /// <summary>
    /// Counts unlocked slots at level -1; boxes use level 0, so slots holding boxes are not
    /// counted.
    /// </summary>
    public int GetUnActiveItem(){
        int count=0;
        foreach(var controller in PointList){
            // A slot counts only when it is both at level -1 and unlocked.
            if(controller.gunData.level==-1 && controller.IsLock==false){
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Counts every slot whose IsTimeBox is set; the spawner in Update uses this to keep at most
    /// one timed box.
    /// </summary>
    public int GetTimeBoxCount(){
        int count=0;
        foreach(var controller in PointList){
            if(controller.IsTimeBox){
                count++;
            }
        }
        return count;
    }
    


    private void _initItem(){
        // A null or empty saved list leaves every slot empty.
        if(PlayerInfoManager.Instance.gunDataList==null || PlayerInfoManager.Instance.gunDataList.Count==0){
            return;
        }
     foreach (GunData gd in PlayerInfoManager.Instance.gunDataList)
     {
         if(gd.level==-1){
             continue;
         }
         // Level 0 means a box: boxType 0 restores a fly box, and any other value restores a timed
         // box with its saved openTime.
         if(gd.level==0){
              if(gd.boxType==0){
                 _pointList[gd.parentId].InitBox();
              }else{
                  _pointList[gd.parentId].InitTimeBox(gd.openTime);
              }
             continue;
         }
         // Saved levels above 30 are clamped to 30, the top level that _findCompound also stops
         // merging at.
         if(gd.level>30){
            gd.level=30;
         }
            _pointList[gd.parentId].InitItem(gd.level,false);
     }
    }
    private void _showEarningAni(int id){
        // The event id is a slot index; ids past the end of the list are ignored, and AddGold with
        // no amount only redraws the gold text.
        if(id>_pointList.Count-1){
            return;
        }
        _pointList[id].PlayAddGoldAni();
        AddGold();

    }


    
    /// <summary>
    /// Adds count (0 by default, which just refreshes the text) to the player's gold and shows it
    /// through NumberFormat.
    /// </summary>
    public void AddGold(double count = 0)
    {
        PlayerInfoManager.Instance.gold += count;
        GoldText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.gold);
    }
    public void UpdatePropCount(){

        foreach (var vc in propViewControllers)
        {
            vc.UpdateCount();
        }
    }
    /// <summary>
    /// Same pattern as AddGold, for diamonds.
    /// </summary>
    public void AddDiamond(int count = 0)
    {
            PlayerInfoManager.Instance.diamond += count;
           DiamondText.text = EarningsManager.Instance.NumberFormat(PlayerInfoManager.Instance.diamond);
    }


    //高亮其他同级枪械
    public void ShowHighLightItem(GunData  data,bool show){
        // Showing highlights every other slot at the dragged gun's level that is not part of an
        // auto compound; hiding clears every slot except the source.
        if(show){
            foreach (var item in _pointList)
            {
                if(item.gunData.level== data.level && 
                   item.gunData.parentId!=data.parentId &&
                   !item.isAutoCompound){
                       item.ShowEffect(true);
                   }
            }
        }else{
            foreach (var item in _pointList)
            {
                if(item.gunData.parentId!=data.parentId){
                       item.ShowEffect(false);
                   }
            }
        }
    }

    //刷新等级进度条
    public void UpdateLevelProgress()
    {
        // experienceList is indexed by playerLevel minus 1, and the index is clamped to the last
        // entry once the player level goes past the list.
        LevelText.text=PlayerInfoManager.Instance.playerLevel.ToString();
        int level=PlayerInfoManager.Instance.playerLevel-1;
        // For example, with three entries, playerLevel 4 or more uses index 2.
        if(PlayerInfoManager.Instance.playerLevel>=PlayerInfoManager.Instance.experienceList.Count+1){
            level=PlayerInfoManager.Instance.experienceList.Count-1;
        }
        int lower=0;
        if(level!=0){
            lower =PlayerInfoManager.Instance.experienceList[level-1];
        }
        // Fill is progress between the previous threshold and the next. For example, with list
        // [100, 250, 450] and playerLevel 3, lower is 250 and total is 200, so 300 experience
        // gives 50/200 = 0.25.
        float diff=PlayerInfoManager.Instance.experience-lower;
        int total=PlayerInfoManager.Instance.experienceList[level]-lower;
        LevelBgFill.fillAmount=diff/total;
    }
    //刷新总收益
    public void UpdateAllEarnings()
    {

        // Shows the manager's total earnings per second with a "/S" suffix.
        double earnings = EarningsManager.Instance.GetAllEarnings();
        EarningsText.text = EarningsManager.Instance.NumberFormat(earnings)+"/S";

    }
    public void AutoCompound()
    {
        // Runs only while auto-compound time remains and no other merge animation is in progress.
        if(EarningsManager.Instance.autoCompoundTime<=0 || _autoCompund){
            return;
        }
        List<int> compoundList=_findCompound();
        if(compoundList==null){
            return;
        }
        // If the user is dragging either gun, the merge is skipped for now.
        if(PointList[compoundList[0]].isDrag || PointList[compoundList[1]].isDrag){
            return ;
        }
        // The busy flag and both slots' isAutoCompound flags are set before the animation; the
        // flags keep ShowHighLightItem from highlighting these guns.
        _autoCompund=true;
        PointList[compoundList[0]].isAutoCompound=true;
        PointList[compoundList[1]].isAutoCompound=true;
        if(_autoCompundItem==null){
            return;
        }
        RectTransform rm=_autoCompundItem.GetComponent<RectTransform>();
        // The flying sprite copies the source gun's rotation, size and icon, and it starts at the
        // second slot.
        RectTransform move=PointList[compoundList[0]].Gun.GetComponent<RectTransform>();
        RectTransform activeTransForm=GetComponent<RectTransform>();
        rm.localRotation=move.localRotation;
        rm.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,move.sizeDelta.x);
        rm.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,move.sizeDelta.y);
        _autoCompundItem.GetComponent<Image>().sprite=PointList[compoundList[0]].icon.sprite;
        Vector3 pos=PointList[compoundList[0]].gameObject.GetComponent<RectTransform>().position;
        Vector3 pos1=PointList[compoundList[1]].gameObject.GetComponent<RectTransform>().position;
        rm.position=pos1;
        _autoCompundItem.SetActive(true);
        // Slot 1 is put into its drag state while its copy flies to slot 0 over 0.2 s.
        PointList[compoundList[1]].DragStatus();
        // On arrival, slot 1 is cleared, slot 0 plays its upgrade animation, and the busy flag is
        // released 0.3 s later through Loom.
        rm.DOMove(pos,0.2f).OnComplete(()=>{
            PointList[compoundList[1]].CleanItem();
            PointList[compoundList[0]].PlayUpgradeAni();
            _autoCompundItem.SetActive(false);
            Loom.QueueOnMainThreadWithDely(()=>{
                _autoCompund=false;
            },0.3f);
        });
    }
    public List<Vector3> GetPointPos(int cout)
    {
        // Returns the local centers for cout slots inside a 750 by 510 base area with 168 by 158
        // cells and 10/20 gaps; rows are laid out top to bottom with negative y.
        RectTransform pr=Content.GetComponent<RectTransform>();
        int spaceX=10;
        int spaceY=20;
        int itemX=168;
        int itemY=158;
        int baseW=750;
        int baseH=510;
        // offsetH is how much taller the container is than 510; half of it shifts every row down,
        // which keeps the grid vertically centered.
        int offsetH=(int)pr.rect.height-baseH;

        //对应的行和列
        int lineX=2;
        int lineY=2;
        //空出来的行
        int emptyLine=0;
        // Four or fewer slots use a 2 by 2 grid. Otherwise there are 3 rows, with 3 columns above
        // 9 slots, and emptyLine is the number of top rows that get one extra column.
        if(cout>4){
            lineY=3;
            // For example, 8 slots gives 2 columns and emptyLine 2, so 3+3+2 = 8; 10 slots gives
            // 4+3+3; 12 gives three rows of 4. Five slots gives 6 positions, and callers use only
            // the first cout.
            lineX=cout>9?3:2;
            emptyLine=cout-(lineY*lineX);
            emptyLine=emptyLine<=0?0:emptyLine;
        }

        int emptyLineX=lineX+1;
        // For 2 columns: (750 - (336 + 10)) * 0.5 = 202, so the centers are 286 and 464, symmetric
        // about 375.
        float basePointX=(baseW-(itemX*lineX+(lineX-1)*spaceX))*0.5f;
        // With 3 rows and offsetH 0 this is (510 - 514) * -0.5 = 2, so row 0 is centered at y = 2
        // - 79 = -77 and each row below is 178 lower.
        float basePointY=(baseH-(itemY*lineY+(lineY-1)*spaceY)+offsetH)*-0.5f;
        //空出来的偏移值
        float emptyOffsetX=(baseW-(itemX*emptyLineX+(emptyLineX-1)*spaceX))*0.5f;
        List<Vector3> positions=new List<Vector3>();
        //先排列空行
        for (int i = 0; i < emptyLine; i++)
        {
            // Wider rows use their own left offset; for 3 columns it is 113, giving centers 197,
            // 375 and 553.
            for (int j = 0; j < emptyLineX; j++)
            {
                 float x=emptyOffsetX+j*(spaceX+itemX)+itemX*0.5f;
                 float y=basePointY-i*(spaceY+itemY)-itemY*0.5f;
                 Vector3 v3=new Vector3(x,y,0);
                 positions.Add(v3);
            }
        }
        // The normal rows continue the row index after the wider rows, so all rows share one
        // vertical spacing.
        for (int i = emptyLine; i < lineY; i++)
        {
            for (int j = 0; j < lineX; j++)
            {
                 float x=basePointX+j*(spaceX+itemX)+itemX*0.5f;
                 float y=basePointY-i*(spaceY+itemY)-itemY*0.5f;
                 Vector3 v3=new Vector3(x,y,0);
                 positions.Add(v3);
            }
        }
        return positions;
    }

    private void _updateEarn(){
        foreach (var item in PointList)
        {
            // Every non-empty slot, including boxes at level 0, recomputes its earnings and text
            // before the totals and the rate label are refreshed.
            if(item.gunData.level!=-1){
                item.gunData.SetEarn();
                item.UpdateGoldText();
            }
        }
        UpdateAllEarnings();
        _updateEaringRateText();
    }

    // 显示离线收益框
     private void _openOfflineEarningDialog(){
        // The dialog opens only when the manager flags it and the offline earnings are positive;
        // any existing instance is destroyed first so two never stack.
        if(EarningsManager.Instance.ShowEarningsTips){
            double earnings=EarningsManager.Instance.GetLastOfflineEarnings();
            if(earnings>0){
                if(_offlineDialogDialog!=null){
                    Destroy(_offlineDialogDialog);
                }
                _offlineDialogDialog=Instantiate(OfflineDialogDialog,transform);
                _offlineDialogDialog.GetComponent<OfflineDialogController>().Init(earnings,this);
            }
        }
     }

     //显示计时礼盒时间
     private void _updateTimeBox(){
         // The time since the last home visit is passed to each timed box, so its countdown
         // accounts for time spent away.
         double diff=EarningsManager.Instance.GetHomeTimeDiffer();
         foreach (var item in _pointList)
         {
             if(item.IsTimeBox){
                 item.UpdateTimeBox(diff);
             }
         }
     }

     //获取一个空位
     public GameObject GetEmptyPoint(){
         // Returns the first unlocked slot holding no box and at level 0 or below, or null when
         // there is none.
         GameObject gb=null;
         foreach (var item in _pointList)
         {
             if(!item.IsTimeBox && !item.IsLock && !item.IsBox &&item.gunData.level<=0){
                 gb=item.gameObject;
                 return gb;
             }
         }
         return gb;
     }
     public void OpenUpgradeDialog()
     {
              Instantiate(UpgradeDialog,transform).GetComponent<UpgradeDialogController>().Init(this);
     }
     public void OpenUnlockDialog(bool upgrade)
     {
          Instantiate(UnlockDialog,transform).GetComponent<UnlockDialogController>().Init(this,upgrade);
     }

     private void _onClickSignInButton(){
         Instantiate(SignInDialog,transform).GetComponent<SignInController>().init(this);
     }
     public void OpenNoticeDailog(){
        // The notice opens only when a version is known and AuditStatus is 0.
        if(UpdateManager.Instance.Version!=null && ConfigManager.Instance.AuditStatus==0){
         Instantiate(NoticeDialog,transform);
        }
     }

    /// <summary>
    /// gainGate and gainsBonus are both multipliers, so gainGate 1.2 and gainsBonus 1.5 show +70%.
    /// </summary>
    private void _updateEaringRateText(){
        // The result is a float, so it is concatenated in its default string form.
        float rate=(PrivilegeManager.Instance.gainGate-1)*100f+(PrivilegeManager.Instance.gainsBonus-1)*100f;
        EaringRateText.text="+"+rate+"%";
    }
    private void _updateSpeedText(){
        if(EarningsManager.Instance.IsSpeedUp){
            // The rate is the reciprocal of GetSpeedRate as a percent; for example, GetSpeedRate
            // 0.5 shows +200%.
            float rate=(1f/GameConst.Instance.GetSpeedRate)*100f;
        SpeedUpRateText.text="+"+rate+"%";
        }else{
            SpeedUpRateText.text="+100%";
            // When not sped up, the rate label reads +100%, the time label shows the multiplier (2
            // for a rate of 0.5), and the speed effect is hidden.
            SpeedUpTimeText.text="加速X"+(1f/GameConst.Instance.GetSpeedRate);
            SpeedUpEffect.SetActive(false);
        }
    }

    private void _updateSpeedTimeText(string time)
    {
        // Called by the SpeedUp event with a formatted remaining time; it colors that time, turns
        // on the effect if needed, and redraws the rate.
        SpeedUpTimeText.text="<color=#FFF71D>"+time+"</color>";
        if(!SpeedUpEffect.activeSelf){
        SpeedUpEffect.SetActive(true);
        }
        _updateSpeedText();
    }

    public void UpdateAutoCompoundTimeText(){
        // Only exactly 0 shows the plain label; any other value is formatted by ChangeTimeToShow
        // and colored.
        if(EarningsManager.Instance.autoCompoundTime==0){
            AutoCompoundTimeText.text="自动合成";
        }else{
        string time=EarningsManager.Instance.ChangeTimeToShow(EarningsManager.Instance.autoCompoundTime);
        AutoCompoundTimeText.text="<color=#FFF71D>"+time+"</color>";
        }

    }

    public void ShowSellArea(bool show){
        if(show){
        // The sell area fades to full opacity and grows to 1.1 scale over 0.5 s; when hidden it
        // returns to half opacity and normal scale.
        SellArea.DOFade(1f,0.5f);
        SellArea.gameObject.transform.DOScale(new Vector3(1.1f,1.1f,1.1f),0.5f);
        }else{
            SellArea.DOFade(0.5f,0.5f);
            SellArea.gameObject.transform.DOScale(Vector3.one,0.5f);
        }
    }


    private List<int> _findCompound(){
        Dictionary<int,List<int>> levelByID=new Dictionary<int, List<int>>();
        foreach (var item in PointList)
        {
            // Groups the parentIds of slots holding guns by level, skipping empty slots (-1) and
            // boxes (0), in PointList order.
            if(item.gunData.level!=-1 && item.gunData.level!=0){
                if(!levelByID.ContainsKey(item.gunData.level)){
                    List<int> li=new List<int>();
                    levelByID.Add(item.gunData.level,li);
                }
                levelByID[item.gunData.level].Add(item.gunData.parentId);
            }
        }
        // Walks the levels in ascending order and returns the whole id list for the first level
        // with two or more guns below 30; callers use only its first two entries.
        foreach (var item in levelByID.OrderBy(o=>o.Key).ToDictionary(o=>o.Key,p=>p.Value))
        {
            // For example, two level-4 guns and three level-2 guns return the level-2 list;
            // level-30 pairs are never returned.
            if(item.Value.Count>=2 && item.Key<30){
                return item.Value;
            }
        }
        return null;
    }


    //显示教程二
    private void _showTutorial()
    {
        
        // The tutorial controller is registered with the manager before Init runs, so it can
        // already be reached through the manager while initializing.
        if(TutorialStepManager.Instance.tutorialStep!=GameType.TutorialStep.tutorialEnd){
           GameObject gb=Instantiate(Tutorial,transform);
           TutorialStepManager.Instance.tutorialController=gb.GetComponent<TutorialController>();
           
           TutorialStepManager.Instance.tutorialController.Init(this);
        }
    }

    //刷新红点显示
    public void UpdateRedPoint(){
        // Each red point mirrors its flag in RedPointManager; handlers change a flag and then call
        // this to redraw.
        SpeedUpRedPoint.SetActive(RedPointManager.Instance.speedUpRedPoint);
        AutoCompundRedPoint.SetActive(RedPointManager.Instance.autoCompundRedPoint);
        ShopRedPoint.SetActive(RedPointManager.Instance.shopRedPoint);
        SignRedPoint.SetActive(RedPointManager.Instance.signRedPoint);
        DialRedPoint.SetActive(RedPointManager.Instance.dialRedPoint);
        SidebarRedPoint.SetActive(RedPointManager.Instance.sidebarRedPoint);
        TaskRedPoint.SetActive(RedPointManager.Instance.taskRedPoint);
    }



public void PlaySpeedUpAni(){
    GameObject ani=Instantiate(SpeedUpAni,transform);
    // The speed-up effect object removes itself after 1.1 s; the auto-compound effect below works
    // the same way.
    Destroy(ani,1.1f);
}
public void PlayAutoCompoundAni(){
    GameObject ani=Instantiate(AutoCompoundpAni,transform);
    Destroy(ani,1.1f);

}
// 自动生成合成教学
public bool CompoundTutorial(){
    // DestoryFinger always runs first, which removes any previous hint finger and restarts the 40
    // s idle interval whether or not a pair exists.
    List<int> compoundList=_findCompound();
    DestoryFinger();
    if(compoundList!=null){
           Sequence seq=DOTween.Sequence();
           _finger=Instantiate(FingerPrefab,transform);
           Vector3 pos=PointList[compoundList[0]].gameObject.GetComponent<RectTransform>().position;
           Vector3 pos1=PointList[compoundList[1]].gameObject.GetComponent<RectTransform>().position;
           RectTransform rm=_finger.GetComponent<RectTransform>();
           rm.position=pos;
           // The finger starts on slot 0 and moves to slot 1 over 1.2 s; SetLoops(-1) repeats it
           // forever.
           seq.Append(rm.DOMove(pos1,1.2f));
           seq.SetLoops(-1);
           // Making the finger the tween target lets DestoryFinger kill this endless sequence
           // through DOTween.Kill(_finger).
           seq.SetTarget(_finger);
           return true;
        }  
    return false;
}

public void DestoryFinger(){
    _compoundInterval=0;
    if(_finger!=null){
        // Tweens are killed before the object is destroyed, so the looping sequence does not keep
        // running on a destroyed transform.
        DOTween.Kill(_finger);
        Destroy(_finger);
        _finger=null;
    }
}

//游戏退出到后台再进入刷新离线收益
private void OnApplicationFocus(bool focus) {
    // On regaining focus, if GetDaysDiffer has reached GetOfflineMinTime, the offline tips flag is
    // set and the dialog path is rerun, which still requires positive earnings.
    if(focus && EarningsManager.Instance.GetDaysDiffer()>=GameConst.Instance.GetOfflineMinTime){
            EarningsManager.Instance.ShowEarningsTips=true;
            _openOfflineEarningDialog();
    }
}

}
