/*
 * An upgrade offer opened by the quick-buy button when its refresh counter has filled. It shows
 * the gun at the start level beside a higher target gun. Closing buys at the start level, and
 * watching a reward video buys at the target level, both through the scene's
 * fastBuyButtonController. Init must run after instantiation to load both gun prefabs and wire the
 * buttons. After destruction, FastBuyManager.count is reset from -1 to 0 once FastBuyUpdateTimeCtr
 * seconds pass, and counting resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpdateGunDialogController : DialogBase
{
    public Button CloseButton;
    public Button UpdateButton;
    public GameObject StartGun;
    public Text StartGunName;
    public Text StartLevel;
    public GameObject TargetGun;
    public Text TargetGunName;
    public Text TargetLevel;
    private int _targetLevel;
    private int _startLevel;
    private MainSceneController _sceneController;
    public GameObject VideoIcon;

    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.showbanner("banner_game");

        // The close button appears after ShowCloseButtonDelay seconds, fading in over one second
        // when the delay is nonzero, and is skipped if the dialog is already gone.
        Loom.QueueOnMainThreadWithDely(delegate
        {
            if (CloseButton)
            {
                if(GameConst.Instance.ShowCloseButtonDelay != 0){
                    var img = CloseButton.gameObject.GetComponent<Image>();
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
                    img.DOFade(1, 1f);
                }
                CloseButton.gameObject.SetActive(true);
           }
        }, GameConst.Instance.ShowCloseButtonDelay);
    }

    void OnDestroy()
    {
        Loom.QueueOnMainThreadWithDely(delegate
        {
            // Until this delayed reset runs, count stays at the -1 set by the buy button, which
            // keeps FastBuyGun from incrementing it.
            FastBuyManager.Instance.count = 0;
        }, GameConst.Instance.FastBuyUpdateTimeCtr);
        GameConst.Instance.sdkManager.hidebanner();
    }

    public void Init(int startLevel, int targetLevel, MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        _startLevel = startLevel;
        _targetLevel = targetLevel;
        GunInfomation startInfomationConfig = ConfigManager.Instance.GetGunInfomationConfig(startLevel);
        string startPrefabeName = startInfomationConfig.PrefabeName;
        string startDesc = startInfomationConfig.Desc;
        var startPrefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + startPrefabeName);
        // A missing prefab falls back to the AK47 item, as in the quick-buy icon; the target gun
        // below does the same.
        startPrefab = startPrefab ? startPrefab : ResourceManager.Instance.LoadResource("ShopGunItem/AK47");
        Instantiate(startPrefab, StartGun.transform);
        StartLevel.text = "LV." + _startLevel;
        StartGunName.text = startDesc;


        GunInfomation targetInfomationConfig = ConfigManager.Instance.GetGunInfomationConfig(targetLevel);
        string targetPrefabeName = targetInfomationConfig.PrefabeName;
        string targetDesc = targetInfomationConfig.Desc;
        var targetPrefab = ResourceManager.Instance.LoadResource("ShopGunItem/" + targetPrefabeName);
        targetPrefab = targetPrefab ? targetPrefab : ResourceManager.Instance.LoadResource("ShopGunItem/AK47");
        Instantiate(targetPrefab, TargetGun.transform);
        TargetLevel.text = "LV." + _targetLevel;
        TargetGunName.text = targetDesc;

        // Closing is not a cancel: it still buys one gun at the start level and charges for it.
        CloseButton.onClick.AddListener(() =>
          {
              _sceneController.fastBuyButtonController.FastBuyGun(0);
              CloseDialog();
          });
        UpdateButton.onClick.AddListener(_clickUpdateButton);

        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }


    private void _clickUpdateButton()
    {
        GameConst.Instance.sdkManager.showRewardVideo("gun_levelup",delegate
        {
            _updateGunLevel();
        });
    }

    private void _updateGunLevel()
    {

        // The target level is created, but the charge and purchase count come from the button's
        // own price and level.
        _sceneController.fastBuyButtonController.FastBuyGun(_targetLevel);
        CloseDialog();
        GloablCanvasManager.Instance.ShowTips("升级成功");
    }


}
