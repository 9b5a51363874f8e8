/*
 * Drives a wandering box monster that lives for a set time, then dies, and drops gold each time it
 * is hit. Update counts down _lifeTime. On expiry it marks the monster dead, reports the death to
 * the scene controller when the level's BoxMonster value is 1, plays the die animation and
 * destroys the object a second later. While alive, the monster steers toward a random target and
 * picks a new one once within 3 units. Init should run before the first Update or hit, since
 * _sceneController is only set there.
 */
using UnityEngine;

public class BoxMasterController : MonoBehaviour
{
    public GameObject HitEffect;
    private Animator _animator;
    private GameSceneController _sceneController;
    /// <summary>
    /// Default of 15 seconds, replaced by the time passed to Init.
    /// </summary>
    private float _lifeTime = 15;
    public float Speed = 5;
    private bool _move = true;
    private bool _died = false;
    private Vector3 _targetPos;
    void Start()
    {
        _animator = GetComponent<Animator>();
        _targetPos = transform.position;
    }
    public void Init(GameSceneController sceneController, float time)
    {
        _sceneController = sceneController;
        _lifeTime = time;
    }
    private void Update()
    {
        if (_died) return;
        _lifeTime -= Time.deltaTime;
        // Death happens at most once: _died is set first, so later frames leave at the top of
        // Update.
        if (!_died && _lifeTime <= 0)
        {
            _died = true;
            if (_sceneController.currentLevel.BoxMonster == 1)
            {
                _sceneController.OnEnemyDie(1);
                _sceneController.UIController.UpdateMasterHpProgress();
            }
            _animator.SetTrigger("Die");
            Destroy(gameObject, 1);
        }
        // On the death frame _died is already true, so movement is skipped from then on.
        if (_move && !_died)
        {
            // Start sets _targetPos to the spawn position, so the first frame picks a random
            // target immediately.
            if (Vector3.Distance(_targetPos, transform.position) <= 3) _randomTargetPos();
            Quaternion targetRotation = Quaternion.LookRotation((_targetPos - transform.position).normalized, Vector3.up);
            // Slerp with a fixed 0.05 factor turns 5% of the remaining angle each frame, so
            // turning rate depends on frame rate while forward movement is scaled by deltaTime.
            transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, 0.05f);
            Vector3 newPosition = transform.position + transform.forward * this.Speed * Time.deltaTime;
            transform.position = newPosition;
        }
    }
    public void Hurt(RaycastHit hit)
    {
        // The level-win flag is set even when the monster is already dead, because this line runs
        // before the guard.
        _sceneController.boxMonsterLevelWin = true;
        if (_died)return;
        // The hit effect is parented to the monster's parent, not the monster, so it is not
        // removed with the monster's destruction.
        GameObject hitEffectObject = Instantiate(HitEffect, transform.parent);
        hitEffectObject.transform.position = hit.point;
        Destroy(hitEffectObject, 2);
        _animator.SetTrigger("TakeDamage");
        _sceneController.DropGold(this.transform, 1);
        _sceneController.AddGold(false);
    }
    /// <summary>
    /// Same as the raycast overload, but the hit effect is placed at the monster's own position.
    /// </summary>
    public void Hurt()
    {
        _sceneController.boxMonsterLevelWin = true;
        if (_died) return;
        GameObject hitEffectObject = Instantiate(HitEffect, transform.parent);
        hitEffectObject.transform.position = this.transform.position;
        Destroy(hitEffectObject, 2);
        _animator.SetTrigger("TakeDamage");
        _sceneController.DropGold(this.transform, 1);
        _sceneController.AddGold(false);
    }
    private void _randomTargetPos()
    {
        // New target has x between -20 and 20, z between -30 and 0, and y 0.
        _targetPos = new Vector3(UnityEngine.Random.Range(-20, 20f), 0, UnityEngine.Random.Range(-30f, 0));
    }
}
