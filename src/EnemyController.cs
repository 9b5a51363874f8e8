/*
 * Drives one enemy: it walks toward the player each frame, stops within attack range and triggers
 * attacks on a timer, takes damage that can stun it, and on death plays an animation or goes
 * ragdoll, drops items, updates the scene controller's counters and destroys itself. Init must run
 * before Update does anything, since Update returns early while the scene controller is unset.
 * Start collects the ragdoll rigidbodies and begins walking. The _died flag makes most entry
 * points return early, so death is processed once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Chooses which hits stun: every hit, only critical hits, or none; Hurt checks it together
    /// with StunDuring being above zero.
    /// </summary>
    public enum StunType
    {
        STUN_EVERYTHING = 0,
        STUN_CRIT = 1,
        STUN_NONE = 2,
    }
    public string nameStr;
    public FlagController flagController;
    public bool IsBoss;
    public Rigidbody BodyRigidbody;
    public GameObject Arrow;
    public MasterHPController hpController;
    public Animator EnemyAnimatior;
    public Transform RootBone;
    public GameObject NormalHitSplatter;
    public GameObject CritHitSplatter;
    public GameObject DeathSplatter;
    public float MinYOffset;
    public float MaxYOffset;
    public GameObject BulletPrefab;
    public Transform BulletStart;
    public Transform RagdollRoot;
    /// <summary>
    /// Seconds between death processing and destroying the GameObject.
    /// </summary>
    public float DestoryDely = 1.5f;
    /// <summary>
    /// When set, a stun from a raycast hit pushes the hit rigidbody instead of triggering the Hurt
    /// animation.
    /// </summary>
    public bool RagdollHurt;
    /// <summary>
    /// When set, death turns off the animator and frees the ragdoll bodies instead of setting the
    /// Die trigger.
    /// </summary>
    public bool RagdoolDie;
    public float RagdoolDieImpulse = 200.0f;
    public EnemyController.StunType StunStatus;
    /// <summary>
    /// Seconds a stun lasts; zero or below turns stunning off whatever StunStatus is.
    /// </summary>
    public float StunDuring = 1f;
    /// <summary>
    /// Minimum seconds between attacks, compared against Time.time in Update.
    /// </summary>
    public float AttackDely = 2.0f;
    /// <summary>
    /// Horizontal distance to the player at which movement stops and attacks may begin.
    /// </summary>
    public float AttackRanage = 1.5f;

    public double hp { get { return _hp;} }
    public float maxHp { get { return _maxHp;} }
    public BaseGameController sceneController { get { return _sceneController;} }
    public Vector3 Velocity { get { return _velocity;} }
    public event Action OnEnemeyAttack;
    public double Defence { get { return _defence;} }

    /// <summary>
    /// Default until Init copies MasterInfo.MaxHP.
    /// </summary>
    private float _maxHp = 1.6f;
    private bool _move;
    private bool _died;
    /// <summary>
    /// Starts very large so no attack fires before the first movement step measures the real
    /// distance.
    /// </summary>
    private float _targetDistance = int.MaxValue;
    private double _hp;
    private float _lastAttackTime;
    private Vector3 _velocity = Vector3.zero;
    private BaseGameController _sceneController;
    private int _waveCount;
    private List<Rigidbody> _ragdollRigidbody = new List<Rigidbody>();
    private double _defence;
    private float _stunRemain;
    private SteeringBehaviors _steeringBehaviors;
    public Color HurtColor;
    public Transform HpPoint;

    public float DissolveAfterDeath;
    public float DissolveDuring = 1.0f;
    public Material DissolveMaterial;

    /// <summary>
    /// Copies stats from masterInfo and adds this enemy to the scene controller's enemyCount, which
    /// _dieProcessing later decrements.
    /// </summary>
    public void Init(int waveCount, BaseGameController sceneController, MasterInfo masterInfo)
    {
        _sceneController = sceneController;
        _waveCount = waveCount;
        _maxHp = masterInfo.MaxHP;
        _damage = masterInfo.Damage;
        _defence = masterInfo.Defence;

        var level_cfg = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel);
        // Raises defence when the selected gun is below the level's recommended level: for
        // recommended 5, gun 3 and levelDefense 2, defence grows by (5-3)*2 = 4.
        if(PlayerInfoManager.Instance.currentSelectGunLevel < level_cfg.RecommendedLevel)
        {
            _defence += (level_cfg.RecommendedLevel - PlayerInfoManager.Instance.currentSelectGunLevel) * ConfigManager.Instance.levelDefense;
        }

        _hp = _maxHp;
        _sceneController.enemyCount += 1;
        if (flagController)
        {
            flagController.Init(_sceneController);
        }
    }
    private double _damage = 1;

    void Start()
    {
        _steeringBehaviors = GetComponent<SteeringBehaviors>();
        if (RagdollRoot)
        {
            // Makes every rigidbody under RagdollRoot kinematic so the animator drives the body
            // until a ragdoll death or ragdoll hurt frees them.
            GeneralUtils.Traversal(RagdollRoot, (t) =>
            {
                var r = t.GetComponent<Rigidbody>();
                if (r)
                {
                    r.isKinematic = true;
                    _ragdollRigidbody.Add(r);
                }
            });
        }
        // Movement is flagged at once, but Update only steps once Init has supplied the scene
        // controller.
        Walk();
    }

    /// <summary>
    /// Sets current health directly without touching _maxHp or the death state.
    /// </summary>
    public void ResetHP(float hp)
    {
        _hp = hp;
    }

    public bool IsDeath()
    {
        return _died;
    }

    /// <summary>
    /// Subtracts the raw damage, without using Defence, grants gold and dies when health reaches
    /// zero, then may stun; Stun returns early after death, so a killing blow does not stun.
    /// </summary>
    public void Hurt(double damage, bool crit, Vector3 dir, bool isHitHead = false)
    {
        // Hits on an enemy with no health left are ignored, so later hits award no further gold.
        if (_hp <= 0)
        {
            return;
        }
        _hp -= damage;
        if (_hp <= 0)
        {
            sceneController.AddGold(isHitHead);
            Die(dir);
        }

        // Critical hits stun under STUN_CRIT or STUN_EVERYTHING; normal hits only under
        // STUN_EVERYTHING.
        if (crit)
        {
            if (StunDuring > 0 && (StunStatus == StunType.STUN_CRIT || StunStatus == StunType.STUN_EVERYTHING))
            {
                Stun(StunDuring);
            }
        }
        else if (StunDuring > 0 && StunStatus == StunType.STUN_EVERYTHING)
        {
            Stun(StunDuring);
        }
    }

    /// <summary>
    /// Same damage, gold and stun rules as the direction overload, but it also spawns a splatter at
    /// the hit point and passes the hit on so ragdoll forces land on the struck rigidbody.
    /// </summary>
    public void Hurt(double damage, bool crit, RaycastHit hit, bool isHitHead = false)
    {
        if (_hp <= 0)
        {
            return;
        }
        _hp -= damage;
        GameObject splatter = null;
        if (_hp <= 0)
        {
            sceneController.AddGold(isHitHead);
            Die(hit);
            // A killing hit prefers DeathSplatter and falls back to the crit or normal splatter
            // when none is set.
            splatter = DeathSplatter;
            if (!splatter)
            {
                splatter = crit ? CritHitSplatter : NormalHitSplatter;
            }
        }
        else
        {
            splatter = crit ? CritHitSplatter : NormalHitSplatter;
        }

        if (splatter && RootBone)
        {
            var splatterInstance = Instantiate(splatter);
            // Parented to RootBone so the effect follows the body; the position is then set in
            // world space to the hit point, and the instance is removed after ten seconds.
            splatterInstance.transform.SetParent(RootBone, false);
            splatterInstance.transform.position = hit.point;
            Destroy(splatterInstance, 10f);
        }

        if (crit)
        {
            if (StunDuring > 0 && (StunStatus == StunType.STUN_CRIT || StunStatus == StunType.STUN_EVERYTHING))
            {
                Stun(StunDuring, hit);
            }
        }
        else if (StunDuring > 0 && StunStatus == StunType.STUN_EVERYTHING)
        {
            Stun(StunDuring, hit);
        }
    }

    public void Walk()
    {
        if (_died)
        {
            return;
        }
        // _move is what Update checks before stepping; the trigger only drives the animation.
        EnemyAnimatior.SetTrigger("Walk");
        _move = true;
    }

    public void Stop()
    {
        if (_died)
        {
            return;
        }
        EnemyAnimatior.SetTrigger("Stop");
        _move = false;
    }

    public void Attack()
    {
        if (_died)
        {
            return;
        }
        // Damage is not applied here; AttackHit and ShootBullet are the methods that hurt the
        // player.
        EnemyAnimatior.SetTrigger("Attack");
        if(OnEnemeyAttack != null)
        {
            OnEnemeyAttack();
        }
    }

    public void AttackHit()
    {
        var player = _sceneController.PlayerController;
        // Passes damage minus the player's defence: damage 5 against defence 2 sends 3.
        player.Hurt(_damage - player.Defence, HurtColor);
    }

    public void ShootBullet()
    {
        if (_died)
        {
            return;
        }
        if (BulletPrefab)
        {
            var bullet = Instantiate(BulletPrefab);
            bullet.transform.SetParent(_sceneController.EnemyGroup.transform);
            bullet.transform.position = BulletStart.position;
            var pos = _sceneController.PlayerController.transform.position;
            // The target is levelled to the bullet's height so the bullet faces the player
            // horizontally.
            pos.y = bullet.transform.position.y;
            bullet.transform.LookAt(pos, _sceneController.PlayerController.transform.up);
            bullet.GetComponent<EnemyBulletController>().Init(_damage, _sceneController, HurtColor);
        }
        else
        {
            Debug.LogWarningFormat("{0} bullet prefab missing", gameObject.name);
        }
    }

    public void Die(Vector3 dir)
    {
        if (_died)
        {
            return;
        }
        // The ragdoll path frees all collected bodies and pushes BodyRigidbody along dir scaled by
        // RagdoolDieImpulse; otherwise the Hurt trigger is cleared before Die is set.
        if (RagdoolDie)
        {
            EnemyAnimatior.enabled = false;
            _ragdollRigidbody.ForEach((Rigidbody rigidbody) =>
            {
                rigidbody.isKinematic = false;
            });
            if (BodyRigidbody)
            {
                BodyRigidbody.AddForce(dir * RagdoolDieImpulse, ForceMode.Impulse);
            }
        }
        else
        {
            EnemyAnimatior.ResetTrigger("Hurt");
            EnemyAnimatior.SetTrigger("Die");
        }
        _dieProcessing();
    }

    /// <summary>
    /// Like Die(Vector3), but the impulse goes on the hit rigidbody, pointing from the player's eye
    /// to the hit point.
    /// </summary>
    public void Die(RaycastHit hit)
    {
        if (_died)
        {
            return;
        }
        if (RagdoolDie)
        {
            EnemyAnimatior.enabled = false;
            _ragdollRigidbody.ForEach((Rigidbody rigidbody) =>
            {
                rigidbody.isKinematic = false;
            });
            var force = hit.point - _sceneController.PlayerController.Eye.transform.position;
            // Downward components are dropped so the impulse never points down: a shot along
            // (0,-1,1) becomes (0,0,1) before normalizing.
            if (force.y < 0)
            {
                force.y = 0;
            }
            force = Vector3.Normalize(force);
            hit.rigidbody.AddForce(force * RagdoolDieImpulse, ForceMode.Impulse);
        }
        else
        {
            EnemyAnimatior.ResetTrigger("Hurt");
            EnemyAnimatior.SetTrigger("Die");
        }
        _dieProcessing();
    }

    /// <summary>
    /// Shared end of both Die overloads: drops items, updates the scene's enemy count, remaining
    /// master hp, progress UI and hit count, and marks the enemy dead so later calls return early.
    /// </summary>
    private void _dieProcessing()
    {
        var dropCount = 1;
        if (IsBoss)
        {
            // Bosses drop 15 items instead of 1.
            dropCount = 15;
        }
        sceneController.DieDropItem(transform, dropCount);
        _sceneController.enemyCount -= 1;
        _move = false;
        _died = true;
        TaskManager.Instance.SetTaskTimes(GameType.TaskLoc.daily_pass.ToString());
        _sceneController.OnEnemyDie(_waveCount);
        // Subtracts the full max health, not the damage taken.
        _sceneController.currentMasterHp -= maxHp;
        _sceneController.UIController.UpdateMasterHpProgress();
        _sceneController.PlayerController.UpdateHitCount();
        if (Arrow)
        {
            Destroy(Arrow);
        }
        if (DissolveAfterDeath > 0 && DissolveMaterial)
        {
            // One copy of DissolveMaterial shared by all this enemy's renderers, so the tween on
            // _Threshold affects only this enemy.
            var material = new Material(DissolveMaterial);
            GeneralUtils.Traversal(transform, (trans) =>
            {
                var skinnedMeshRenderer = trans.GetComponent<SkinnedMeshRenderer>();
                if(skinnedMeshRenderer)
                {
                    var materials = skinnedMeshRenderer.materials;
                    for(var i=0;i<skinnedMeshRenderer.materials.Length;++i)
                    {
                        materials[i] = material;
                    }
                    // .materials returns a copy of the array, so the filled copy is assigned back
                    // to give every slot the dissolve material.
                    skinnedMeshRenderer.materials = materials;
                    skinnedMeshRenderer.material = material;
                }
                var meshRenderer = trans.GetComponent<MeshRenderer>();
                if(meshRenderer)
                {
                    var materials = meshRenderer.materials;
                    for(var i=0;i<meshRenderer.materials.Length;++i)
                    {
                        materials[i] = material;
                    }
                    meshRenderer.materials = materials;
                    meshRenderer.material = material;
                }
            });
            // Tweens _Threshold to 1 over DissolveDuring seconds after waiting DissolveAfterDeath
            // seconds; DestoryDely alone decides when the object is destroyed.
            material.DOFloat(1, "_Threshold", DissolveDuring).SetDelay(DissolveAfterDeath);
        }
        Destroy(gameObject, DestoryDely);
        //新手引导
        if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
        {
            sceneController.UIController.DestroyTutorial();
        }
        if (flagController)
        {
            Destroy(flagController.gameObject);
        }
    }

    /// <summary>
    /// Sets or restarts the stun timer; while it is above zero Update skips movement and attacks.
    /// </summary>
    public void Stun(float remain)
    {
        if (_died)
        {
            return;
        }
        _stunRemain = remain;
        if (!RagdollHurt)
        {
            EnemyAnimatior.SetTrigger("Hurt");
        }
    }

    /// <summary>
    /// With RagdollHurt, the hit rigidbody is freed and pushed by 10 against the surface normal;
    /// Update makes it kinematic again when the stun ends.
    /// </summary>
    public void Stun(float remain, RaycastHit hit)
    {
        if (_died)
        {
            return;
        }
        _stunRemain = remain;
        if (RagdollHurt)
        {
            hit.rigidbody.isKinematic = false;
            hit.rigidbody.AddForce(hit.normal * -10f, ForceMode.Impulse);
        }
        else
        {
            EnemyAnimatior.SetTrigger("Hurt");
        }
    }

    /// <summary>
    /// Each frame either counts down a stun or steps toward the player, then attacks when in range
    /// and the cooldown has passed.
    /// </summary>
    void Update()
    {
        if (!_sceneController || !_sceneController.PlayerController || _died)
        {
            return;
        }
        if (_stunRemain > 0)
        {
            _stunRemain -= Time.deltaTime;
            if (_stunRemain <= 0)
            {
                // Walking resumes only if the enemy was moving before; an enemy that stopped in
                // range stays stopped.
                if (_move)
                {
                    Walk();
                }
                // Restores animation and refreezes the ragdoll bodies with zero velocity, undoing
                // any ragdoll hurt.
                EnemyAnimatior.enabled = true;
                _ragdollRigidbody.ForEach((Rigidbody rigidbody) =>
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.isKinematic = true;
                });
            }
            return;
        }
        else
        {
            if (_move && !_died)
            {
                if (_steeringBehaviors)
                {
                    // Steering adjusts the velocity; without it the velocity keeps its last value,
                    // zero by default.
                    _velocity = _steeringBehaviors.applyVelocity(_velocity);
                }
                var pos = transform.position + _velocity * Time.deltaTime;
                // Faces the direction of travel before moving there.
                transform.LookAt(pos, _sceneController.PlayerController.transform.up);
                transform.position = pos;
                var playerPos = _sceneController.PlayerController.transform.position;
                // Distance is measured in the horizontal plane at the enemy's height.
                playerPos.y = transform.position.y;
                // 当前位置相对终点
                _targetDistance = Vector3.Distance(transform.position, playerPos);
                if (_targetDistance <= AttackRanage)
                {
                    Stop();
                }
            }
        }
        // _targetDistance keeps its last value after Stop, so a stopped enemy keeps attacking
        // every AttackDely seconds: with AttackDely 2 and the last attack at time 10, the next
        // fires at 12 or later.
        if (!_died && _targetDistance <= AttackRanage && Time.time - _lastAttackTime >= AttackDely)
        {
            var playerPos = _sceneController.PlayerController.transform.position;
            playerPos.y = transform.position.y;
            transform.LookAt(playerPos, _sceneController.PlayerController.transform.up);
            Attack();
            _lastAttackTime = Time.time;
        }
    }
}
