/*
 * One slot in the gun selection list: it shows a gun model and the text for the gun's state, and
 * counts down a trial period. A tryUseTime of -1 means no trial is running; any other value is the
 * seconds left, ticked down in Update. When a trial ends, or the slot is re-initialised during
 * one, the timer resets and the slot hands itself back to the list controller through RecoveryGun
 * so the saved weapon returns.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;


public class ChoseGunItemController : MonoBehaviour
{
    public Button button;
    public Text TipsText;
    public Text ChangeGunText;
    public Text GetGunText;
    public Transform GunPoint;
    public Sprite NormalBgSprite;
    public Sprite SelectBgSprite;
    public Image Bg;
    private GunItemData _gunItemData;
    private ChoseGunListController _listController;
    /// <summary>
    /// -1 marks "no trial running".
    /// </summary>
    private float _tryUseTime = -1;
    public GunItemData gunItemData
    {
        get
        {
            return _gunItemData;
        }

    }
    public float tryUseTime
    {
        get
        {
            return _tryUseTime;
        }
        set
        {
            _tryUseTime = value;

        }
    }
    public void Init(GunItemData itemData, ChoseGunListController listController)
    {
        // Re-initialising during a trial releases the slot from the current list controller before
        // _listController is overwritten below.
        if (_tryUseTime != -1)
        {
            _tryUseTime = -1;
            _listController.RecoveryGun(this);
        }
        // The previous gun model is cleared before the new one is spawned under GunPoint.
        foreach (Transform child in GunPoint)
        {
            Destroy(child.gameObject);
        }
        var item = ResourceManager.Instance.LoadResource("MainGunItem/" + itemData.name);
        // Falls back to the AK47 model when no resource matches the gun's name.
        item = item ? item : ResourceManager.Instance.LoadResource("MainGunItem/AK47");
        Instantiate(item, GunPoint);
        _gunItemData = itemData;
        _listController = listController;
        ChangeState();
    }
    private void Update()
    {
        if (_tryUseTime != -1)
        {
            _tryUseTime -= Time.deltaTime;
            TipsText.text = "<color=#66FF00>" + EarningsManager.Instance.ChangeTimeToShow(_tryUseTime) + "</color>";
            // The list sets the state to awaitGetGun when a trial starts, so at expiry ChangeState
            // shows the get-gun text before the list restores the saved weapon.
            if (_tryUseTime <= 0)
            {
                _tryUseTime = -1;
                ChangeState();
                _listController.RecoveryGun(this);
            }
        }
    }
    public void ChangeState()
    {
        // Any other state leaves the three texts as they are.
        switch (_gunItemData.state)
        {
            case GunItemState.awaitGetGun:
                TipsText.gameObject.SetActive(false);
                GetGunText.gameObject.SetActive(true);
                ChangeGunText.gameObject.SetActive(false);
                break;
            case GunItemState.getGun:
                TipsText.gameObject.SetActive(false);
                GetGunText.gameObject.SetActive(false);
                ChangeGunText.gameObject.SetActive(true);
                break;
            case GunItemState.tryUseGun:
                TipsText.text = "试用";
                TipsText.gameObject.SetActive(true);
                GetGunText.gameObject.SetActive(false);
                ChangeGunText.gameObject.SetActive(false);
                break;
        }
    }
}
