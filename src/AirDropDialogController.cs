/*
 * Dialog that shows an airdrop box and opens it after a rewarded video. AirDropController calls
 * Init right after Instantiate, which runs before Unity calls Start, to store itself and build the
 * contents view; Start then wires the buttons and delays the close button. A completed video runs
 * _getAward, which opens the box through AirDropManager, hands control back to the controller to
 * give out the contents, and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AirDropDialogController : DialogBase
{
    public Button GetButton;
    public Button FirstGetButton;
    public GameObject VideoIcon;
    public Button CloseButton;
    public GameObject WeaponList;
    public GameObject ItemPrefab;

    public GameObject AirDropIcon;
    public GameObject ItemView;
    public Text CountText;
    public Text Tips;
    public Text Title;

    private AirDropController _airDropController;
    /// <summary>
    /// Guards _getAward, so a repeated video callback opens the box only once.
    /// </summary>
    private bool _isGet;
    private bool _autoOpen;
    protected override void Start()
    {
        base.Start();
        GameConst.Instance.sdkManager.reportUserGuide(2001, transform);

        GameConst.Instance.sdkManager.showbanner("banner_game");

        // The close button appears after ShowCloseButtonDelay seconds. With a nonzero delay it
        // starts transparent and fades in over 1 second. The null check covers the dialog having
        // been destroyed first.
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (CloseButton)
            {
                if (GameConst.Instance.ShowCloseButtonDelay != 0)
                {
                    Image image = CloseButton.gameObject.GetComponent<Image>();
                    image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
                    image.DOFade(1f, 1f);
                }

                CloseButton.gameObject.SetActive(true);
            }
        }, GameConst.Instance.ShowCloseButtonDelay);

        // Both get buttons lead to the same video handler, but only GetButton is shown.
        FirstGetButton.gameObject.SetActive(false);
        GetButton.gameObject.SetActive(true);
        CloseButton.onClick.AddListener(() =>
        {
            AirDropManager.Instance.CloseButtonClicked();
            CloseDialog();
        });
        GetButton.onClick.AddListener(_getAirdropClick);
        FirstGetButton.onClick.AddListener(_getAirdropClick);
    }

    private void OnDestroy()
    {
        GameConst.Instance.sdkManager.hidebanner();
    }

    public void Init(AirDropController airDropController, bool autoOpen = false)
    {
        _airDropController = airDropController;
        _autoOpen = autoOpen;
        _initWeaponList();
        VideoIcon.SetActive(GameConst.Instance.ShowVideoIcon);
    }

    private void _getAward()
    {
        if (_isGet)
        {
            return;
        }
        _isGet = true;
        GameConst.Instance.sdkManager.reportUserGuide(3004, transform);
        AirDropManager.Instance.OpenAirDropBox();
        // The label is refreshed first. Then ClickAirDropButton continues with the opened box's
        // contents exactly as a user click would.
        _airDropController.InitCount();
        _airDropController.ClickAirDropButton();
        GloablCanvasManager.Instance.ShowTips("空投箱开启成功");
        CloseDialog();
        _setTutorial();
    }

    private void _initWeaponList()
    {
        // Type 1 lists every entry of the box. Any other type shows only the box icon and the
        // entry count.
        if (AirDropManager.Instance.airDropType == 1)
        {
            Tips.text = "打开获得精选枪支和道具";
            Title.text = "精选武器箱";
            foreach (var item in AirDropManager.Instance.itemList)
            {
                var itemObj = Instantiate(ItemPrefab, WeaponList.transform);
                var itemController = itemObj.GetComponent<AirDropItemController>();
                // Prop entries pass their count and show as props; any other entry passes 0 and
                // shows as a gun.
                itemController.Init(item.ItemID, item.ItemType==(int)ItemType.Item_Prop? (int)item.Count : 0);
            }
        }
        else
        {
            AirDropIcon.SetActive(true);
            ItemView.SetActive(false);
            CountText.text = AirDropManager.Instance.itemList.Count.ToString();
        }
    }

    private void _getAirdropClick()
    {
        GameConst.Instance.sdkManager.showRewardVideo("airbox", () =>
        {
            _getAward();
        });
    }

    private void _setTutorial()
    {
    }
}
