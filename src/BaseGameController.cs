/*
 * Runs a shooting level's combat: it wires the player controller at startup, counts down laser
 * time each frame, and applies area damage to every child of EnemyGroup from the laser,
 * bombardment and gasoline props. Each damage path computes weapon damage times a factor minus the
 * enemy's Defence, pushes the enemy away from the source, then tells UIController to refresh that
 * enemy's HP bar and show a floating hit number. Delayed work such as laser beams, bombs and item
 * drops goes through Loom's delayed queue and re-checks that this controller still exists before
 * touching the scene. Subclasses override the virtual Unity hooks and the gold and drop hooks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseGameController : MonoBehaviour
{
    public GameObject BoomEffect;

    public Transform ItemGroup;
    public GameObject GoldItem;

    public GameObject Plane;
    public GameObject Invincible;
    public GameObject Laser;
    public GameObject BloodBag;
    public GameObject Bombardment;
    public GameObject Ammunition;
    public GameObject GasolineItem;
    public GameObject LaserPrefab;
    public GameObject BombardmentPrefab;
    public ActionTriggerController ActionTrigger;
    public PlayerCharatorController PlayerController;
    public BaseGameUIController UIController;
    public GameObject EnemyGroup;
    public GameObject EnemyArrow;
    public GameObject EnemyArrowGroup;

    /// <summary>
    /// Starts true, so the level stays paused until StartGame is called.
    /// </summary>
    protected bool _gamePause = true;
    private bool _continueShooting = true;

    /// <summary>
    /// Maps a wave number to its count of enemies still alive; OnEnemyDie decrements it.
    /// </summary>
    protected Dictionary<int, int> _waveEnemyCount = new Dictionary<int, int>();

    protected int _currentWave;
    protected int _totalWave;
    public bool gamePause { get { return _gamePause; } set { _gamePause = value; } }
    public int currentWave { get { return _currentWave; } }
    public int totalWave { get { return _totalWave; } }
    public Dictionary<int, int> waveEnemyCount { get { return _waveEnemyCount; } }
    private float _laserTime = 0f;
    public float laserTime { get { return _laserTime; } set { _laserTime = value; } }
    private int _enemyCount = 0;
    public int enemyCount { get { return _enemyCount; } set { _enemyCount = value; } }
    private float _allMasterHp;

    private float _currentMasterHp;
    public float allMasterHp { get { return _allMasterHp; } set { _allMasterHp = value; } }

    public float currentMasterHp { get { return _currentMasterHp; } set { _currentMasterHp = value; } }


    #region Unity function

    protected virtual void Awake()
    {
        // Runs in Awake so the player controller holds this controller before any Start, including
        // the one that sets up the weapon.
        PlayerController.Init(this);
    }

    protected virtual void Start()
    {
        PlayerController.SetupWeapon(PlayerInfoManager.Instance.CurrentSelectGun, PlayerInfoManager.Instance.currentSelectGunLevel, null);
    }

    protected virtual void Update()
    {
        // Counts the laser timer down each frame and clamps it at 0; the fill is still refreshed
        // on the frame it reaches 0, so the bar ends empty.
        if (_laserTime > 0f)
        {
            _laserTime -= Time.deltaTime;
            if (_laserTime <= 0f)
            {
                _laserTime = 0f;
            }
            UIController.UpdateLaserFill();
        }
    }
    #endregion

    #region  API
    public void AddLaserTime(float time)
    {
        // Time is added right away, so the fill bar reacts before the beam shows; repeated uses
        // stack their time.
        _laserTime += time;
        Loom.QueueOnMainThreadWithDely(() =>
        {
            // Guards against this controller having been destroyed during the 1.3 delay.
            if (this && transform)
            {
                GameObject laser = Instantiate(LaserPrefab, this.transform);
                // The beam deals its damage 1 s after it appears and is removed 3 s after
                // spawning, so one laser use hits once.
                Loom.QueueOnMainThreadWithDely(()=> {
                    if (laser)
                    {
                        LaserHit(laser.transform);
                    }

                }, 1f);
                Destroy(laser,3f);
            }
        }, 1.3f);
    }


    public void LaserHit(Transform laser)
    {
        laser.GetComponent<AudioSource>()?.Play();
        // The laser has no range check: every child of EnemyGroup is hit, wherever it is.
        foreach (Transform child in EnemyGroup.transform)
        {
            EnemyController checker = child.GetComponent<EnemyController>();

            if (checker)
            {
                // Damage is WeaponDamage times the configured laser "damage" factor, minus
                // Defence; for example 10 × 2 − 3 = 17 with a factor of 2.
                var damage = PlayerController.WeaponController.WeaponDamage * (double)GameConst.Instance.GetLaserOption["damage"];
                damage -= checker.Defence;

                Vector3 dir = child.position - laser.position;
                dir = Vector3.Normalize(dir);
                // The normalized direction away from the beam is scaled to a knockback length of
                // 5, compared with 2 for the bomb and gasoline paths.
                dir *= 5f;
                checker.Hurt(damage, true, dir);
                UIController.UpdateMasterHP(checker);
                UIController.UpdateTargetHitNoitfy(child.position, damage, true);
            }
            
            // A child may carry an EnemyController, a BoxMasterController or both, and each is
            // handled separately.
            BoxMasterController box = child.GetComponent<BoxMasterController>();
            if (box) box.Hurt();
        }
    }

    public void UseBombardment()
    {
        // Integer Random.Range excludes its max, so 5 to 7 bombs fall.
        var stackBom = UnityEngine.Random.Range(5, 8);
        Debug.Log("召唤轰炸" + stackBom + "次");
        Destroy(Instantiate(Plane, this.transform), 3f);
        for (int i = 0; i < stackBom; i++)
        {
            // Bombs fall 0.5 s apart: bomb i lands at 0.5 × (i + 1) s, so 7 bombs end at 3.5 s.
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (this && transform)
                {
                    GameObject bombardment = Instantiate(BombardmentPrefab, this.transform);
                    // Integer ranges again: local X from −10 to 9 and Z from −40 to −1.
                    bombardment.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-40, 0));
                    BombardmentHit(bombardment.transform);
                }
            }, 0.5f * (i + 1));
            
        }

    }

    public void BombardmentHit(Transform bombardment)
    {
        foreach (Transform child in EnemyGroup.transform)
        {
            // Only targets within 10 world units of the bomb take damage; the distance includes
            // height.
            if (Vector3.Distance(child.position, bombardment.position) <= 10)
            {
                EnemyController checker = child.GetComponent<EnemyController>();

                if (checker)
                {
                    // Double weapon damage minus Defence; for example 10 × 2 − 3 = 17.
                    var damage = PlayerController.WeaponController.WeaponDamage * 2;
                    damage -= checker.Defence;
                    Vector3 dir = child.position - bombardment.position;
                    dir = Vector3.Normalize(dir);
                    dir *= 2f;
                    checker.Hurt(damage, true, dir);
                    UIController.UpdateMasterHP(checker);
                    UIController.UpdateTargetHitNoitfy(child.position, damage, true);
                }

                BoxMasterController box = child.GetComponent<BoxMasterController>();
                if (box) box.Hurt();
            }

        }
    }


    public void Gasoline(Vector3 gasolinePos)
    {
        foreach (Transform child in EnemyGroup.transform)
        {
            // Distance is measured on the XZ plane only, so an enemy's height does not keep it out
            // of the 10-unit radius.
            Vector3 enemyPos = new Vector3(child.position.x, 0, child.position.z);
            Vector3 sourcePos = new Vector3(gasolinePos.x, 0, gasolinePos.z);
            if (Vector3.Magnitude(enemyPos - sourcePos) <= 10)
            {
                EnemyController checker = child.GetComponent<EnemyController>();

                if (checker)
                {
                    // Triple weapon damage minus Defence, always shown as a critical hit.
                    var damage = PlayerController.WeaponController.WeaponDamage * 3;
                    damage -= checker.Defence;
                    Vector3 dir = child.position - gasolinePos;
                    dir = Vector3.Normalize(dir);
                    dir *= 2f;
                    checker.Hurt(damage, true, dir);
                    UIController.UpdateMasterHP(checker);
                    UIController.UpdateTargetHitNoitfy(child.position, damage, true);
                }
                BoxMasterController box = child.GetComponent<BoxMasterController>();
                if (box) box.Hurt();
            }
        }
    }
    public void GunGasoline(Vector3 gasolinePos)
    {
        // Unlike Gasoline, this version also spawns the explosion effect and uses half the radius
        // (5).
        GameObject go = Instantiate(BoomEffect, this.transform);
        go.transform.position = gasolinePos;
        Destroy(go, 3f);
        foreach (Transform child in EnemyGroup.transform)
        {
            Vector3 enemyPos = new Vector3(child.position.x, 0, child.position.z);
            Vector3 sourcePos = new Vector3(gasolinePos.x, 0, gasolinePos.z);
            if (Vector3.Magnitude(enemyPos - sourcePos) <= 5)
            {
                EnemyController checker = child.GetComponent<EnemyController>();

                if (checker)
                {
                    var damage = PlayerController.WeaponController.WeaponDamage;
                    damage -= checker.Defence;
                    Vector3 dir = child.position - gasolinePos;
                    dir = Vector3.Normalize(dir);
                    dir *= 2f;
                    // Integer Range(0, 2) gives 0 or 1, so half of the hits are critical.
                    int critRoll = UnityEngine.Random.Range(0, 2);
                    bool isCritical = false;
                    if (critRoll == 1)
                    {
                        isCritical = true;
                        // The 1.5× multiplier applies after Defence is subtracted: with damage 10
                        // and Defence 3, a critical hit deals (10 − 3) × 1.5 = 10.5.
                        damage *= 1.5;
                    }
                    checker.Hurt(damage, isCritical, dir);
                    UIController.UpdateMasterHP(checker);
                    UIController.UpdateTargetHitNoitfy(child.position, damage, isCritical);
                }

                BoxMasterController box = child.GetComponent<BoxMasterController>();
                if (box) box.Hurt();
            }
        }
    }

    public bool AimedTarget()
    {
        // While _continueShooting is set, firing counts as aimed without any raycast.
        if (_continueShooting)
        {
            return true;
        }

        RaycastHit hit;
        Vector3 forwardPos = PlayerController.Eye.transform.TransformDirection(Vector3.forward);
        // Casts from the player's Eye along its forward axis, limited to the weapon's ShotRanage;
        // only a collider tagged "Enemy" counts as aimed.
        bool isHit = Physics.Raycast(PlayerController.Eye.transform.position, forwardPos, out hit, PlayerController.WeaponController.ShotRanage);
        if (isHit)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                return true;
            }
        }
        return false;
    }


    public void DropProp(GameObject item, int count = 0)
    {
        // A plane effect spawns right away, and the item itself appears 0.5 s later.
        Destroy(Instantiate(Plane, transform), 3f);
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (!this)
            {
                return;
            }

            var obj = Instantiate(item, ItemGroup);
            var propPos = ConfigManager.Instance.propPos;
            // The first item uses a random local position inside the ConfigManager prop bounds, at
            // height 0.
            obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(propPos.MinXRanage, propPos.MaxXRanage), 0
            , UnityEngine.Random.Range(propPos.MinZRanage, propPos.MaxZRanage));
            // The extra items are placed in world space within ±10 on X and Z of the first, so
            // count = 2 gives three items in all.
            for (int i = 0; i < count; i++)
            {
                var newObj = Instantiate(item, ItemGroup);
                newObj.transform.position = new Vector3(obj.transform.position.x + UnityEngine.Random.Range(-10f, 10f), 0, obj.transform.position.z + UnityEngine.Random.Range(-10f, 10f));
            }
        }, 0.5f);
    }

    public void DropProp(GameObject item, Vector3 target)
    {
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (!this)
            {
                return;
            }

            var obj = Instantiate(item, ItemGroup);
            // The target is used as a local offset under ItemGroup, with X jittered by an integer
            // from −3 to 2 and Z by 0 to 2.
            obj.transform.localPosition = new Vector3(target.x + UnityEngine.Random.Range(-3, 3), 0, target.z + UnityEngine.Random.Range(0, 3));
        }, 0.5f);
    }



    public bool GetFireDown()
    {
        // Fire input counts only when the trigger is pressed and AimedTarget also agrees.
        return ActionTrigger.GetFireDown() && AimedTarget();
    }

    public bool GetFire()
    {
        return ActionTrigger.GetFire() && AimedTarget();
    }

    public void StartGame()
    {
        _gamePause = false;
    }

    public void OnEnemyDie(int waveCount)
    {
        // Unknown wave numbers are ignored; the count is not clamped, so extra calls can drive it
        // below zero.
        if (_waveEnemyCount.ContainsKey(waveCount))
        {
            _waveEnemyCount[waveCount]--;
        }
    }

    /// <summary>
    /// Empty hooks for subclasses to fill in with gold rewards and enemy drops.
    /// </summary>
    public virtual void AddGold(bool isHitHead = false) { }
    
    public virtual void DieDropItem(Transform enemyTransform, int goldCount = 1) { }

    #endregion
}
