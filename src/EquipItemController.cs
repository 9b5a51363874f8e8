/*
 * Drives one row of the equip list. When the level is unlocked, it shows the gun's level, name,
 * capacity and icon. When the level is above PlayerInfoManager.Instance.gunLevel, it shows
 * placeholders and a lock image instead. The row's buttons switch between equipped, usable and
 * locked looks by comparing the row's level with the shown level and the unlocked level.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipItemController : MonoBehaviour
{
    public Button UnlockButton;
    public Button UseButton;

    public Image UseButtonImage;

    public Text UseButtonText;

    public Text GunLevelText;

    public Text GunNameText;

    public Text GunBulletText;

    public GameObject GunLockImage;

    public GameObject IconPoint;

    public Sprite YellowBtSkin;

    public Sprite BuleBtSkin;
    private int _level;

    public int level => _level;

    private GameObject _gunObject;

    private UIDepth parentUIDepth;

    public void Init(int level)
    {
        this._level = level;
        GunLevelText.text = level.ToString();
        var gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(level);
        parentUIDepth = IconPoint.GetComponent<UIDepth>();
        if (level > PlayerInfoManager.Instance.gunLevel)
        {
            
            GunNameText.text = "????";
            GunBulletText.text = "X??";
            GunLockImage.SetActive(true);
        }
        else
        {
            GunBulletText.text = "X"+ConfigManager.Instance.GetGunInfomationConfig(level).Capacity;
            GunLockImage.SetActive(false);
            UpdateImage(_level);
        }
        SetButtonStatus();
    }

    public void UpdateImage(int gunLevel=-1)
    {
        // Only acts when passed the row's own level. With the default -1 it returns at once for
        // any level of 1 or more.
        if (gunLevel!=_level)
        {
            return;
        }
        if (_gunObject)
        {
            Destroy(_gunObject);
        }

        GunInfomation gunInfomation = ConfigManager.Instance.GetGunInfomationConfig(_level);
        string gunName = gunInfomation.PrefabeName;
        GunNameText.text = gunInfomation.Desc;    
        
        GameObject item = ResourceManager.Instance.LoadResource("ShopGunItem/" + gunName);
        // A Unity object that failed to load tests false, so a missing prefab falls back to the
        // AK47 icon.
        item = item ? item : ResourceManager.Instance.LoadResource("ShopGunItem/" + "AK47");
        _gunObject = Instantiate(item, IconPoint.transform);
    }

    public void SetButtonStatus()
    {
        // The equipped check comes first, so the shown level always gets the equipped look, even
        // if it is above the unlocked level.
        if (_level == PlayerInfoManager.Instance.showGunData.level)
        {
            UnlockButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
            UseButtonImage.sprite = BuleBtSkin;
            UseButtonText.text = "装备中...";
        }
        else if (_level>PlayerInfoManager.Instance.gunLevel)
        {
            UseButton.gameObject.SetActive(false);
            UnlockButton.gameObject.SetActive(true);
        }
        else
        {
            UnlockButton.gameObject.SetActive(false);
            UseButton.gameObject.SetActive(true);
            UseButtonImage.sprite = YellowBtSkin;
            UseButtonText.text = "装备";
        }

    }
}
