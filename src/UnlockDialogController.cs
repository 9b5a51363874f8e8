/*
 * An unlock dialog shown for the player's current gun level. It displays the gun through the show
 * area's render texture, along with its name, its level and a diamond reward taken from
 * shopInfo.diamondReward. Init must run before any button works, because it wires them up and
 * chooses which ones are visible. A plain claim grants the base diamonds, and the video claim
 * multiplies them by _rate. When the dialog is disabled, the showcase gun is hidden and the level
 * is stored. When it is destroyed with _upgrade set, it opens the upgrade dialog next.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Threading.Tasks;

public class UnlockDialogController : DialogBase
{
    public RawImage IconImage;
    public Text NameText;
    public Text LevelText;
    public Text AwardText;
    public Button GetButton;
    public Button GetButton1;
    public Button GetVideoButton;
    public Text GetCountVideoText;
    public Button CloseButton;
    private int _diamondCount;
    public GameObject Finger;

    public GameObject VideoIcon;

    private int _rate = 1;

    private MainSceneController _mainSceneController;
    private bool _upgrade;
    private Task<bool> _syncDataTask;

    private GunInfomation _info;

    protected override void Start()
    {
        base.Start();
        AudioManager.Instance.PlayEffect(AudioName.newlevel);
    }

    public void Init(MainSceneController mainSceneController ,bool upgrade)
    {
        _mainSceneController = mainSceneController;
        _upgrade = upgrade;
        // The gun info is read for the current gunLevel, so the level must already have been
        // raised before Init is called.
        _info = ConfigManager.Instance.GetGunInfomationConfig(PlayerInfoManager.Instance.gunLevel);

        // InitImage reads _mainSceneController, so it must come after the assignment above.
        InitImage();
        CloseButton.onClick.AddListener(_closeDialog);
        GetButton.onClick.AddListener(delegate()
         {
             _earnReward();
         });
        GetButton1.onClick.AddListener(delegate()
                 {
                     GameConst.Instance.sdkManager.reportUserGuide(12, transform);
                     _earnReward();
                 });
        GetVideoButton.onClick.AddListener(_onGetAwardClick);
        NameText.text = _info.Desc;
        LevelText.text = "LV." + PlayerInfoManager.Instance.gunLevel;
        // The reward array is zero-based, so gun level 1 reads element 0.
        _diamondCount = ConfigManager.Instance.shopInfo.diamondReward[PlayerInfoManager.Instance.gunLevel - 1];
        AwardText.text = "X" + _diamondCount;

        _rate = GameConst.Instance.GetGunlevelAwardRate;
        GetCountVideoText.text = _rate + "倍领取";
        // Above the threshold, the plain and video buttons show; at or below it, only GetButton1
        // shows, which also reports a guide step.
        if (PlayerInfoManager.Instance.gunLevel > GameConst.Instance.GetGunlevelDiamondCtrl)
        {
            GetButton.gameObject.SetActive(true);
            GetVideoButton.gameObject.SetActive(true);
            GetButton1.gameObject.SetActive(false);
        }
        else
        {
            GetButton1.gameObject.SetActive(true);
            GetButton.gameObject.SetActive(false);
            GetVideoButton.gameObject.SetActive(false);
        }

        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);

        //审核开关
         if(GameConst.Instance.upgrade_show == 1  && ConfigManager.Instance.AuditStatus == 0){
            CloseButton.gameObject.SetActive(false);
            Invoke("delayShow", GameConst.Instance.button_delayed);
        }


        if (PlayerInfoManager.Instance.gunLevel >= 6)
        {
            // From level 6 a sync is started; the task is stored but not awaited here.
            _syncDataTask = StorageManager.Instance.SyncData(false);
        }
    }

    void delayShow()
    {
        GetButton.gameObject.SetActive(true);
        CloseButton.gameObject.SetActive(true);
        GameConst.Instance.sdkManager.showdrawfeed("skin_try_ad", 100, 100, "UnlockDialogController", transform);
    }

    private void OnDisable()
    {
        // Reverses the ShowOtherGun call in InitImage.
        _mainSceneController.showGunController.HideOtherGun();
        StorageManager.Instance.storage.showGunData.level = PlayerInfoManager.Instance.gunLevel;
        _mainSceneController.UpdateShowItem();
    }

    private void InitImage()
    {

        // texelSize is 1/width by 1/height, so y/x equals width/height. For example, a 512x256
        // texture gives a rate of 2, and the icon becomes twice as wide as it is tall.
        var rate = _mainSceneController.showAreaController.gunAreaTexture.texelSize.y / _mainSceneController.showAreaController.gunAreaTexture.texelSize.x;
        IconImage.GetComponent<RectTransform>().sizeDelta = new Vector2(IconImage.GetComponent<RectTransform>().sizeDelta.y * rate, IconImage.GetComponent<RectTransform>().sizeDelta.y);
        IconImage.texture = _mainSceneController.showAreaController.gunAreaTexture;
        _mainSceneController.showGunController.ShowOtherGun(PlayerInfoManager.Instance.gunLevel);
    }

    private void _closeDialog()
    {
        CloseDialog();
    }

    private void _onGetAwardClick()
    {
        GameConst.Instance.sdkManager.showRewardVideo("unlock",delegate
        {
            _earnReward(true);
        });
    }

    private void _earnReward(bool isMulit = false)
    {
        AudioManager.Instance.PlayEffect(AudioName.diamonds);
        var num = _diamondCount;
        if (isMulit)
        {
            // For example, 20 diamonds with a rate of 3 grants 60, and the fly effect shows the
            // same 60.
            num = _diamondCount * _rate;
        }
        _mainSceneController.AddDiamond(num);
        _mainSceneController.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, num);
        _closeDialog();
    }

    private void OnDestroy()
    {
        // With _upgrade set, closing this dialog leads straight into the upgrade dialog.
        if (_upgrade)
        {
            _mainSceneController.OpenUpgradeDialog();
        }
    }
}
