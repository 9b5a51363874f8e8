using UnityEngine;

/// <summary>
/// 场景中可被射击拾取的道具（血袋、激光、无敌、汽油、轰炸、弹药、枪）。
/// 效果由 WeaponController 按 tag 处理，这里只负责命中表现和销毁。
/// </summary>
public class PropController : MonoBehaviour
{
    //命中特效，可为空
    public GameObject HitEffect;

    private bool _isHit;

    /// <summary>
    /// 道具被击中：有特效就播放，然后销毁道具
    /// </summary>
    public void Hit()
    {
        // A piercing shot can hit several colliders of one pickup in the same ray; the effect is
        // spawned only once.
        if (_isHit) return;
        _isHit = true;

        if (HitEffect)
        {
            // Parented like the pickup (ItemGroup), so a level restart clears it too.
            GameObject effect = Instantiate(HitEffect, transform.parent);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            Destroy(effect, 2f);
        }

        Destroy(gameObject);
    }
}
