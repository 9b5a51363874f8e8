/*
 * Builds a scrolling list of 30 gun rows, one per level, and lets the player pick which unlocked
 * level is shown, keeping one row marked as equipped. Init stores the scene controller and wires
 * closing, then InitItem creates the rows and scrolls to the shown level. ClickItem writes the
 * choice to PlayerInfoManager.Instance.showGunData.level and refreshes both affected rows.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipDialogController : DialogBase
{
    public Button CloseButton;
    public GameObject Content;
    public GameObject ItemPrefab;
    public ScrollRect scrollRect;

    private   EquipItemController _equipItemController;
    private   int _startLevel;
    MainSceneController _sceneController;
    protected override void Start()
    {
        base.Start();
    }

    public void Init(MainSceneController mainSceneController)
    {
        _sceneController = mainSceneController;
        _startLevel = PlayerInfoManager.Instance.showGunData.level;
        CloseButton.onClick.AddListener(Close);
        InitItem();
    }

    public void InitItem()
    {
        for (var i = 1; i <=30; i++)
        {
            GameObject itemObject = Instantiate(ItemPrefab, Content.transform);
            EquipItemController _equip = itemObject.GetComponent<EquipItemController>();
            _equip.Init(i);
            _equip.SetButtonStatus();
            if (i==PlayerInfoManager.Instance.showGunData.level)
            {
                // Remembers the row for the level shown now, so ClickItem can reset that row's
                // button when another row is chosen.
                _equipItemController = _equip;
            }
            _equip.UseButton.onClick.AddListener(() =>
            {
                ClickItem(_equip);
            });
        }

        // The scroll position comes from the shown level. Level 1 gives 1 (the top), level 10
        // gives 1 - 9/25.8 ≈ 0.65, and level 27 or higher goes below zero and is set to 0.0001.
        var unit = (PlayerInfoManager.Instance.showGunData.level - 1) * (1f / 25.8f);
        var value = 1 - unit;
        if (value < 0)
        {
            value = 0.0001f;
        }
        scrollRect.verticalScrollbar.value = value;
    }

    private void ClickItem(EquipItemController equipController)
    {
        if (equipController == _equipItemController)
        {
            return;
        }
        else
        {
            // The level is written before either SetButtonStatus call, because each row compares
            // itself with it to pick its equipped or normal look.
            PlayerInfoManager.Instance.showGunData.level = equipController.level;
            _sceneController.UpdateShowItem();
            equipController.SetButtonStatus();
            _equipItemController.SetButtonStatus();
            _equipItemController = equipController;
            
        }
    }
    void Close()
    {
        CloseDialog();    
        _sceneController.showGunController.HideOtherGun();        
    }
}
