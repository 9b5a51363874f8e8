/*
 * Drives the airdrop button, which either opens a box dialog or hands out guns and props directly,
 * using the counts held by the AirDropManager singleton. Start and OnAirDrop show or hide the
 * button and pick plain or super art from airDropType, and the manager's events, subscribed in
 * Awake, keep it in step. While boxes remain, a click spawns AirDropDialog, which later calls back
 * into InitCount and ClickAirDropButton. With only guns left, each click draws one reward from
 * GetGunLevel and tweens an icon to its target. Update fires the same click method automatically
 * after a configured interval while guns remain.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class AirDropController : MonoBehaviour
{
    public Button AirDropButton;
    public Text GunCountText;
    public GameObject AirDropDialog;
    public GameObject GetTips;
    public GameObject GetEffect;
    public Animator AirAnimator;
    public Sprite SuperAirDropSprite;
    public Sprite AirDropSprite;
    public GameObject SuperAirDropText;
    public GameObject AirDropText;
    public GameObject PropPrefab;
    public GameObject propPoint;
    public MainSceneController sceneController;
    /// <summary>
    /// Local position captured in Start; InitCount snaps the button back here whenever guns are
    /// still pending.
    /// </summary>
    Vector3 starPos;
    bool _isFristBox;
    /// <summary>
    /// Seconds accumulated toward the automatic click. Update adds frame time and
    /// ClickAirDropButton resets it each time it hands out a gun.
    /// </summary>
    private float _autoOpenTime = 0f;

    // Start is called before the first frame update
    void Start()
    {
        starPos = transform.localPosition;
        // Counts are filled in before visibility is decided, so the label is already right when
        // the button appears.
        InitCount();
        AirDropButton.onClick.AddListener(() => { ClickAirDropButton(); });
        // The button shows when at least one box or one gun is pending. An airDropType of 0
        // selects the plain art, and any other value selects the super art.
        if ((AirDropManager.Instance.boxCount <= 0 && AirDropManager.Instance.gunCount <= 0))
        {
            AirDropButton.gameObject.SetActive(false);
        }
        else
        {
            AirDropButton.gameObject.SetActive(true);
            if (AirDropManager.Instance.airDropType == 0)
            {
                SuperAirDropText.SetActive(false);
                AirDropText.SetActive(true);
                AirDropButton.GetComponent<Image>().sprite = AirDropSprite;
            }
            else
            {
                SuperAirDropText.SetActive(true);
                AirDropText.SetActive(false);
                AirDropButton.GetComponent<Image>().sprite = SuperAirDropSprite;
            }
        }
    }

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the hidden button still hears a new
        // airdrop and shows itself again; a destroyed button never receives manager events.
        AirDropManager.Instance.AirDrop += OnAirDrop;
        AirDropManager.Instance.CloseAirDrop += CloseAirDrop;
    }

    private void OnDestroy()
    {
        AirDropManager.Instance.AirDrop -= OnAirDrop;
        AirDropManager.Instance.CloseAirDrop -= CloseAirDrop;
    }

    void Update()
    {
        // With no guns pending the timer neither grows nor resets; it keeps its value until guns
        // arrive again.
        if (AirDropManager.Instance.gunCount <= 0)
        {
            return;
        }
        _autoOpenTime += Time.deltaTime;
        // For example, with AutoOpenAirDropBox at 5, the click fires on the first frame where the
        // summed frame times reach 5 seconds.
        if (_autoOpenTime >= GameConst.Instance.AutoOpenAirDropBox)
        {
            // The timer resets before the GetUnActiveItem check, so a skipped attempt waits
            // another full interval.
            _autoOpenTime = 0;
            if (sceneController.GetUnActiveItem() == 0)
            {
                return;
            }
            ClickAirDropButton(false);
        }
    }

    public void CloseAirDrop()
    {
        AirDropButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handler for the manager's AirDrop event. Unlike Start, it tests only boxCount, so pending
    /// guns alone leave the button hidden here.
    /// </summary>
    public void OnAirDrop()
    {
        if (AirDropManager.Instance.boxCount > 0)
        {
            AirDropButton.gameObject.SetActive(true);
            if (AirDropManager.Instance.airDropType == 0)
            {
                SuperAirDropText.SetActive(false);
                AirDropText.SetActive(true);
                AirDropButton.GetComponent<Image>().sprite = AirDropSprite;
            }
            else
            {
                SuperAirDropText.SetActive(true);
                AirDropText.SetActive(false);
                AirDropButton.GetComponent<Image>().sprite = SuperAirDropSprite;
            }
            // The drop animation plays on every new box, and InitCount then refreshes the label.
            AirAnimator.Play("Drop");
            InitCount();
        }
        else
        {
            AirDropButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With guns pending, the label shows gunCount and the button returns to its start position.
    /// Otherwise it shows the number of entries in the current box's itemList, and the position is
    /// left as it is.
    /// </summary>
    public void InitCount()
    {
        if(AirDropManager.Instance.gunCount > 0)
        {

            transform.localPosition = starPos;
            GunCountText.text = AirDropManager.Instance.gunCount.ToString();
        }
        else
        {
            GunCountText.text = AirDropManager.Instance.itemList.Count.ToString();
        }
    }

    //弹出dialog
    public void ClickAirDropButton(bool autoOpen = false)
    {
        // Boxes take precedence: while any box remains, a click opens the dialog even if guns are
        // also pending.
        if (AirDropManager.Instance.boxCount > 0)
        {
            // An empty itemList is filled by GetAirDropBox first, so the dialog has contents to
            // list, and the label is refreshed to match.
            if(AirDropManager.Instance.itemList.Count <= 0)
            {
                AirDropManager.Instance.GetAirDropBox();
                InitCount();
            }
            // The dialog is parented to the grandparent of this button's transform.
            var dialog = Instantiate(AirDropDialog, transform.parent.transform.parent);
            dialog.GetComponent<AirDropDialogController>().Init(this, autoOpen);
            // Returning here skips the refresh and hide steps at the end. The dialog's award path
            // calls InitCount and this method again after the box opens.
            return;
        }
        else if (AirDropManager.Instance.gunCount > 0)
        {
            var item = sceneController.GetEmptyPoint();
            // With no empty point, the tip shows and the method returns before GetGunLevel runs,
            // so no reward is drawn and the timer is not reset.
            if (!item)
            {
                GloablCanvasManager.Instance.ShowTips("位置已满，合成或拖拽拆解回收");
                return;
            }

            GetEffect.SetActive(true);
            // The effect hides after 0.8 seconds; the check covers the effect having been
            // destroyed in the meantime.
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (GetEffect)
                {
                    GetEffect.SetActive(false);
                }
            }, 0.8f);
            _autoOpenTime = 0;
            ItemInfomation itemInfo = AirDropManager.Instance.GetGunLevel();
            if (itemInfo.ItemType == (int)ItemType.Item_Gun)
            {
                item.GetComponent<ItemController>().gunData.level = 0;
                var gunConfig = ConfigManager.Instance.GetGunInfomationConfig(itemInfo.ItemID);
                var prefabStr = gunConfig.PrefabeName;
                var pre = ResourceManager.Instance.LoadResource("MainGunItem/" + prefabStr);
                // If the configured gun prefab fails to load, the AK47 prefab is used instead.
                pre = pre ? pre : ResourceManager.Instance.LoadResource("MainGunItem/AK47");
                var gun = Instantiate(pre, transform);
                // The icon flies to the empty point over 0.3 seconds. The real item is created
                // only when the tween completes, and the temporary icon is then destroyed.
                gun.transform.DOMove(item.transform.position, 0.3f).OnComplete(() =>
                {
                    sceneController.CreatNewItem(itemInfo.ItemID);
                    Destroy(gun);
                });
            }
            if (itemInfo.ItemType == (int)ItemType.Item_Prop)
            {
                // Prop counts are credited at once; the on-screen prop count updates only after
                // the 0.5 second flight ends.
                PlayerInfoManager.Instance.propCountList[itemInfo.ItemID] += (int)itemInfo.Count;
                var propPrefab = Instantiate(PropPrefab, transform);
                var path = ConfigManager.Instance.GetPropInfomationConfig(itemInfo.ItemID).RewardPrefabName;
                propPrefab.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
                propPrefab.transform.DOMove(propPoint.transform.position, 0.5f).OnComplete(() => {
                    sceneController.UpdatePropCount();
                    Destroy(propPrefab);
                });
            }
        }
        else
        {
            // With neither boxes nor guns pending, the click shows a tip and hides the button.
            GloablCanvasManager.Instance.ShowTips("没有可领取的空投！");
            AirDropButton.gameObject.SetActive(false);
            return;
        }

        // After a direct reward the label refreshes, and the button hides once gunCount reaches 0.
        InitCount();
        //没有可领取的活动
        if (AirDropManager.Instance.gunCount <= 0)
        {
            AirDropButton.gameObject.SetActive(false);
            if (_isFristBox)
            {
                _isFristBox = false;
            }
        }
    }

    public void ShowTips()
    {
        GetTips.SetActive(true);
    }
}
