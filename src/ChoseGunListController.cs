/*
 * Manages the gun selection slots: it fills them from ChoseGunManager's gun dictionary, routes
 * clicks by gun state, and keeps at most one slot selected with its gun equipped on the player.
 * Selecting calls SetupWeapon with that gun's data. Deselecting, or a trial ending on the selected
 * slot, re-equips the player's saved gun and level with null data. A trial click starts a
 * 15-second timer on the slot. An await-state click without a running trial shows a rewarded video
 * and unlocks the gun in its callback.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class ChoseGunListController : MonoBehaviour
{
    public ChoseGunItemController[] itemList;
    public BaseGameUIController uIController;
    /// <summary>
    /// Null when no slot is selected and the player uses the saved gun.
    /// </summary>
    private ChoseGunItemController _choseGunItem;
    public ChoseGunItemController choseGunItem
    {
        get
        {
            return _choseGunItem;
        }
    }
    /// <summary>
    /// Slot waiting on the rewarded video; cleared once the reward is granted.
    /// </summary>
    private ChoseGunItemController _videoItem;
    private void Start()
    {
        foreach (var itemController in itemList)
        {
            // The foreach variable is a fresh copy per iteration, so each listener captures its
            // own slot.
            itemController.button.onClick.AddListener(() => {
                _clickItem(itemController);
            });
        }
        // Each dictionary entry takes the first empty slot; entries beyond the number of slots get
        // none.
        foreach (var gunItemKey in ChoseGunManager.Instance.gunItemDic.Keys)
        {
            var item = ChoseGunManager.Instance.gunItemDic[gunItemKey];
            for (int i = 0; i < itemList.Length; i++)
            {
                // A slot counts as empty while its gunItemData is null, which holds until Init
                // runs.
                if (itemList[i].gunItemData == null)
                {
                    itemList[i].Init(item, this);
                    itemList[i].gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same empty-slot search as Start; does nothing when every slot is full.
    /// </summary>
    public void AddItem(GunItemData itemData)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].gunItemData == null)
            {
                itemList[i].Init(itemData, this);
                itemList[i].gameObject.SetActive(true);
                return;
            }
        }
    }
    /// <summary>
    /// Only the first slot holding a gun of the same type is re-initialised, and its active state
    /// is left unchanged.
    /// </summary>
    public void ReplaceItem(GunItemData itemData)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].gunItemData != null && itemList[i].gunItemData.type == itemData.type)
            {
                itemList[i].Init(itemData, this);
                break;
            }
        }
    }
    private void _clickItem(ChoseGunItemController itemController)
    {
        switch (itemController.gunItemData.state)
        {
            case GunItemState.getGun:
                _choseGun(itemController);
                break;
            case GunItemState.tryUseGun:
                // Starting a trial switches the state to awaitGetGun, so later clicks land in the
                // branch below while the timer runs.
                itemController.tryUseTime = 15;
                itemController.gunItemData.state = GunItemState.awaitGetGun;
                _choseGun(itemController);
                break;
            case GunItemState.awaitGetGun:
                // During a running trial, clicking toggles selection with no video.
                if (itemController.tryUseTime != -1)
                {
                    _choseGun(itemController);
                    return;
                }
                _videoItem = itemController;
                // The callback reads _videoItem, so it grants the gun to the slot clicked here.
                GameConst.Instance.sdkManager.showRewardVideo("game_gun", () => {
                    _getAward();
                });
                break;
        }
    }
    private void _getAward()
    {
        _videoItem.gunItemData.state = GunItemState.getGun;
        _videoItem.ChangeState();
        _choseGun(_videoItem);
        _videoItem = null;
    }

    private void _choseGun(ChoseGunItemController itemController)
    {
        // The previous slot's highlight is cleared first in both branches.
        if (_choseGunItem)
        {
            _choseGunItem.Bg.sprite = _choseGunItem.NormalBgSprite;
        }
        // Clicking the selected slot again deselects it.
        if (_choseGunItem == itemController)
        {
            _choseGunItem = null;
            uIController.SceneController.PlayerController.SetupWeapon(PlayerInfoManager.Instance.CurrentSelectGun, PlayerInfoManager.Instance.currentSelectGunLevel, null);
        }
        else
        {
            _choseGunItem = itemController;
            _choseGunItem.Bg.sprite = _choseGunItem.SelectBgSprite;
            uIController.SceneController.PlayerController.SetupWeapon(itemController.gunItemData.name, PlayerInfoManager.Instance.currentSelectGunLevel, itemController.gunItemData);
        }
    }

    /// <summary>
    /// Called by a slot when its trial ends or it is re-initialised mid-trial; the saved weapon is
    /// restored only if that slot was the selected one.
    /// </summary>
    public void RecoveryGun(ChoseGunItemController itemController)
    {
        itemController.Bg.sprite = itemController.NormalBgSprite;
        if (itemController == _choseGunItem)
        {
            _choseGunItem = null;
            uIController.SceneController.PlayerController.SetupWeapon(PlayerInfoManager.Instance.CurrentSelectGun, PlayerInfoManager.Instance.currentSelectGunLevel, null);
        }
    }
}
