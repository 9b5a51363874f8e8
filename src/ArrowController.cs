using UnityEngine;

/// <summary>
/// 怪物方位箭头：怪物不在视线范围内时显示，并指向怪物所在的方向。
/// 箭头对象由 EnemyController.Arrow 持有，怪物死亡或清场时销毁。
/// </summary>
public class ArrowController : MonoBehaviour
{
    //箭头图形（默认朝上），在视线内时隐藏
    public GameObject ArrowObject;
    //目标与视线方向的夹角小于该值（度）时视为在视野内
    public float HideAngle = 30f;

    private Transform _target;
    private Transform _eye;

    public void Init(Transform target, Transform eye)
    {
        _target = target;
        _eye = eye;
        _updateArrow();
    }

    void Update()
    {
        _updateArrow();
    }

    private void _updateArrow()
    {
        // The enemy can be destroyed before its arrow; an arrow without a target has nothing left
        // to point at.
        if (!_target)
        {
            Destroy(gameObject);
            return;
        }

        // A hidden enemy (a boss during its roar) shows no arrow yet.
        if (!_eye || !_target.gameObject.activeInHierarchy)
        {
            ArrowObject.SetActive(false);
            return;
        }

        // 目标在视角坐标系中的方向
        Vector3 dir = Quaternion.Inverse(_eye.rotation) * (_target.position - _eye.position);
        float horizontal = Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
        float angle = Mathf.Atan2(horizontal, dir.z) * Mathf.Rad2Deg;
        if (angle <= HideAngle)
        {
            ArrowObject.SetActive(false);
            return;
        }

        ArrowObject.SetActive(true);
        // 屏幕平面上的朝向：箭头默认朝上，目标在右侧时顺时针转
        float rotateZ = Mathf.Atan2(-dir.x, dir.y) * Mathf.Rad2Deg;
        if (horizontal < 0.001f)
        {
            // 正后方：箭头朝下
            rotateZ = 180f;
        }
        transform.localRotation = Quaternion.Euler(0, 0, rotateZ);
    }
}
