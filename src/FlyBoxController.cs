/*
 * A fly box that opens into an item of level 1 or 2, either when clicked or on its own after 2.5
 * seconds. Init must be called first to bind the ItemController and the click listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyBoxController : MonoBehaviour
{
    public Button button;
    private ItemController _itemController;
    private float _autoOpenTime = 2.5f;
    public void Init(ItemController itemController)
    {

        _itemController = itemController;
        button.onClick.AddListener(_onClick);
    }

    private void _onClick()
    {
        AudioManager.Instance.PlayEffect(AudioName.ammobox);
        // The roll is 1 to 100 inclusive. If level_1 is 30, rolls from 1 to 30 give level 1, so
        // about 30% of boxes are level 1 and the rest are level 2.
        var roll = new System.Random().Next(1, 101);
        var level = 2;
        if (roll <= (int)GameConst.Instance.FlyBoxConfig["level_1"])
        {
            level = 1;
        }

        _itemController.InitItem(level, true);
        Destroy(gameObject);
    }

    void Update()
    {
        _autoOpenTime -= Time.deltaTime;
        if (_autoOpenTime <= 0)
        {
            _onClick();
        }
    }
}
