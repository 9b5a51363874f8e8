/*
 * Drives the level's HUD on top of a BaseGameController: prop buttons, ammo and HP text, laser,
 * invincible and infinite-ammo fill bars, the crosshair, damage flashes, floating hit numbers and
 * enemy HP bars. Start builds one prop button per entry in PlayerInfoManager's prop list and hooks
 * up reload and pause; prop clicks come back through UseProp and are forwarded to SceneController.
 * Each frame it fades the damage overlays and scales the crosshair for some weapon types. The game
 * controller calls back in to refresh HP bars and hit numbers, and several virtual methods are
 * left empty for GameSceneUIController and other subclasses.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseGameUIController : MonoBehaviour
{
    public ChoseGunListController gunListController;
    public Camera UICamera;
    public GameObject HeadshotTips;
    public GameObject InfiniteText;
    public GameObject BulletCount;
    public GameObject DifficultyTips;
    public CurrencyFlyEffect flyEffect;


    public GameObject InvincibleFinger;
    public GameObject LaserFinger;
    public GameObject InvincibleEffect;

    public GameObject PropButtonsPoint;
    public GameObject PropButtonPrefab;
    public GameObject PropFrame;
    public Image InvincibleFill;
    public Image InfiniteFill;
    public GameObject InvincibleDialog;
    public Image LaserFill;
    public GameObject LaserTips;
    public GameObject LaserDialog;
    public Text CostText;
    public Button MedkitButton;
    public Button bombardmentButton;
    public GameObject PauseDialog;
    public Button ReloadButton;
    public Button PauseButton;

    public Text CurrentBulletText;
    public Text BulletText;
    public Transform Aim;
    private Animator _aimAnimator;

    private Canvas _canvas;

    public GameObject HPPrefab;
    public GameObject HitNotifyPrefab;
    public Transform HitNoitfyArea;
    public BaseGameController SceneController;
    /// <summary>
    /// Each guide finger is shown at most once per instance; these flags flip to false the first
    /// time.
    /// </summary>
    private bool _canShowInvincibleFinger = true;
    private bool _canShowLaserFinger = true;
    public Image HPFill;
    public Text HPText;
    public Text ProgressText;
    public Image damage_Image;
    public Image damage_Image1;
    public Color flash_Color;
    public float flash_Speed = 3;
    /// <summary>
    /// Set by outside code when the player is hit, and cleared by _playDamagedEffect every frame,
    /// so it only marks damage taken since the last frame.
    /// </summary>
    private bool _damaged;

    /// <summary>
    /// Scale used for the damage overlay pop; it eases back to 1 while no new damage arrives.
    /// </summary>
    private Vector3 _scaleVec3 = new Vector3(1.05f, 1.05f, 1.05f);
    public bool damaged { get { return _damaged; } set { _damaged = value; } }

    public GameObject Warning;
    public WaveTipsController waveTipsController;
    public HitCountController hitCountController;

    private List<PropButtonController> propButtonControllers = new List<PropButtonController>();

    protected virtual void Start()
    {
        // The canvas is cached here, so hit numbers created before Start runs would receive a null
        // canvas.
        _canvas = GetComponent<Canvas>();
        ReloadButton.onClick.AddListener(() =>
        {
            // Reload clicks are ignored while the level is paused.
            if (SceneController.gamePause) return;
            SceneController.PlayerController.Reload();
        });

        for (int i = 0; i < PlayerInfoManager.Instance.propCountList.Count; i++)
        {
            var obj = Instantiate(PropButtonPrefab, PropButtonsPoint.transform);
            var controller = obj.GetComponent<PropButtonController>();
            propButtonControllers.Add(controller);
            // The button's list index becomes its prop ID, which UseProp maps to an action.
            controller.Init(i, this);
        }
        PauseButton.onClick.AddListener(OpenPauseDialog);
        UpdatePlayerHP();
    }
    public void UpdatePropState()
    {
        foreach (var item in propButtonControllers)
        {
            item.UpdateLockState();
        }

    }
    public void UseProp(int propID)
    {
        // The prop IDs are fixed: 0 bombardment, 1 medkit, 2 invincible, 3 laser; any other ID
        // does nothing.
        if (propID == 0)
        {
            _onClickBombardmentButton();
        }
        else if (propID == 1)
        {
            _onClickMedkitButton();
        }
        else if (propID == 2)
        {
            _onClickInvincibleButton();
        }
        else if (propID == 3)
        {
            _onClickLaserButton();
        }
    }
    private void _onClickLaserButton()
    {
        // The tutorial is hidden only on gate level 3, wave 1, when the UI is exactly
        // GameSceneUIController and not a subclass, which makes the cast below non-null.
        if (PlayerInfoManager.Instance.gateLevel == 3 && SceneController.currentWave == 1 && SceneController.UIController.GetType() == typeof(GameSceneUIController))
        {
            (this as GameSceneUIController).UseItemTutorial.SetActive(false);
        }
        LaserFinger.SetActive(false);
        UseLaser();
    }
    public void UseLaser()
    {
        // The 4 s given here matches the divisor in UpdateLaserFill, so a single use starts the
        // bar full.
        SceneController.AddLaserTime(4);
        LaserTips.SetActive(true);
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (LaserTips)
            {
                LaserTips.SetActive(false);
            }
        }, 1.5f);
    }
    private void _onClickMedkitButton()
    {
        SceneController.PlayerController.AddHp();
    }
    private void _onClickBombardmentButton()
    {
        if (PlayerInfoManager.Instance.gateLevel == 3 && SceneController.UIController.GetType() == typeof(GameSceneUIController))
        {
            (this as GameSceneUIController).UseItemTutorial.SetActive(false);
        }
        SceneController.UseBombardment();
    }
    private void _onClickInvincibleButton()
    {
        InvincibleFinger.SetActive(false);
        SceneController.PlayerController.AddInvincibleTime((int)GameConst.Instance.GetInvincibleOption["time"]);
    }

    private void _showCostText(Transform transform, int cost)
    {
        // Killing the earlier tweens lets a new cost restart the float-and-fade cleanly; alpha is
        // reset to 1 before the text rises 60 local units and fades out over 0.8 s.
        CostText.DOKill(false);
        CostText.text = "-" + cost + "E币";
        CostText.color = new Color(CostText.color.r, CostText.color.g, CostText.color.b, 1);
        CostText.transform.position = transform.position;
        CostText.transform.DOLocalMoveY(CostText.transform.localPosition.y + 60, 0.8f);
        CostText.DOFade(0, 0.8f);
    }
    public virtual void UpdateInvincibleFill()
    {
        InvincibleFill.fillAmount = SceneController.PlayerController.invincibleTime / SceneController.PlayerController.invincibleAllTime;
    }
    public void UpdateInfiniteFill()
    {
        InfiniteFill.fillAmount = SceneController.PlayerController.WeaponController.infiniteTime / SceneController.PlayerController.WeaponController.infiniteAllTime;
    }
    public virtual void UpdateLaserFill()
    {
        // Laser time as a fraction of 4 s, e.g. 2 s left gives 0.5; stacked time above 4 is
        // clamped by Image.fillAmount to a full bar.
        LaserFill.fillAmount = SceneController.laserTime / 4;
    }

    protected virtual void Update()
    {
        _playDamagedEffect();
        // Only weapon types 2 and 3 get a crosshair that scales with accuracy spread.
        if (SceneController.PlayerController.WeaponController.type == 2 || SceneController.PlayerController.WeaponController.type == 3)
        {
            if (_aimAnimator)
            {
                // Scale is the current spread over its starting value, e.g. 6 / 4 = 1.5; a zero
                // starting value gives infinity, and that frame is skipped.
                float currentScale = SceneController.PlayerController.WeaponController.AccuracyRange / SceneController.PlayerController.WeaponController.initAccuracyRange;
                if (float.IsInfinity(currentScale))
                {
                    return;
                }
                _aimAnimator.gameObject.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
            }
        }

    }

    private void _playDamagedEffect()
    {
        if (_damaged)
        {
            // One of the two overlays is picked at random for each frame that damage arrives, so
            // repeated hits alternate unpredictably.
            int croll = Random.Range(0, 2);
            if (croll == 0)
            {
                damage_Image.color = flash_Color;
                damage_Image.gameObject.transform.localScale = _scaleVec3;
            }
            else
            {
                damage_Image1.color = flash_Color;
                damage_Image1.gameObject.transform.localScale = _scaleVec3;
            }


        }
        else
        {
            // With no new damage, both overlays ease toward clear and normal scale by flash_Speed
            // × deltaTime per frame, e.g. 3 × 0.016 ≈ 5% of the remaining gap.
            damage_Image.color = Color.Lerp(damage_Image.color, Color.clear, flash_Speed * Time.deltaTime);
            damage_Image.gameObject.transform.localScale = Vector3.Lerp(damage_Image.gameObject.transform.localScale, Vector3.one, flash_Speed * Time.deltaTime);

            damage_Image1.color = Color.Lerp(damage_Image1.color, Color.clear, flash_Speed * Time.deltaTime);
            damage_Image1.gameObject.transform.localScale = Vector3.Lerp(damage_Image1.gameObject.transform.localScale, Vector3.one, flash_Speed * Time.deltaTime);
        }
        _damaged = false;
    }

    public void SetupAimingObject(GameObject aim)
    {
        // Destroy takes effect at the end of the frame, so the children stay in place while this
        // index loop runs.
        for (int i = 0; i < Aim.childCount; i++)
        {
            Destroy(Aim.GetChild(i).gameObject);
        }

        GameObject aimObj = Instantiate(aim);
        _aimAnimator = aimObj.GetComponent<Animator>();
        // Passing false keeps the prefab's local layout under Aim instead of preserving its world
        // position.
        aimObj.transform.SetParent(Aim, false);
    }



    public void UpdateTargetHitNoitfy(RaycastHit hit, double damage, bool isCriticalStrike)
    {
        GameObject hitObj = Instantiate(HitNotifyPrefab);
        hitObj.transform.SetParent(HitNoitfyArea, false);
        HitNotifyController hitController = hitObj.GetComponent<HitNotifyController>();
        // The text is the truncated integer, so 10.5 shows as "10".
        string damageStr = ((int)damage).ToString();

        // Zero or negative damage shows "Miss" in the orange critical style; exactly 1 damage is
        // always shown white.
        if (damage <= 0)
        {
            damageStr = "Miss";
            isCriticalStrike = true;
        }
        if (damage == 1)
        {
            isCriticalStrike = false;
        }
        if (isCriticalStrike)
        {
            hitController.ShowHitNotify(damageStr, new Color32(255, 154, 0, 255), _canvas, hit.point, SceneController.PlayerController.Eye, isCriticalStrike);
        }
        else
        {
            hitController.ShowHitNotify(damageStr, new Color(1, 1, 1, 1), _canvas, hit.point, SceneController.PlayerController.Eye, isCriticalStrike); 
        }
        
    }

    public void UpdateTargetHitNoitfy(Vector3 pos, double damage, bool isCriticalStrike)
    {
        GameObject hitObj = Instantiate(HitNotifyPrefab);
        hitObj.transform.SetParent(HitNoitfyArea, false);
        HitNotifyController hitController = hitObj.GetComponent<HitNotifyController>();
        // Unlike the raycast overload, there is no "Miss" substitution here: the truncated value
        // is shown as is, with orange used only for criticals.
        string damageStr = ((int)damage).ToString();
        if (isCriticalStrike)
        {
            hitController.ShowHitNotify(damageStr, new Color32(255, 154, 0, 255), _canvas, pos, SceneController.PlayerController.Eye, isCriticalStrike);
        }
        else
        {
            hitController.ShowHitNotify(damageStr, new Color(1, 1, 1, 1), _canvas, pos, SceneController.PlayerController.Eye, isCriticalStrike); ;
        }
    }

     


    public void UpdateMasterHP(EnemyController controller)
    {
        // A live enemy gets its HP bar created lazily under HpPoint on the first hit and cached on
        // the controller, then re-shown if hidden; a dead enemy's bar is hidden.
        if (controller && controller.hp > 0)
        {
            MasterHPController hpController;

            if (!controller.hpController)
            {
                GameObject hpObj = Instantiate(HPPrefab, controller.HpPoint);
                hpController = hpObj.GetComponent<MasterHPController>();
                hpController.Init(SceneController, controller.nameStr);
                controller.hpController = hpController;
            }
            if (!controller.hpController.gameObject.activeInHierarchy)
            {
                controller.hpController.gameObject.SetActive(true);
            }

            controller.hpController.UpdateHPSlider(controller.hp / controller.maxHp);
            
        }
        else
        {
            if (controller && controller.hpController)
            {
                controller.hpController.gameObject.SetActive(false);
            }
        }

    }
    public virtual void ShowLaserFinger()
    {
        // The laser hint appears only once, and only when at least 8 enemies are counted.
        if (_canShowLaserFinger && SceneController.enemyCount >= 8)
        {
            _canShowLaserFinger = false;
            LaserFinger.SetActive(true);
        }
    }
    public virtual void ShowInvincibleFinger()
    {
        if (_canShowInvincibleFinger)
        {
            _canShowInvincibleFinger = false;
            InvincibleFinger.SetActive(true);
        }
    }


    public void UpdatePlayerHP()
    {
        SceneController.PlayerController.UpdateCameraPost();
        // The cast to float avoids integer division: hp 30 of maxHP 100 gives 0.3.
        HPFill.fillAmount = (float)SceneController.PlayerController.hp / SceneController.PlayerController.maxHP;
        // "F0" prints HP with no decimal places.
        HPText.text = SceneController.PlayerController.hp.ToString("F0");
    }

    public void SetupGunUI()
    {
        var weaponController = SceneController.PlayerController.WeaponController;
        CurrentBulletText.text = weaponController.CurrentBullet.ToString();
        BulletText.text = weaponController.StoreBulletNum.ToString();
        // Each call subscribes the text update again, and nothing here removes it.
        weaponController.ShotAction += UpdateCurrentBulletText;
        weaponController.ReloadAction += UpdateCurrentBulletText;
    }

    public void UpdateCurrentBulletText()
    {
        if (SceneController.PlayerController.WeaponController)
        {
            CurrentBulletText.text = SceneController.PlayerController.WeaponController.CurrentBullet.ToString();
        }
    }
    public virtual void UpdateProgressText() { }

    public void PlayAimAnimation(AimState targetState)
    {
        if (_aimAnimator)
        {
            // The animator trigger name is the enum member's name, so the Animator must define a
            // trigger with the same name.
            _aimAnimator.SetTrigger(targetState.ToString());
        }
        
    }

    public void ShowHitCountAni()
    {
        hitCountController.Init(SceneController.PlayerController.hitCount);
        Debug.Log("击杀数：" + SceneController.PlayerController.hitCount);
    }
    public void ShowWaveTips(int count)
    {
        // No banner is shown for the first wave; later banners hide after 0.8 s.
        if (count == 1) return;
        waveTipsController.gameObject.SetActive(true);
        waveTipsController.Init(count);
        Loom.QueueOnMainThreadWithDely(() =>
        {
            if (waveTipsController)
            {
                waveTipsController.gameObject.SetActive(false);
            }
        }, 0.8f);
    }

    public void ShowWaveTips(WaveType waveType, float delayTime)
    {
        switch (waveType)
        {
            // Only Elite waves do anything: a warning is spawned after delayTime and destroyed 1.5
            // s later.
            case WaveType.Common:

                break;
            case WaveType.Elite:
                Loom.QueueOnMainThreadWithDely(()=> {
                    // Guards against the UI having been destroyed during the delay.
                    if(this != null)
                        Destroy(Instantiate(Warning, this.transform), 1.5f);

                }, delayTime);
                break;
            case WaveType.Boss:

                break;
        }
    }

    public virtual void ShowInvincibleEffect(bool show)
    {
        InvincibleEffect.SetActive(show);
    }

    public virtual void OpenSuccedDialog() { }

    public virtual void OpenFailDialog() { }

    public void OpenPauseDialog()
    {
        // Each call creates a new pause dialog instance bound to SceneController.
        GameObject dialogObj = Instantiate(PauseDialog, this.transform);
        dialogObj.GetComponent<PauseDialogController>().Init(SceneController);
    }

    public virtual void DestroyTutorial() { }

    public virtual void UpdateMoney() { }

    public virtual void UpdateBox() { }

    public void ShowHpEffect()
    {
        flyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, 0, null);
    }

    public void ShowDifficultyTips(int index)
    {
        GameObject difficultyObj = Instantiate(DifficultyTips, this.transform);
        difficultyObj.GetComponent<DifficultyTipsController>().Init(index);
        // The difficulty banner removes itself after 3 s.
        Destroy(difficultyObj, 3f);
    }
    public virtual void ShowHeadshotTips(double count) { }

    public virtual void UpdateMasterHpProgress()
    {

    }

}
