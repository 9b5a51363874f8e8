/*
 * Moves a bullet in a straight line along the direction given to ShootBullet, facing that way, and
 * destroys it after lifeTime seconds.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float lifeTime = 5f;
    public float bulletSpeed = 10f;
    public float hitColliderRadius = 0.1f;
    private Vector3 _velocity = Vector3.zero;
    public Vector3 Velocity
    {
        get
        {
            return _velocity;
        }

    }
    public void ShootBullet(Vector3 dir)
    {
        _velocity = dir * bulletSpeed;

        Vector3 aim = transform.position + _velocity;
        transform.LookAt(aim, Vector3.up);
        GameObject.Destroy(gameObject, lifeTime);
    }

    private void Update()
    {
        // Velocity is added each frame without deltaTime, so bulletSpeed is in units per frame: a
        // speed of 10 moves 10 units every Update.
        Vector3 aim = transform.position + _velocity;
        transform.position = aim;
    }
}
