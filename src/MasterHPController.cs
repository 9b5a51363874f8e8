/*
 * Shows one enemy's name and health fraction on a slider and turns it every frame to match the
 * player camera's rotation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 怪物头顶血条，挂在 EnemyController.HpPoint 下；首次受击时由 BaseGameUIController 创建。
/// </summary>
public class MasterHPController : MonoBehaviour
{
    public Slider HPSlider;
    public Text NameText;

    private BaseGameController _sceneController;

    public void Init(BaseGameController sceneController, string enemyName)
    {
        _sceneController = sceneController;
        NameText.text = enemyName;
        HPSlider.value = 1;
    }

    /// <summary>
    /// ratio = 当前血量 / 最大血量，0..1
    /// </summary>
    public void UpdateHPSlider(double ratio)
    {
        // The slider limits the value to its own min and max; with 0 and 1, a ratio of 0.25 shows
        // a quarter bar.
        HPSlider.value = (float)ratio;
    }

    void Update()
    {
        // 血条始终朝向玩家视角，和 FlagController 一样
        if (_sceneController && _sceneController.PlayerController && _sceneController.PlayerController.Eye)
        {
            transform.rotation = _sceneController.PlayerController.Eye.transform.rotation;
        }
    }
}
