/*
 * A damped spring that moves an Euler-angle vector toward a target. Call Update once per frame
 * with the elapsed time and the current target.
 */
using UnityEngine;

public class SpringEulerAngle
{
    //阻尼比
    float damp;
    //频率
    float frequence = 1f;

    public Vector3 value = Vector2.zero;
    //dampValue就是加速度或者叫阻力
    Vector3 dampValue = Vector2.zero;
    public SpringEulerAngle(float damp, float frequence)
    {
        this.damp = damp;
        this.frequence = frequence;
    }

    public void Update(float deltaTime, Vector3 target)
    {
        // Moves value against dampValue, which tracks the offset from target, so value closes on
        // target; frequence scales the step.
        value -= dampValue * deltaTime * frequence;
        // dampValue eases toward the current offset at rate damp, per axis by the shortest angle.
        dampValue = eulerLerp(dampValue, value - target, deltaTime * damp);
    }
    public static Vector3 eulerLerp(Vector3 left, Vector3 right, float t)
    {
        Vector3 v = new Vector3();
        v.x = Mathf.LerpAngle(left.x, right.x, t);
        v.y = Mathf.LerpAngle(left.y, right.y, t);
        v.z = Mathf.LerpAngle(left.z, right.z, t);
        return v;
    }
}
