/*
 * Computes an enemy's next horizontal velocity from flag-combined steering. Seek pulls toward the
 * player, and wander adds a jittered point on a circle ahead. The summed force is capped at
 * MaxForce and applied over the frame, then the result is capped at MaxSpeed. The only state kept
 * between calls is the wander point.
 */
using UnityEngine;

/// <summary>
/// 怪物移动转向：EnemyController 移动时每帧调用 applyVelocity，返回新的速度。
/// Seek 朝玩家走，Wander 在前进方向上加随机摆动，两者可以组合。
/// </summary>
public class SteeringBehaviors : MonoBehaviour
{
    /// <summary>
    /// Tested as bit flags, so a value with both bits set runs both behaviours and adds their
    /// forces.
    /// </summary>
    public SteeringType Type = SteeringType.Seek;
    //最大移动速度（米/秒）
    public float MaxSpeed = 2f;
    //最大转向加速度
    public float MaxForce = 10f;
    //Wander：前方圆心距离、圆半径、每秒随机抖动
    public float WanderDistance = 2f;
    public float WanderRadius = 1f;
    public float WanderJitter = 2f;

    private EnemyController _enemyController;
    private Vector3 _wanderTarget = Vector3.zero;

    public Vector3 applyVelocity(Vector3 currentVelocity)
    {
        if (!_enemyController)
        {
            _enemyController = GetComponent<EnemyController>();
        }

        Vector3 steering = Vector3.zero;
        if ((Type & SteeringType.Seek) != 0)
        {
            steering += _seek(currentVelocity);
        }
        if ((Type & SteeringType.Wander) != 0)
        {
            steering += _wander();
        }

        // Example: at rest, with MaxForce 10 and a 0.02 s frame, a force of magnitude 12 is cut to
        // 10 and adds 0.2 m/s this frame.
        Vector3 velocity = currentVelocity + _truncate(steering, MaxForce) * Time.deltaTime;
        // 只在水平面移动，飞行怪保持自己的高度
        velocity.y = 0;
        return _truncate(velocity, MaxSpeed);
    }

    /// <summary>
    /// 期望速度为朝玩家的最大速度，转向力 = 期望速度 - 当前速度
    /// </summary>
    private Vector3 _seek(Vector3 currentVelocity)
    {
        // Without a player, seek adds nothing and wander alone steers.
        if (!_enemyController || !_enemyController.sceneController || !_enemyController.sceneController.PlayerController)
        {
            return Vector3.zero;
        }

        Vector3 toTarget = _enemyController.sceneController.PlayerController.transform.position - transform.position;
        toTarget.y = 0;
        // On top of the player, the zero vector normalizes to zero, so the desired speed is zero
        // and the force brakes the enemy.
        Vector3 desired = toTarget.normalized * MaxSpeed;
        return desired - currentVelocity;
    }

    private Vector3 _wander()
    {
        float jitter = WanderJitter * Time.deltaTime;
        _wanderTarget += new Vector3(Random.Range(-1f, 1f) * jitter, 0, Random.Range(-1f, 1f) * jitter);
        // Projecting back onto the circle keeps the point at WanderRadius however far the jitter
        // pushed it.
        _wanderTarget = _wanderTarget.normalized * WanderRadius;
        Vector3 forward = transform.forward;
        forward.y = 0;
        // The circle sits along the facing, but the point on it is held in world axes and does not
        // turn with the enemy.
        return forward.normalized * WanderDistance + _wanderTarget;
    }

    private Vector3 _truncate(Vector3 vector, float max)
    {
        if (vector.magnitude > max)
        {
            return vector.normalized * max;
        }
        return vector;
    }
}
