/*
 * A dragged copy of an inventory item's gun, placed over a source ItemController. Init takes on
 * the source's size, rotation and sprite. The 2D trigger callbacks keep a list of the colliders it
 * overlaps. When StopMove resolves the drop, it picks the nearest overlapped transform and then
 * does one of these: updates the show area, sells the gun, moves it into an empty slot, swaps
 * levels, merges equal levels, or slides back to the source. Every outcome ends by destroying this
 * copy, either at once or after the return tween.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CloneGunController : MonoBehaviour
{
    /// <summary>
    /// Transforms currently overlapping this copy's trigger, with no duplicates. It is rebuilt on
    /// enable, so overlaps from an earlier use are dropped.
    /// </summary>
    private List<Transform> _transFormList = new List<Transform>();
    private ItemController _parentCotroller;

    private GameObject _parent;
    /// <summary>
    /// Sets the object that _moveToParentPos slides back to. Init sets it to the source item's own
    /// object, so calling this setter afterwards changes where a rejected drop returns to.
    /// </summary>
    public GameObject parent
    {
        set { _parent = value; }
    }
    private Tween _tween;
    private MainSceneController _sceneController;

    /// <summary>
    /// Must run before StopMove, because the drop logic reads the source's gunData and calls back
    /// into both controllers.
    /// </summary>
    public void Init(ItemController itemController,MainSceneController mainSceneController)
    {
        _parentCotroller = itemController;
        _sceneController = mainSceneController;
        _parent = _parentCotroller.gameObject;
        SetSprite(_parentCotroller.Gun);
    }

    /// <summary>
    /// Copies the rect's rotation and its sizeDelta width and height, then copies the sprite.
    /// GetComponentInChildren also checks the object itself, so the sprite comes from the first
    /// Image found there or below it.
    /// </summary>
    public void SetSprite(GameObject gameObject)
    {
        var itemRt = gameObject.GetComponent<RectTransform>();
        var rt = GetComponent<RectTransform>();
        rt.localRotation = itemRt.localRotation;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,itemRt.sizeDelta.x);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,itemRt.sizeDelta.y);
        GetComponent<Image>().sprite = gameObject.GetComponentInChildren<Image>().sprite;
    }
    
    void OnEnable()
    {
        _transFormList = new List<Transform>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!_transFormList.Contains(collision.transform))
            _transFormList.Add(collision.transform);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(_transFormList.Contains(collision.transform))
            _transFormList.Remove(collision.transform);
    }

    /// <summary>
    /// Returns the overlapped transform nearest to this copy, or null when the list is empty.
    /// Squared distances keep the order without a square root: with candidates at 3 and 4 units, it
    /// compares 9 and 16 and picks the first.
    /// </summary>
    private Transform _getMinDistance()
    {
        Transform t = null;
        float distance = float.MaxValue;
        foreach (var item in _transFormList)
        {
            float temp =  (transform.position - item.position).sqrMagnitude;
            if (temp < distance)
            {
                distance = temp;
                t = item;
            }
        }
        return t;
    }
    /// <summary>
    /// Destroy(gameObject) only takes effect at the end of the frame, so the code after it in each
    /// branch still runs on this object.
    /// </summary>
    public void StopMove()
    {
        var t = _getMinDistance();
        ItemController itemController = t ? t.gameObject.GetComponent<ItemController>() : null;
        // In the show area this copy is always destroyed; with the same level already on display,
        // nothing else changes.
        if (t && t.tag == "ShowArea")
        {
            Destroy(gameObject);
            if (PlayerInfoManager.Instance.showGunData.level != _parentCotroller.gunData.level)
            {
                PlayerInfoManager.Instance.showGunData.level = _parentCotroller.gunData.level;
                _sceneController.UpdateShowItem();
                return;
            }
            return;
        }
        // Selling is refused when GetActiveItem() returns 1, and the copy returns to its slot
        // instead. Otherwise the player gets gold equal to FastBuyManager's initial price for this
        // level, the source slot is cleared, and the sell hint is hidden.
        if (t && t.tag == "Sell")
        {
            if (PlayerInfoManager.Instance.GetActiveItem() == 1)
            {
                _moveToParentPos();
                GloablCanvasManager.Instance.ShowTips("只有一个不能出售！！");
                return;
            }
            // Reports guide step 2003 to the SDK.
            GameConst.Instance.sdkManager.reportUserGuide(2003,transform);
            AudioManager.Instance.PlayEffect(AudioName.sell,1f);
            Destroy(gameObject);
            double price = FastBuyManager.Instance.GetInitialPrice(_parentCotroller.gunData.level);
            _sceneController.AddGold(price);
            GloablCanvasManager.Instance.ShowTips("出售,获得金币: "+EarningsManager.Instance.NumberFormat(price));
            _parentCotroller.CleanItem();
            _sceneController.SellTips.SetActive(false);
            return;
        }

        // Sends the copy back when there is no valid target: nothing is overlapped, the nearest
        // object has no ItemController, the drop is on its own source, or the target is locked, a
        // box, a time box, or set to auto-compound.
        if (!itemController  || _transFormList.Count == 0 || itemController == _parentCotroller || 
            itemController.IsLock || itemController.IsBox || 
            itemController.isAutoCompound ||itemController.IsTimeBox)
        {
            _moveToParentPos();
            return;
        }

        // Dropping on an empty slot moves the gun there. The level is saved before CleanItem,
        // because clearing the source could reset gunData.
        if (itemController.IsEmpty)
        {
            var temLevel = _parentCotroller.gunData.level;
            _parentCotroller.CleanItem();
            itemController.InitItem(temLevel,false);
            Destroy(gameObject);
            return;
        }

        // With different levels the two slots swap levels. With equal levels the target plays its
        // upgrade animation and the source is cleared, but only while level + 1 stays within 30.
        // Two level-5 guns merge; two level-30 guns show a max-level tip and the copy returns.
        if (_parentCotroller.gunData.level != itemController.gunData.level)
        {
            var temLevel = _parentCotroller.gunData.level;
            _parentCotroller.InitItem(itemController.gunData.level,false);
            itemController.InitItem(temLevel,false);
        }else if (itemController.gunData.level + 1 <= 30)
        {
            itemController.PlayUpgradeAni();
            _parentCotroller.CleanItem();
        }
        else
        {
            GloablCanvasManager.Instance.ShowTips("已达到最高等级！");
            _moveToParentPos();
            return;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Slides the copy to the return object over 0.2 seconds. Only after the tween completes does
    /// it clear the overlap list and destroy itself, so the copy stays visible while it moves.
    /// </summary>
    private void _moveToParentPos()
    {
        _tween = gameObject.transform.DOMove(_parent.transform.position, 0.2f);
        _tween.OnComplete( () =>
        {
            _transFormList.Clear();
            Destroy(gameObject);
        });
    }
}
