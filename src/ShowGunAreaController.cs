/*
 * PropViewController shows a prop's owned count and, below the prop's unlock gate level, a lock
 * icon and mask. ShowGunAreaController creates a RenderTexture sized to its RectTransform and
 * gives it to both its RawImage and gunCamera, so the camera's view appears inside the UI. It also
 * writes the shown gun's level label.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PropViewController : MonoBehaviour
{
    public GameObject LockIcon;
    public Text TextCount;
    public int propID; // 道具ID
    public GameObject LockMask; // 锁定蒙版
    private void Start()
    {
        // The lock visuals are only switched on here; once the level is reached they stay as the
        // prefab set them.
        if (PlayerInfoManager.Instance.gateLevel < ConfigManager.Instance.GetPropInfomationConfig(propID).UnlockGateLevel)
        {
            LockIcon.SetActive(true);
            LockMask.SetActive(true);
        }
        UpdateCount();
    }

    public void UpdateCount()
    {
        TextCount.text = PlayerInfoManager.Instance.propCountList[propID].ToString();
    }
}

public class ShowGunAreaController : MonoBehaviour
{
    private RenderTexture _gunAreaTexture;
    public RenderTexture gunAreaTexture
    {
        get { return _gunAreaTexture; }
    }
    public Camera gunCamera;
    private RectTransform _rt;
    private GameObject _gunClone;
    private Tween _alphaTween;//交换时候的淡出动画
    private Tween _moveTween;//交换时候的淡出动画

    public Text LevelText;//等级提示文字

    void Start()
    {
        _rt = GetComponent<RectTransform>();
        var rawImage = GetComponent<RawImage>();
        // Rect sizes are truncated to whole pixels, and 16 is the depth buffer's bit count.
        _gunAreaTexture = new RenderTexture((int)_rt.rect.width,(int)_rt.rect.height,16);
        rawImage.texture = _gunAreaTexture;
        gunCamera.targetTexture = _gunAreaTexture;
    }

    void OnDestroy()
    {
        // The texture made in Start goes with the panel, so a new panel does not add another.
        if (_gunAreaTexture)
        {
            Destroy(_gunAreaTexture);
        }
    }

    public void ShowLevelText()
    {
        var desc = ConfigManager.Instance.GetGunInfomationConfig(PlayerInfoManager.Instance.showGunData.level).Desc;
        LevelText.text = ("Lv." + PlayerInfoManager.Instance.showGunData.level + " " + desc);
    }

    public void HideLevelText()
    {
        // Deactivates the label's parent, which hides everything under it; ShowLevelText does not
        // reactivate it.
        LevelText.gameObject.transform.parent.gameObject.SetActive(false);
    }
}
