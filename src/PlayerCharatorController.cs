/*
 * Runs the first-person player. It builds and swaps the weapon, turns the camera from drag input
 * within yaw and pitch limits plus a spring-driven recoil, and fires single or held automatic
 * shots. It also keeps health, invincibility time and the kill streak, pushing each change to the
 * scene's UI controller. Init must run before SetupWeapon, because the weapon needs WeaponPoint
 * and the scene controller, and Update does nothing until both exist. The gun's ShotAction calls
 * _onWeaponShot, which kicks the recoil spring that _updateEye reads every frame.
 */
using UnityEngine;

/// <summary>
/// 第一人称玩家：持枪、开火、转视角、血量、无敌和连杀计数。
/// BaseGameController.Awake 调用 Init，Start 调用 SetupWeapon；输入来自 ActionTriggerController。
/// </summary>
public class PlayerCharatorController : MonoBehaviour
{
    //第一人称相机（射线、飘字、箭头都以它为准）
    public Camera Eye;
    //枪模挂点，为空时挂在 Eye 下
    public Transform WeaponPoint;

    /// <summary>
    /// Starting and ceiling health; Init and ResetHp refill _hp to it, and AddHp caps at it.
    /// </summary>
    [SerializeField] private float _maxHP = 100f;
    [SerializeField] private float _defence = 0f;

    //拖拽转视角灵敏度（度/拖拽量）和左右、上下的最大角度
    public float LookSensitivity = 1f;
    /// <summary>
    /// _yaw and _pitch are clamped to plus or minus these limits, in degrees, around the camera's
    /// starting rotation.
    /// </summary>
    public float YawLimit = 60f;
    public float PitchLimit = 30f;
    //血量低于该比例时画面逐渐变灰
    public float LowHpRate = 0.3f;
    //两次击杀间隔不超过该时间（秒）算连杀
    public float HitCountInterval = 3f;

    //RecoilX/RecoilY 按十分之一度计
    private const float RECOIL_SCALE = 0.1f;

    private BaseGameController _sceneController;
    private WeaponController _weaponController;
    private CameraController _cameraController;
    private SpringEulerAngle _recoilSpring;
    /// <summary>
    /// The camera's rotation at Init, used as the base that aim and recoil are multiplied onto
    /// every frame, so the drag angles never compound.
    /// </summary>
    private Quaternion _initEyeRotation;
    private float _yaw;
    private float _pitch;

    private float _hp;
    /// <summary>
    /// _invincibleTime counts down in unpaused frames; _invincibleAllTime holds the total set by
    /// the last AddInvincibleTime.
    /// </summary>
    private float _invincibleTime;
    private float _invincibleAllTime;
    private float _lastFireTime;
    /// <summary>
    /// Shots in the current hold of the fire button; reset on each fresh press and on a weapon
    /// change, and capped by AutoShotTime.
    /// </summary>
    private int _autoShotCount;
    /// <summary>
    /// Frame in which the current gun was created; Update skips firing during that frame.
    /// </summary>
    private int _weaponSetupFrame = -1;
    private int _hitCount;
    /// <summary>
    /// Starts far in the past, so the first kill starts a streak at 1 for any HitCountInterval
    /// under about 1000 seconds.
    /// </summary>
    private float _lastHitTime = -1000f;

    public BaseGameController SceneController { get { return _sceneController; } }
    public WeaponController WeaponController { get { return _weaponController; } }
    /// <summary>
    /// The setter writes _hp directly, with no clamp, UI update or death check.
    /// </summary>
    public float hp { get { return _hp; } set { _hp = value; } }
    public float maxHP { get { return _maxHP; } }
    public float Defence { get { return _defence; } }
    public float invincibleTime { get { return _invincibleTime; } }
    public float invincibleAllTime { get { return _invincibleAllTime; } }
    public float lastFireTime { get { return _lastFireTime; } }
    public int hitCount { get { return _hitCount; } }

    public void Init(BaseGameController sceneController)
    {
        _sceneController = sceneController;
        _hp = _maxHP;

        // Falls back to the first Camera among the children; the rest of Init needs one to exist.
        if (!Eye)
        {
            Eye = GetComponentInChildren<Camera>();
        }
        if (!WeaponPoint)
        {
            WeaponPoint = Eye.transform;
        }
        _initEyeRotation = Eye.transform.localRotation;
        // 低血量灰屏，相机上没有 CameraController 时不做
        _cameraController = Eye.GetComponent<CameraController>();
    }

    /// <summary>
    /// 换枪：tryGunData 为 null 时是玩家自己的枪，否则是战斗中拾取的试用枪。
    /// 伤害取 level 对应的枪配置；类型和弹夹容量取这把枪自己的配置（试用枪按其 ID）。
    /// </summary>
    public void SetupWeapon(string gunPrefabName, int level, GunItemData tryGunData)
    {
        float infiniteTime = 0;
        float infiniteAllTime = 0;
        if (_weaponController)
        {
            infiniteTime = _weaponController.infiniteTime;
            infiniteAllTime = _weaponController.infiniteAllTime;
            // The old gun lives until the end of the frame; stop its countdown so it cannot touch
            // the HUD once more.
            _weaponController.infiniteTime = 0;
            Destroy(_weaponController.gameObject);
        }

        // 第一人称枪模放在 Resources/Weapon/<枪名>，缺失时用 AK47，和 GameWeaponShow/、WeaponShow/ 的做法一样
        GameObject gunRes = ResourceManager.Instance.LoadResource("Weapon/" + gunPrefabName);
        gunRes = gunRes ? gunRes : ResourceManager.Instance.LoadResource("Weapon/AK47");
        GameObject gunObj = Instantiate(gunRes, WeaponPoint);

        WeaponController weapon = gunObj.GetComponent<WeaponController>();
        if (!weapon)
        {
            weapon = gunObj.AddComponent<WeaponController>();
        }

        // Damage always comes from the player's level row; a trial gun takes only type and
        // capacity from its own ID row. Example: level 5 with trial gun ID 12 uses SingleRayDamage
        // from row 5, and Type and Capacity from row 12.
        GunInfomation levelInfo = ConfigManager.Instance.GetGunInfomationConfig(level);
        GunInfomation gunInfo = tryGunData != null ? ConfigManager.Instance.GetGunInfomationConfig(tryGunData.ID) : levelInfo;
        weapon.WeaponDamage = levelInfo.SingleRayDamage;
        weapon.type = gunInfo.Type;
        weapon.StoreBulletNum = (int)gunInfo.Capacity;

        _weaponController = weapon;
        _weaponSetupFrame = Time.frameCount;
        _autoShotCount = 0;
        weapon.Init(this);
        weapon.PrewarmGunEffect();
        weapon.ShotAction += _onWeaponShot;
        // A new spring per gun, built from that gun's damping and frequency, drops any recoil
        // still settling from the old gun.
        _recoilSpring = new SpringEulerAngle(weapon.SpringDamp, weapon.SpringFrequence);

        // Unlimited ammo belongs to the player, not the gun: the time left carries over to the new
        // gun, otherwise the HUD would keep showing the unlimited label with nothing counting it down.
        if (infiniteTime > 0)
        {
            weapon.AddInfiniteTime(infiniteTime);
            weapon.infiniteAllTime = infiniteAllTime;
        }

        _sceneController.UIController.SetupGunUI();
        if (weapon.AimObject)
        {
            _sceneController.UIController.SetupAimingObject(weapon.AimObject);
        }
    }

    public void Reload()
    {
        if (_weaponController)
        {
            _weaponController.Reload();
        }
    }

    /// <summary>
    /// 血袋/医疗包：按 EndlessWaveConfig BloodBag.RecoverRate 的比例回复最大血量，不超过上限
    /// </summary>
    public void AddHp()
    {
        if (_hp <= 0) return;

        // Example: maxHP 100 and a recover rate of 0.3 add 30, so hp 85 becomes 115 and is clamped
        // to 100.
        _hp += _maxHP * ConfigManager.Instance.endlessConfig.BloodBagRecoverRate;
        if (_hp > _maxHP)
        {
            _hp = _maxHP;
        }
        _sceneController.UIController.UpdatePlayerHP();
        _sceneController.UIController.ShowHpEffect();
    }

    /// <summary>
    /// 叠加剩余时间，进度条从满开始
    /// </summary>
    public void AddInvincibleTime(float time)
    {
        // Example: 2 s left plus 5 gives 7, and the total is reset to 7 as well, so the time left
        // equals the total again.
        _invincibleTime += time;
        _invincibleAllTime = _invincibleTime;
        // A zero or negative top-up with no time left shows no effect.
        if (_invincibleTime > 0)
        {
            _sceneController.UIController.ShowInvincibleEffect(true);
            _sceneController.UIController.UpdateInvincibleFill();
        }
    }

    /// <summary>
    /// 受伤；调用方已减去 Defence。无敌、暂停、已死亡或伤害不大于 0 时忽略，血量归零时打开失败界面一次
    /// </summary>
    public void Hurt(double damage, Color hurtColor)
    {
        // A dead player takes no further hits, so the fail dialog below opens only on the hit that
        // brings hp to zero.
        if (_hp <= 0) return;
        if (damage <= 0) return;
        if (_invincibleTime > 0) return;
        if (_sceneController.gamePause) return;

        // Example: hp 20 and damage 35 give -15, which is clamped to 0 and then opens the fail
        // dialog.
        _hp -= (float)damage;
        if (_hp < 0)
        {
            _hp = 0;
        }

        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlayEffect(AudioName.hero_hurt);
        }
        _sceneController.UIController.flash_Color = hurtColor;
        _sceneController.UIController.damaged = true;
        _sceneController.UIController.UpdatePlayerHP();

        if (_hp <= 0)
        {
            _sceneController.UIController.OpenFailDialog();
        }
    }

    /// <summary>
    /// 重新开始关卡：满血，清除无敌和连杀
    /// </summary>
    public void ResetHp()
    {
        // Only health, streak and invincibility are reset; the gun, its ammo and the camera angles
        // stay as they are.
        _hp = _maxHP;
        _hitCount = 0;
        _invincibleTime = 0;
        _sceneController.UIController.ShowInvincibleEffect(false);
        _sceneController.UIController.UpdatePlayerHP();
    }

    /// <summary>
    /// 血量低于 LowHpRate 时画面变灰，血量越低越灰
    /// </summary>
    public void UpdateCameraPost()
    {
        if (!_cameraController) return;

        // Example with LowHpRate 0.3: hp 15 of 100 gives a rate of 0.15 and a grayWeight of 1 -
        // 0.15 / 0.3 = 0.5. At 0 hp the weight is 1, and at 30 hp or more it is 0.
        float rate = _maxHP > 0 ? _hp / _maxHP : 0;
        if (rate < LowHpRate)
        {
            _cameraController.grayWeight = 1 - rate / LowHpRate;
        }
        else
        {
            _cameraController.grayWeight = 0;
        }
    }

    /// <summary>
    /// 每杀一个怪调用；间隔 HitCountInterval 内的击杀累计为连杀
    /// </summary>
    public void UpdateHitCount()
    {
        // Example with an interval of 3: kills at 10.0, 12.5 and 16.0 give streaks of 1, 2 and
        // then 1, because 16.0 - 12.5 = 3.5 exceeds 3.
        if (Time.time - _lastHitTime <= HitCountInterval)
        {
            _hitCount++;
        }
        else
        {
            _hitCount = 1;
        }
        _lastHitTime = Time.time;
        _sceneController.UIController.ShowHitCountAni();
    }

    void Update()
    {
        if (!_sceneController || !_weaponController) return;

        // The view is rebuilt from the stored yaw, pitch and recoil even while paused; only new
        // drag input, the invincibility countdown and firing stop.
        _updateEye();

        if (_sceneController.gamePause) return;

        //无敌倒计时
        if (_invincibleTime > 0)
        {
            _invincibleTime -= Time.deltaTime;
            if (_invincibleTime <= 0)
            {
                _invincibleTime = 0;
                _sceneController.UIController.ShowInvincibleEffect(false);
            }
            _sceneController.UIController.UpdateInvincibleFill();
        }

        //拖拽转视角：向右拖向右转，向上拖向上看
        Vector2 drag = _sceneController.ActionTrigger.GetDrapVector();
        // Example: sensitivity 1, YawLimit 60, _yaw 55 and drag.x -10 give 65, which is clamped to
        // 60.
        _yaw = Mathf.Clamp(_yaw - drag.x * LookSensitivity, -YawLimit, YawLimit);
        _pitch = Mathf.Clamp(_pitch + drag.y * LookSensitivity, -PitchLimit, PitchLimit);

        // A new gun only gets its Animator in its Start, next frame; firing before that would fail.
        if (Time.frameCount == _weaponSetupFrame) return;

        //开火：按下开一枪，按住按 AutoModeShotDely 连发，每次按住最多 AutoShotTime 发
        if (_sceneController.GetFireDown())
        {
            _autoShotCount = 0;
            _fire();
        }
        else if (_sceneController.GetFire())
        {
            // The press shot counts toward AutoShotTime, and later shots are spaced by at least
            // AutoModeShotDely. Example: AutoShotTime 3 gives the press shot plus two more while
            // the button is held.
            if (_autoShotCount < _weaponController.AutoShotTime && Time.time - _lastFireTime >= _weaponController.AutoModeShotDely)
            {
                _fire();
            }
        }
    }

    private void _fire()
    {
        _weaponController.Fire();
        _lastFireTime = Time.time;
        _autoShotCount++;
    }

    /// <summary>
    /// 子弹真正射出时（Shoot 动画事件）给视角一个后坐力，随后由弹簧回正
    /// </summary>
    private void _onWeaponShot()
    {
        if (_recoilSpring == null) return;
        // Example: RecoilY 20 and RecoilX 10 add a pitch of -2 degrees (the view tips up) and a
        // random yaw between -1 and 1 degrees to the spring.
        float recoilX = Random.Range(-_weaponController.RecoilX, _weaponController.RecoilX);
        _recoilSpring.value += new Vector3(-_weaponController.RecoilY, recoilX, 0) * RECOIL_SCALE;
    }

    private void _updateEye()
    {
        Vector3 recoil = Vector3.zero;
        if (_recoilSpring != null)
        {
            // The spring is pulled toward zero every frame, so the kick fades and the view settles
            // back to where the drag left it.
            _recoilSpring.Update(Time.deltaTime, Vector3.zero);
            recoil = _recoilSpring.value;
        }
        Eye.transform.localRotation = _initEyeRotation * Quaternion.Euler(_pitch + recoil.x, _yaw + recoil.y, 0);
    }
}
