/*
 * Runs a firearm: ammo, reloads, spread, hit detection and effects. Fire starts the fire animation
 * and spends a bullet. The actual hit work is done in Shoot, and _shotting stays set until
 * ShotComplete is called; Reload likewise waits for ReloadComplete. Shoot casts one ray per pellet
 * from the character's Eye, either piercing (RaycastAll) or nearest-only. It applies damage to
 * enemies and activates the props it hits. Update counts down the infinite-ammo timer. For weapon
 * types 2 and 3 it also shrinks the spread back after firing stops. Init must be called with the
 * character before Shoot, Update's countdown or AddInfiniteTime run, since these all use
 * _charactor.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    /// <summary>
    /// ShotRanage below is the maximum ray length for both raycast modes in Shoot, and also sets
    /// the far point the bullet track is aimed at.
    /// </summary>
    [Header("Sound")]
    public float ShotRanage = 100;
    /// <summary>
    /// Magazine size. Reloads top the count up to this value, and so does the end of infinite ammo.
    /// </summary>
    public int StoreBulletNum = 6;
    public float RecoilY = 20;
    public float RecoilX = 20;
    public float RecoilSpeed = 0.75f;
    public float RecoverRecoilSpeed = 0.75f;
    public float SpringDamp = 20;
    public float SpringFrequence = 15;
    public float AimmingSpeed = 0.15f;
    public float ShakingSpeed = 0.01f;
    public float AimmingOffset = 3.5f;
    /// <summary>
    /// When true, Fire is ignored until ShotComplete clears _shotting, so each shot must finish
    /// before the next one starts.
    /// </summary>
    public bool Semi = true;
    /// <summary>
    /// Number of pellets per Shoot call. Each pellet gets its own random spread, raycast and bullet
    /// track.
    /// </summary>
    public int AmmonCount = 1;
    public float AutoModeShotDely = 0.2f;
    /// <summary>
    /// Base damage per ray hit. The enemy's Defence is subtracted from it before any crit.
    /// </summary>
    private double _weaponDamage = 0.6f;
    /// <summary>
    /// Multiplier applied when the critChance roll succeeds.
    /// </summary>
    private float _criteDamage = 1.5f;
    //内部参数
    public GameObject BulletTrack;
    public GameObject BulletPrefab;
    public GameObject CasingPrefab;
    public GameObject MuzzleFlashPrefab;
    public Transform BarrelTransform;
    public Transform CasingExitLocation;
    /// <summary>
    /// Largest random offset, per axis, added to the Eye's local forward vector. At 0.05 a ray can
    /// stray by about atan(0.05), roughly 2.9 degrees, on each axis.
    /// </summary>
    public float AccuracyRange;
    /// <summary>
    /// Force applied to the optional physical bullet. At zero or below, no bullet object is
    /// spawned; the raycast still deals the damage.
    /// </summary>
    public float shotPower;
    public GameObject Spark;
    /// <summary>
    /// When true, a ray affects everything it passes through in range; when false, it affects only
    /// the first collider.
    /// </summary>
    public bool PassThrough;
    public int AutoShotTime = int.MaxValue;
    Animator _animator;
    PlayerCharatorController _charactor;
    int _currentBullet;
    /// <summary>
    /// True from a successful Fire until ShotComplete. It blocks Semi weapons from firing again and
    /// pauses the spread recovery in Update.
    /// </summary>
    bool _shotting;
    /// <summary>
    /// True from Reload until ReloadComplete. Fire and Shoot do nothing while it is set.
    /// </summary>
    bool _reloading;
    /// <summary>
    /// Rays only collide with objects on the Enemy and Default layers.
    /// </summary>
    int _shootLayaMask;
    /// <summary>
    /// Values 2 and 3 enable spread bloom and recovery. Value 4 makes floor hits call GunGasoline
    /// at the hit point.
    /// </summary>
    int _type;
    public double WeaponDamage { 
        get { 
            return _weaponDamage; 
        }
        set {
            _weaponDamage= value;
        }
    }

    public int CurrentBullet { get { return _currentBullet; } }

    public bool Shotting { get { return _shotting; } }

    public int type {
        get { return _type; } 
        set { 
            _type = value;  
        } 
    }
    //音频
    public AudioSource FireAudio;
    public AudioSource ReloadAudio;

    public GameObject AimObject;
    /// <summary>
    /// ShotAction is raised once per Shoot, after all pellets. ReloadAction is raised on every
    /// completed or forced reload. ShotCompleteAction is raised by ShotComplete.
    /// </summary>
    public event System.Action ShotAction;
    public event System.Action ReloadAction;
    public event System.Action ShotCompleteAction;

    /// <summary>
    /// Seconds of infinite ammo left. Update counts it down and ends infinite mode when it reaches
    /// zero.
    /// </summary>
    private float _infiniteTime;
    /// <summary>
    /// Set to the remaining total each time infinite time is added.
    /// </summary>
    private float _infiniteAllTime;

    public float infiniteTime { 
        get {
            return _infiniteTime;
        }
        set { 
            _infiniteTime = value;
        }
    }
    public float infiniteAllTime { get { return _infiniteAllTime; } set { _infiniteAllTime = value; } }

    public float initAccuracyRange { get { return _initAccuracyRange; } }

    private bool _isInfinite;
    /// <summary>
    /// Records the inspector AccuracyRange as the resting spread, with a cap of 1.5 times that
    /// value and a step of one twentieth of it. For example, 0.02 gives a max of 0.03 and a step of
    /// 0.001, so ten bloom steps take the spread from rest to max.
    /// </summary>
    void Start()
    {
        if (BarrelTransform == null)
            BarrelTransform = transform;

        _shootLayaMask = LayerMask.GetMask("Enemy", "Default");
        _animator = GetComponent<Animator>();
        _initAccuracyRange = AccuracyRange;
        _maxAccuracyRange = _initAccuracyRange * 1.5f;
        _addAccuracyRange = _initAccuracyRange / 20f;
    }

    /// <summary>
    /// A forced ReloadComplete fills the magazine even though no reload is running.
    /// </summary>
    public void Init(PlayerCharatorController charactor)
    {
        _charactor = charactor;
        ReloadComplete(true);
    }

    /// <summary>
    /// Spawns one spark and one muzzle flash at z = -1000, far from the origin, and destroys both
    /// after 10 seconds.
    /// </summary>
    public void PrewarmGunEffect()
    {
        Destroy(Instantiate(Spark, new Vector3(0, 0, -1000), new Quaternion()),10);
        Destroy(Instantiate(MuzzleFlashPrefab, new Vector3(0, 0, -1000), new Quaternion()), 10);
    }

    /// <summary>
    /// A second call during a reload is ignored. The reload only ends when ReloadComplete is
    /// called.
    /// </summary>
    public void Reload()
    {
        if (_reloading) return;
        _reloading = true;
        _animator.SetTrigger("Reload");

        if (ReloadAudio)
            ReloadAudio.Play();
    }

    private float _initAccuracyRange;
    private float _maxAccuracyRange;
    private float _addAccuracyRange;
    /// <summary>
    /// Countdown between spread-recovery steps.
    /// </summary>
    private float _autoReduceAccuracyTime;

    private void Update()
    {
        if (_infiniteTime > 0)
        {
            _infiniteTime -= Time.deltaTime;
            // When the timer expires, it is clamped to 0, infinite mode is turned off, the
            // magazine is refilled to StoreBulletNum, and the UI switches back from the infinite
            // label to the bullet count.
            if (_infiniteTime <= 0)
            {
                _infiniteTime = 0;
                _isInfinite = false;
                _currentBullet = StoreBulletNum;
                _charactor.SceneController.UIController.UpdateCurrentBulletText();
                _charactor.SceneController.UIController.BulletCount.SetActive(true);
                _charactor.SceneController.UIController.InfiniteText.SetActive(false);
            }
            _charactor.SceneController.UIController.UpdateInfiniteFill();
        }

        if (type == 2 ||
            type == 3)
        {
            // Spread recovery starts only after 0.3 seconds without firing (per the character's
            // lastFireTime) and only while no shot is in progress. It then removes one step about
            // every 0.01 seconds, but never more than one step per frame, until it reaches the
            // resting value. At 60 fps each frame exceeds 0.01 seconds, so it takes one step per
            // frame, and a fully bloomed spread recovers in ten frames.
            if (!_shotting && AccuracyRange != _initAccuracyRange)
            {
                //如果大于0.3秒没开枪恢复准心大小
                if (Time.time - _charactor.lastFireTime >= 0.3f)
                {
                    _autoReduceAccuracyTime -= Time.deltaTime;
                    if (_autoReduceAccuracyTime <= 0)
                    {
                        AccuracyRange -= _addAccuracyRange;
                        if (AccuracyRange < _initAccuracyRange)
                            AccuracyRange = _initAccuracyRange;

                        _autoReduceAccuracyTime = 0.01f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fire does not reload on an empty magazine. With no bullets and no infinite mode, nothing is
    /// triggered and _shotting keeps its previous value.
    /// </summary>
    public void Fire()
    {
        if (_reloading) return;
        if (_shotting && Semi) return;

        if (_currentBullet > 0 || _isInfinite)
        {
            _animator.SetTrigger("Fire");
            if(!_isInfinite)
                _currentBullet--;
            _shotting = true;
        }

        // Bloom grows by one step whenever _shotting is set after the ammo check, and is capped at
        // the maximum.
        if (type == 2 ||
            type == 3)
        {
            if (_shotting && AccuracyRange < _maxAccuracyRange)
            {
                AccuracyRange += _addAccuracyRange;
                if(AccuracyRange >= _maxAccuracyRange)
                    AccuracyRange = _maxAccuracyRange;
            }
        }
    }

    /// <summary>
    /// Runs independently of the ammo count, since only Fire spends bullets. The sound and muzzle
    /// flash play once per call, not once per pellet.
    /// </summary>
    public void Shoot()
    {
        if (_reloading) return;

        if (FireAudio)
            FireAudio.PlayOneShot(FireAudio.clip);

        //枪口特效
        Destroy(Instantiate(MuzzleFlashPrefab, BarrelTransform.position, BarrelTransform.rotation), 0.5f);
        for (int i = 0; i < AmmonCount; i++)
        {
            //子弹
            if (shotPower > 0 && BulletPrefab != null)
            {
                GameObject bullet = Instantiate(BulletPrefab, BarrelTransform.position, BarrelTransform.rotation);
                bullet.GetComponent<Rigidbody>().AddForce(BarrelTransform.forward * shotPower);
                Destroy(bullet, 5.0f);
            }
            // The random x and y offsets are added in the Eye's local space and then turned into
            // world space, so the spread follows where the character looks.
            Vector3 direction = _charactor.Eye.transform.TransformDirection(Vector3.forward + new Vector3(Random.Range(-AccuracyRange, AccuracyRange), Random.Range(-AccuracyRange, AccuracyRange)));

            if (PassThrough)
            {
                AimState state = AimState.aim_fire;
                RaycastHit[] hits = Physics.RaycastAll(_charactor.Eye.transform.position, direction, ShotRanage, _shootLayaMask);
                // Keyed by enemy instance ID, so an enemy with several colliders along the ray
                // (for example head and body) is damaged only once per pellet.
                Dictionary<int, bool> oneShotEnemysID = new Dictionary<int, bool>();
                Debug.Log("hits: " + hits.Length);
                foreach (RaycastHit hitt in hits)
                {
                   
                    if (hitt.collider.gameObject.CompareTag("Enemy"))
                    {
                        EnemyController enemyController = hitt.collider.GetComponentInParent<EnemyController>();
                        HitHead hitHead = hitt.collider.GetComponent<HitHead>();
                        bool iscrit = false;
                        if (hitHead)
                        {
                            iscrit = true;
                        }
                        if (enemyController != null && !oneShotEnemysID.ContainsKey(enemyController.GetInstanceID()) && !enemyController.IsDeath())
                        {
                            // Defence is subtracted before the crit multiplier. For example, 0.6
                            // damage against 0.2 Defence leaves 0.4, and a crit makes it 0.6. A
                            // hit on a HitHead collider is also passed to Hurt.
                            double weaponDamageTmp = _weaponDamage;
                            weaponDamageTmp -= enemyController.Defence;
                            float randomValue = Random.Range(0f, 1f);
                            bool isCritValue = false;
                            if (PlayerInfoManager.Instance.critChance >= randomValue)
                            {
                                weaponDamageTmp *= _criteDamage;
                                isCritValue = true;
                            }
                            if(iscrit)
                                weaponDamageTmp *= 1;
                            // A result of zero or less is replaced at random by 1 or -1, since
                            // Random.Range with integers excludes the upper bound of 2.
                            if (weaponDamageTmp <= 0)
                            {
                                if (Random.Range(0, 2) == 0)
                                {
                                    weaponDamageTmp = 1;
                                }
                                else
                                {
                                    weaponDamageTmp = -1;
                                }
                            }
                            enemyController.Hurt(weaponDamageTmp, isCritValue, hitt, hitHead);
                            _charactor.SceneController.UIController.UpdateTargetHitNoitfy(hitt,weaponDamageTmp, isCritValue);
                            _charactor.SceneController.UIController.UpdateMasterHP(enemyController);
                            oneShotEnemysID.Add(enemyController.GetInstanceID(), true);
                            state = AimState.aim_hit;
                        }
                    }
                    // Prop tags are checked with separate ifs rather than else-if, so each
                    // piercing ray can trigger every prop it crosses in a single shot.
                    if (hitt.collider.gameObject.CompareTag("BloodBag"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.AddHp();
                    }
                    if (hitt.collider.gameObject.CompareTag("Laser"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.UIController.UseLaser();
                    }
                    if (hitt.collider.gameObject.CompareTag("Invincible"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.AddInvincibleTime((int)GameConst.Instance.GetInvincibleOption["time"]);
                    }
                    if (hitt.collider.gameObject.CompareTag("Gasoline"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.Gasoline(hitt.collider.gameObject.transform.position);
                    }
                    if (hitt.collider.gameObject.CompareTag("Bombardment"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.UseBombardment();
                    }

                    if (hitt.collider.gameObject.CompareTag("Ammunition"))
                    {
                        hitt.collider.GetComponentInParent<PropController>().Hit();
                        AddInfiniteTime(30);
                    }

                    if (hitt.collider.gameObject.CompareTag("Gun"))
                    {
                        hitt.collider.GetComponentInParent<DropGunItemController>().Hit();
                        hitt.collider.GetComponentInParent<GunPropController>().Hit();
                    }

                    if (hitt.collider.gameObject.CompareTag("BoxMaster"))
                    {
                        hitt.collider.GetComponentInParent<BoxMasterController>().Hurt(hitt);
                    }
                    if (hitt.collider.gameObject.CompareTag("Floor"))
                    {
                        if (_type == 4)
                        {
                            _charactor.SceneController.GunGasoline(hitt.point);
                        }
                    }
                }
                // In piercing mode the aim animation plays only if at least one enemy was damaged.
                // Misses and prop-only hits play nothing.
                if (state != AimState.aim_fire)
                {
                    _charactor.SceneController.UIController.PlayAimAnimation(state);
                }
            }
            else
            {
                RaycastHit hit;
                // In nearest-hit mode only the first collider counts, and tags are checked in
                // order. The aim-hit animation plays on any Enemy-tagged hit, even when the enemy
                // is already dead or has no EnemyController.
                if (Physics.Raycast(_charactor.Eye.transform.position, direction, out hit, ShotRanage, _shootLayaMask))
                {
                    if (hit.collider.gameObject.CompareTag("Enemy"))
                    {
                        bool iscrit = false;
                        HitHead hitHead = hit.collider.GetComponent<HitHead>();
                        if (hitHead)
                        {
                            iscrit = true;
                        }
                        EnemyController enemyController = hit.collider.GetComponentInParent<EnemyController>();
                        if (enemyController != null && !enemyController.IsDeath())
                        {
                            double weaponDamageTmp = _weaponDamage;
                            weaponDamageTmp -= enemyController.Defence;
                            float randomValue = Random.Range(0f, 1f);
                            bool isCritValue = false;
                            if (PlayerInfoManager.Instance.critChance >= randomValue)
                            {
                                weaponDamageTmp *= _criteDamage;
                                isCritValue = true;
                            }
                            if (iscrit)
                            {
                                weaponDamageTmp *= 1;
                            }
                            if (weaponDamageTmp <= 0)
                            {
                                if (Random.Range(0, 2) == 0)
                                {
                                    weaponDamageTmp = 1;
                                }
                                else
                                {
                                    weaponDamageTmp = -1;
                                }
                            }
                            enemyController.Hurt(weaponDamageTmp, isCritValue, hit, hitHead);
                            _charactor.SceneController.UIController.UpdateTargetHitNoitfy(hit, weaponDamageTmp, isCritValue);
                            _charactor.SceneController.UIController.UpdateMasterHP(enemyController);

                        }

                        _charactor.SceneController.UIController.PlayAimAnimation(AimState.aim_hit);
                    }else if (hit.collider.gameObject.CompareTag("BloodBag"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.AddHp();
                    }
                    else if (hit.collider.gameObject.CompareTag("Laser"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.UIController.UseLaser();
                    }
                    else if (hit.collider.gameObject.CompareTag("Invincible"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.AddInvincibleTime((int)GameConst.Instance.GetInvincibleOption["time"]);
                    }
                    else if (hit.collider.gameObject.CompareTag("Gasoline"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.Gasoline(hit.collider.gameObject.transform.position);
                    }
                    else if (hit.collider.gameObject.CompareTag("Bombardment"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        _charactor.SceneController.UseBombardment();
                    }
                    else if (hit.collider.gameObject.CompareTag("Ammunition"))
                    {
                        hit.collider.GetComponentInParent<PropController>().Hit();
                        AddInfiniteTime(30);
                    }
                    else if (hit.collider.gameObject.CompareTag("Gun"))
                    {
                        hit.collider.GetComponentInParent<DropGunItemController>().Hit();
                        hit.collider.GetComponentInParent<GunPropController>().Hit();
                    }
                    else if (hit.collider.gameObject.CompareTag("BoxMaster"))
                    {
                        hit.collider.GetComponentInParent<BoxMasterController>().Hurt(hit);
                    }
                    else if (hit.collider.gameObject.CompareTag("Floor"))
                    {
                        if (_type == 4)
                        {
                            _charactor.SceneController.GunGasoline(hit.point);
                        }
                    }
                    else
                    {
                        _playHitEffect(hit, direction);
                        _charactor.SceneController.UIController.PlayAimAnimation(AimState.aim_fire);
                    }
                }
                else
                {
                    _charactor.SceneController.UIController.PlayAimAnimation(AimState.aim_fire);
                }
            }

            //枪械轨迹
            if (BulletTrack)
            {
                GameObject BT = Instantiate(BulletTrack, _charactor.SceneController.transform);
                BT.transform.position = BarrelTransform.position;
                BT.GetComponent<BulletController>().ShootBullet((_charactor.Eye.transform.position + direction * ShotRanage - BarrelTransform.position).normalized);
            }
        }
        if (ShotAction != null)
            ShotAction();
    }

    /// <summary>
    /// Ejects a casing with an explosion force of 550 from a point 0.3 units to the left of and 0.6
    /// units below the exit, with radius 1. A random spin impulse is added, and the casing is
    /// destroyed after 0.5 seconds. CasingPrefab needs a Rigidbody.
    /// </summary>
    public void CasingRelease()
    {
        GameObject casingObject = Instantiate(CasingPrefab, CasingExitLocation.position, CasingExitLocation.rotation);
        Rigidbody casingRigidbody = casingObject.GetComponent<Rigidbody>();
        casingRigidbody.AddExplosionForce(550.0f,
            (CasingExitLocation.position - CasingExitLocation.right * 0.3f - CasingExitLocation.up * 0.6f), 1.0f);

        casingRigidbody.AddTorque(new Vector3(0, Random.Range(100.0f, 500.0f), Random.Range(10.0f, 1000.0f)),
            ForceMode.Impulse);

        Destroy(casingObject, 0.5f);
    }

    /// <summary>
    /// Ends the current shot. This lets Semi weapons fire again and lets Update start shrinking the
    /// spread.
    /// </summary>
    public void ShotComplete()
    {
        _shotting = false;
        if (ShotCompleteAction != null)
            ShotCompleteAction();
    }

    public void ReloadComplete()
    {
        ReloadComplete(false);
    }

    /// <summary>
    /// Without force, it does nothing unless a reload is in progress. The count is only raised,
    /// never lowered, so a magazine above StoreBulletNum keeps its count.
    /// </summary>
    public void ReloadComplete(bool force)
    {
        if (!force && !_reloading)
            return;

        _reloading = false;
        if (_currentBullet < StoreBulletNum)
        {
            _currentBullet = StoreBulletNum;
        }

        if (ReloadAction != null)
            ReloadAction();
    }

    /// <summary>
    /// Turns the spark so its up axis matches the surface normal. The spark is parented to the hit
    /// collider while keeping its world position, so it moves with that object until it is
    /// destroyed after 10 seconds.
    /// </summary>
    void _playHitEffect(RaycastHit hit, Vector3 hitDirection)
    {
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);
        GameObject sparkle = Instantiate(Spark, hit.point, rot);
        sparkle.transform.SetParent(hit.collider.transform,true);
        Destroy(sparkle, 10);
    }

    private void _offMusic(bool off)
    {
        if (off)
        {
            if(FireAudio)
                FireAudio.volume = 0;
            if(ReloadAudio)
                ReloadAudio.volume = 0;
        }
        else
        {
            if (FireAudio)
                FireAudio.volume = 1;
            if (ReloadAudio)
                ReloadAudio.volume = 1;
        }
    }

    /// <summary>
    /// Time stacks: picking up 30 seconds with 12 left gives 42, and infinite-all-time becomes 42
    /// as well. The bullet count is not changed while infinite mode lasts, since Fire skips the
    /// decrement.
    /// </summary>
    public void AddInfiniteTime(float time)
    {
        _infiniteTime += time;
        _infiniteAllTime = _infiniteTime;
        _isInfinite = true;
        _charactor.SceneController.UIController.BulletCount.SetActive(false);
        _charactor.SceneController.UIController.InfiniteText.SetActive(true);
    }
}
