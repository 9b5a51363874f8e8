/*
 * Runs one level from map choice to result. RestartLevel picks and loads the map, resets items,
 * gold and HP totals, builds the level through SetupLevel and hands off to FadeIn. FadeIn calls
 * Restart either at once or after a map-change fade. Restart stamps the run, and Update then moves
 * to the next wave whenever the current wave's count in _waveEnemyCount is zero or less. Each move
 * calls GenerateEnemyWave and _autoDropItem, and after the last wave it queues the result dialog.
 * Enemy deaths feed DieDropItem, whose coins fly into the UI and add to showGoldCount.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Newtonsoft.Json.Linq;
using LWSDK;

/// <summary>
/// Drives one level of play: picks the map, runs the waves or the box-enemy swarm, drops loot and
/// tracks reward totals. Delayed callbacks check _id against the _verifyId they were queued under,
/// so work queued for an earlier run stops once the level restarts or enemies are cleared.
/// </summary>
public class GameSceneController : BaseGameController
{
    /// <summary>
    /// Prefab spawned under ItemGroup for a weapon drop; its GunPropController.GunPoint receives
    /// the weapon model.
    /// </summary>
    public GameObject GunDrop;

    /// <summary>
    /// Prefab for box enemies, used both for the single special enemy of a wave level and for the
    /// whole swarm of a box level.
    /// </summary>
    public GameObject BoxMaster;

    /// <summary>
    /// Effect placed at ground height under a boss when it spawns and destroyed after 2 seconds.
    /// </summary>
    public GameObject BossRoarEffectPrefab;

    /// <summary>
    /// Set only by SetupLevel; Restart, Update and the drop code read it, so SetupLevel must run
    /// before them.
    /// </summary>
    private LevelConfig _currentLevel;
    public LevelConfig currentLevel
    {
        get
        {
            return _currentLevel;
        }
    }

    //地图
    public Dictionary<string, GameObject> Maps;
    /// <summary>
    /// Map name picked by RestartLevel from ConfigManager.mapsDic; compared with preMap to decide
    /// whether to reload the map and fade.
    /// </summary>
    private string curMap;
    /// <summary>
    /// Instance of the loaded map prefab, parented to this transform and destroyed when a different
    /// map is loaded.
    /// </summary>
    private GameObject curMapInst;
    /// <summary>
    /// Stamp of the running game; it equals _verifyId while the run is live, and RemoveAllEnemy
    /// sets it to 0.
    /// </summary>
    private double _id;

    //用来验证延迟回调是否应该结束运作
    private double _verifyId;
    /// <summary>
    /// Setting id to any value other than _verifyId halts the pending spawn callbacks of the
    /// current run, the same way RemoveAllEnemy does.
    /// </summary>
    public double id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }
    private double _showGoldCount;
    /// <summary>
    /// Gold total shown on screen. DropGold adds to it as coins reach the icon, AddGold adds
    /// headshot bonuses and RestartLevel resets it.
    /// </summary>
    public double showGoldCount
    {
        get
        {
            return _showGoldCount;
        }
    }

    //该关卡BOSS出现前掉落的怪物数量
    public int beginBoxMonsterCount;

    //该关卡Boss是否被击败
    public bool boxMonsterLevelWin;

    /// <summary>
    /// Counts every scene load in TutorialStepManager.recruitCount; GameSceneUIController.Start
    /// shows its Tips panel when the count is 2.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        TutorialStepManager.Instance.recruitCount++;
    }

    /// <summary>
    /// 换地图
    /// </summary>
    public void SwitchMap(string mapUrl){
        // Compares the previous run's map with the newly chosen curMap, so a level on the same map
        // keeps the existing map instance.
        if(preMap.Equals(curMap)){
            return;
        }
        if(curMapInst){
            Destroy(curMapInst);
        }
        GameObject prefab = ResourceManager.Instance.LoadResource(mapUrl);
        // A map path that does not resolve falls back to the Map_feitu2 prefab, the same map
        // RestartLevel uses when no mapsDic key fits.
        if(prefab == null){
            prefab = ResourceManager.Instance.LoadResource("Maps/Map_feitu2");
        }
        curMapInst = Instantiate(prefab, base.transform);
    }

    public void RestartLevel()
    {

        curMap = "Map_feitu2";
        // Takes the first mapsDic key, in the dictionary's enumeration order, that is not below
        // gateLevel. Example: keys enumerated as 5, 10, 20 with gateLevel 7 give the map of key
        // 10; gateLevel 25 matches none and keeps Map_feitu2.
        foreach (int key in ConfigManager.Instance.mapsDic.Keys)
        {
            if (PlayerInfoManager.Instance.gateLevel <= key)
            {
                curMap = ConfigManager.Instance.mapsDic[key];
                break;
            }
        }
        string mapUrl = "Maps/"+curMap;
        // Runs before FadeIn updates preMap, so SwitchMap still compares against the previous
        // run's map.
        SwitchMap(mapUrl);

        // Child count is read once; Destroy only takes effect at the end of the frame, so the
        // indices stay valid through the loop.
        int childCount = ItemGroup.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(ItemGroup.GetChild(i).gameObject);
        }

        // Clearing is required because GenerateEnemyWave uses Dictionary.Add keyed by wave number,
        // which would throw on a key left from the previous run.
        _waveEnemyCount.Clear();
        _showGoldCount = 0;

        // Must be zero before SetupLevel, because _setAllMasterHp adds every monster's MaxHP to
        // it.
        this.allMasterHp = 0;

        PlayerInfoManager.Instance.goldAward = 0;


        PlayerController.WeaponController.ReloadComplete(true);
        PlayerController.ResetHp();

        //LWSDK
        UnityWrapper.reportEnterStage(PlayerInfoManager.Instance.gateLevel, (int code, string msg, JObject data, string strData) =>
        {
        }, (int code, string msg) =>
        {
        });
        // Loads the config for the current gateLevel. This sets _currentLevel and the wave total,
        // and for wave levels also the HP total.
        SetupLevel(ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel));

        (UIController as GameSceneUIController).UpdateGoldText();

        if (UIController)
        {
            // The prop frame stays hidden on levels below 3 and is refreshed from 3 on.
            if (_currentLevel.Level < 3)
            {
                UIController.PropFrame.SetActive(false);
            }
            else
            {
                UIController.PropFrame.SetActive(true);
                UIController.UpdatePropState();
            }
        }

        // Hands off to FadeIn, which starts the run through Restart.
        FadeIn();
    }

    /// <summary>
    /// 如果同张地图，则过渡会合
    /// </summary>
    public void FadeIn()
    {
        string mapName = preMap;
        // When the map changed, the UI fade shows the map's display name from
        // ConfigManager.mapName, or a default label. On the same map the run restarts at once.
        // preMap is set last, so the next RestartLevel compares against this map.
        if (!preMap.Equals(curMap))
        {
            mapName = "地图";
            if (ConfigManager.Instance.mapName != null && ConfigManager.Instance.mapName.ContainsKey(curMap))
            {
                mapName = ConfigManager.Instance.mapName[curMap];
            }
            (UIController as GameSceneUIController).FadeIn(0.6F, 1, mapName);
            // Restart waits 2 seconds, past the overlay's 0.6 second hold and its 1 second
            // fade-out.
            Loom.QueueOnMainThreadWithDely(Restart, 2);
        }
        else
        {
            Restart();
        }
        preMap = curMap;
    }

    /// <summary>
    /// Starting the scene runs the full level setup once, after base.Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        RestartLevel();
    }

    public void Restart()
    {
        // A new stamp per run lets delayed callbacks, which keep the stamp they were queued
        // under, detect that they belong to an older run. A double holds the millisecond count
        // exactly, so runs started a millisecond or more apart never share a stamp.
        _verifyId = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);  //毫秒数
        _id = _verifyId;
        // The local copy is what the special-enemy callback below compares _id against when it
        // fires.
        double verifyId = _verifyId;
        StartGame();

        //特殊怪物
        if (_currentLevel.BoxMonster == 0)
        {
            // Difficulty tips appear 0.5 seconds in, only on wave levels whose gateLevel has an
            // entry in difficultyDic.
            Loom.QueueOnMainThreadWithDely(()=> {
                if (ConfigManager.Instance.difficultyDic.ContainsKey(PlayerInfoManager.Instance.gateLevel))
                {
                    if (UIController)
                    {
                        UIController.ShowDifficultyTips(ConfigManager.Instance.difficultyDic[PlayerInfoManager.Instance.gateLevel]);
                    }
                }
            }, 0.5F);

            //一定等级外才出现该怪
            if (PlayerInfoManager.Instance.gateLevel > ConfigManager.Instance.specialMasterInfo.limiting)
            {
                //概率
                if (UnityEngine.Random.Range(0f, 1f) <= ConfigManager.Instance.specialMasterInfo.odd)
                {
                    //时间随机
                    float time = UnityEngine.Random.Range(ConfigManager.Instance.specialMasterInfo.appear[0], ConfigManager.Instance.specialMasterInfo.appear[1]);
                    // The special box enemy appears only above specialMasterInfo.limiting, with
                    // probability odd, after a random time between appear[0] and appear[1]. The
                    // stamp check drops it if the run restarted or the enemies were cleared in the
                    // meantime.
                    Loom.QueueOnMainThreadWithDely(()=> {

                        if (_id != verifyId)
                        {
                            return;
                        }

                        CreatedBoxMaster();

                    }, time);
                }
            }
        }

        //新手模式的特殊处理
        if (UIController) {


            // The item-use tutorial shows only on level 3 and is hidden on every other level, so
            // it does not carry over to the next run.
            if (_currentLevel.Level == 3)
            {
                if (UIController.GetType() == typeof(GameSceneUIController))
                {
                    (UIController as GameSceneUIController).UseItemTutorial.SetActive(true);
                }
            }
            else
            {

                if (UIController.GetType() == typeof(GameSceneUIController))
                {
                    (UIController as GameSceneUIController).UseItemTutorial.SetActive(false);
                }
            }
        }

    }

    public void RemoveAllEnemy()
    {
        // Zeroing _id makes every pending spawn callback fail its _id != verifyId check, so no
        // enemy appears after the fail dialog.
        _id = 0;
        // Child count is read once, and Destroy defers removal, so GetChild(i) stays valid. Each
        // arrow lives under EnemyArrowGroup rather than under its enemy, so it is destroyed
        // separately.
        int childCount = EnemyGroup.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            EnemyController eneymyController = EnemyGroup.transform.GetChild(i).gameObject.GetComponent<EnemyController>();
            if (eneymyController)
            {
                if (eneymyController.Arrow)
                {
                    Destroy(eneymyController.Arrow);
                }
                Destroy(eneymyController.gameObject);
            }
        }
    }

    protected override void Update()
    {
        // Nothing advances while paused, which is how an opened result dialog stops further waves.
        if (_gamePause)
        {
            return;
        }
        // Waves advance at most one per frame, at wave 0 or once the current wave's count is zero
        // or less. Example with 3 waves: 0 becomes 1; after wave 3 empties, _currentWave becomes
        // 4, GenerateEnemyWave(4) returns at once and the result dialog is queued. From then on
        // this block is skipped.
        if (_currentWave <= _totalWave)
        {
            if (_currentWave <= 0 || _waveEnemyCount[_currentWave] <= 0)
            {
                _currentWave++;
                //新手教学重启附加自定义操作
                if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
                {
                    // During the first-game tutorial, reaching waves 2 and 3 reports guide steps 4
                    // and 5.
                    if (_currentWave == 2)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(4, transform);
                    }
                    if (_currentWave == 3)
                    {
                        GameConst.Instance.sdkManager.reportUserGuide(5, transform);
                    }
                }
                GenerateEnemyWave(_currentWave);


                // Runs on every advance, including the one past the last wave.
                _autoDropItem();

                //刷新 关数
                UIController.UpdateProgressText();

                // Box levels win only if boxMonsterLevelWin is set when their single wave ends;
                // wave levels always win here. Either dialog opens after 2 seconds, and the
                // dialog's own gamePause check keeps a second one from opening.
                if (_currentWave > _totalWave)
                {
                    if (_currentLevel.BoxMonster == 1)
                    {
                        if (boxMonsterLevelWin)
                        {
                            Loom.QueueOnMainThreadWithDely(() =>
                            {
                                UIController.OpenSuccedDialog();
                            }, 2F);

                            Debug.Log("Winner!");
                        }
                        else
                        {
                            Loom.QueueOnMainThreadWithDely(() =>
                            {
                                UIController.OpenFailDialog();
                            }, 2F);
                            Debug.Log("Failed!");
                        }

                    }
                    else
                    {
                        Loom.QueueOnMainThreadWithDely(() =>
                        {
                            UIController.OpenSuccedDialog();
                        }, 2F);
                        Debug.Log("Winner!");
                    }
                }
            }
        }

        base.Update();
    }

    public void CreatedBoxMaster()
    {
        if (!EnemyGroup)
        {
            return;
        }

        // Init receives a random value between specialMasterInfo.time[0] and time[1].
        float time = UnityEngine.Random.Range(ConfigManager.Instance.specialMasterInfo.time[0], ConfigManager.Instance.specialMasterInfo.time[1]);

        GameObject bm = Instantiate(BoxMaster, EnemyGroup.transform);
        // Integer Random.Range excludes the maximum, so x falls in -10..9 and z in -40..-1.
        bm.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10, 10), 0, UnityEngine.Random.Range(-40, 0));
        bm.GetComponent<BoxMasterController>().Init(this,time);

    }


    //根据关卡，创建波次
    public void SetupLevel(LevelConfig level)
    {
        // Wave levels take their wave count from the config and total the monsters' HP for the
        // progress bar. Box levels are always one wave and skip the HP total, because the UI shows
        // their progress by enemy count.
        if(level.BoxMonster == 0)
        {
            _currentLevel = level;
            _currentWave = 0;

            _totalWave = level.Waves.Count;


            _setAllMasterHp();
        }
        else
        {
            _currentLevel = level;
            _currentWave = 0;

            _totalWave = 1;



        }
    }

    //负责创建怪物波次的生成
    public void GenerateEnemyWave(int waveCount)
    {
        // Wave numbers are 1-based. Out-of-range numbers and a stale or cleared run, where _id no
        // longer matches _verifyId, spawn nothing.
        if (waveCount <= 0)
        {
            return;
        }

        if (waveCount > _totalWave)
        {
            return;
        }

        if (_id != _verifyId)
        {
            return;
        }
        // Captured by every callback below, so the spawns of a superseded run stop.
        double verifyId = _verifyId;

        if (_currentLevel.BoxMonster == 0)
        {
            WaveConfig wave = _currentLevel.Waves[waveCount - 1];

            Queue<Dictionary<string, string>> monsterKey = new Queue<Dictionary<string, string>>();

            UIController.ShowWaveTips(waveCount);
            UIController.ShowWaveTips(wave.waveType, 0.8F);

            // Entries are drawn from this dictionary and removed as they are used.
            Dictionary<string, List<string>> MonsterConfig = (Dictionary<string, List<string>>)CloneObject.Clone(wave.MonsterConfig);
            int count = 0;

            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, List<string>> kv in MonsterConfig)
            {
                count += kv.Value.Count;
                keys.Add(kv.Key);
            }

            // Draws each entry once in random order: a random key that still holds entries, then a
            // random entry of that key, which is removed; a key is dropped once empty. Example:
            // {A:[a1,a2], B:[b1]} gives count 3 and a queue such as {A:a2}, {B:b1}, {A:a1}. The
            // key later names the prefab under Monster/ and the value selects the MasterInfo.
            for (int i = 0; i < count; i++)
            {
                int randIndex = UnityEngine.Random.Range(0, keys.Count);
                Dictionary<string, string> monsterPrefabeKey = new Dictionary<string, string>();
                string key = keys[randIndex];
                if (MonsterConfig[key].Count > 0)
                {
                    int randIndex1 = UnityEngine.Random.Range(0, MonsterConfig[key].Count);
                    string value = MonsterConfig[key][randIndex1];

                    monsterPrefabeKey.Add(key, value);

                    monsterKey.Enqueue(monsterPrefabeKey);

                    MonsterConfig[key].Remove(value);

                    if (MonsterConfig[key].Count <= 0)
                    {
                        MonsterConfig.Remove(key);
                        keys.Remove(key);
                    }
                }
            }
            // Keyed by _currentWave, which equals waveCount when Update makes the call; Update
            // waits for this count to reach zero.
            _waveEnemyCount.Add(_currentWave, monsterKey.Count);

            int generateWaveCount = _currentWave;
            // After wave.Dely, each monster is queued at a growing delay: with MonsterDelay 0.5,
            // spawns come 0.5, 1.0 and 1.5 seconds later. monsterPrefabeKey and key are declared
            // inside the loop, so each spawn callback keeps its own pair.
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (_id != verifyId)
                {
                    return;
                }
                float dely = 0;
                while (monsterKey.Count > 0)
                {

                    dely += wave.MonsterDelay;
                    Dictionary<string, string> monsterPrefabeKey = monsterKey.Dequeue();

                    List<string> keysSet = new List<string>(monsterPrefabeKey.Keys);
                    string key = keysSet[0];

                    //每个怪物出现实际
                    Loom.QueueOnMainThreadWithDely(() =>
                    {

                        // Skips the spawn if the enemy container is gone or the run has changed.
                        if (!EnemyGroup)
                        {
                            return;
                        }

                        if (_id != verifyId)
                        {
                            return;
                        }

                        GameObject monsterPre = ResourceManager.Instance.LoadResource(string.Format("Monster/{0}", key));
                        GameObject monster = Instantiate(monsterPre);

                        EnemyController enemyCtrl = monster.GetComponent<EnemyController>();
                        monster.transform.SetParent(EnemyGroup.transform, false);
                        // X and Z come from the wave's ranges and Y from the enemy's own offset
                        // range.
                        monster.transform.localPosition = new Vector3(UnityEngine.Random.Range(wave.MinXRanage, wave.MaxXRanage), UnityEngine.Random.Range(enemyCtrl.MinYOffset, enemyCtrl.MaxYOffset), UnityEngine.Random.Range(wave.MinZRanage, wave.MaxZRanage));

                        MasterInfo masterInfo = ConfigManager.Instance.GetMasterInfoConfig(monsterPrefabeKey[key]);

                        // Init gets the wave number captured at generation time, not the live
                        // _currentWave.
                        enemyCtrl.Init(generateWaveCount, this, masterInfo);

                        //当前怪物为Boss则开启出生效果
                        if (enemyCtrl.IsBoss)
                        {
                            // A boss stays hidden for 0.5 seconds while the roar effect plays at
                            // ground level under it.
                            monster.SetActive(false);
                            GameObject bossRoarInst = Instantiate(BossRoarEffectPrefab);
                            bossRoarInst.transform.position = new Vector3(monster.transform.position.x, 0, monster.transform.position.z);
                            Destroy(bossRoarInst, 2);
                            Loom.QueueOnMainThreadWithDely(() =>
                            {
                                monster.SetActive(true);
                            }, 0.5F);
                        }

                        //创建怪物箭头
                        GameObject monsterArrow = Instantiate(EnemyArrow, EnemyArrowGroup.transform);
                        // The arrow points from the player's Eye toward the monster;
                        // RemoveAllEnemy destroys it through enemyCtrl.Arrow.
                        monsterArrow.GetComponent<ArrowController>().Init(monster.transform, PlayerController.Eye.transform);
                        enemyCtrl.Arrow = monsterArrow;
                    }, dely);
                }
            }, wave.Dely);
            // Returning here means the progress update at the end of the method runs only for box
            // levels; wave levels set theirs in _setAllMasterHp.
            return;
        }
        else
        {
            //准备出现Box怪物
            (UIController as GameSceneUIController).BoxMonsterTips.SetActive(true);
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (UIController && (UIController as GameSceneUIController).BoxMonsterTips)
                {
                    (UIController as GameSceneUIController).BoxMonsterTips.SetActive(false);
                }
            }, 1.5F);

            // Integer Random.Range excludes the maximum, so a box level has 10 to 15 enemies.
            int count = UnityEngine.Random.Range(10, 16);
            _waveEnemyCount.Add(_currentWave, count);

            // Kept as the denominator of the UI's remaining-enemy percentage.
            beginBoxMonsterCount = count;

            // Decrementing count inside this callback leaves the totals stored above unchanged.
            // Box enemies spawn 0.5 seconds apart, the first 1.0 second after this call, each
            // initialised with 10.
            Loom.QueueOnMainThreadWithDely(() =>
            {
                float dely = 0;
                if (_id != verifyId)
                {
                    return;
                }
                while (count > 0)
                {
                    count--;
                    dely += 0.5F;

                    Loom.QueueOnMainThreadWithDely(() =>
                    {

                        if (!EnemyGroup)
                        {
                            return;
                        }

                        if (_id != verifyId)
                        {
                            return;
                        }

                        GameObject bm = Instantiate(BoxMaster, EnemyGroup.transform);
                        bm.transform.localPosition = new Vector3(UnityEngine.Random.Range(-20, 10), 0, UnityEngine.Random.Range(-30, 0));
                        bm.GetComponent<BoxMasterController>().Init(this, 10F);


                    }, dely);


                }

            }, 0.5F);
        }

        (UIController as GameSceneUIController).UpdateMasterHpProgress();
    }

    //wave1 道具掉落
    private void _autoDropItem()
    {
        // Levels 1 and 2 each get one scripted drop in wave 1, gasoline and then invincibility,
        // after a random time between the mintime and maxtime options.
        if (PlayerInfoManager.Instance.gateLevel == 1 && currentWave == 1)
        {
            float time1 = UnityEngine.Random.Range((float)GameConst.Instance.GetPropOption["mintime"], (float)GameConst.Instance.GetPropOption["maxtime"]);
            Loom.QueueOnMainThreadWithDely(() =>
            {
                // The controller may be destroyed before the delayed drop fires, and Unity's
                // object comparison makes this check false in that case.
                if (this && transform)
                {
                    this.DropProp(GasolineItem, 2);
                }
            }, time1);

        }


        if (PlayerInfoManager.Instance.gateLevel == 2 && currentWave == 1)
        {
            float time = UnityEngine.Random.Range((float)GameConst.Instance.GetPropOption["mintime"], (float)GameConst.Instance.GetPropOption["maxtime"]);
            Loom.QueueOnMainThreadWithDely(() =>
            {
                if (this && transform)
                {
                    this.DropProp(Invincible, 0);
                }
            }, time);
        }

        // Past level 2, each wave advance may drop a prop, with a chance chosen by level: level_6
        // up to level 6, level_15 up to level 15, and odd beyond that. Example: gateLevel 10 uses
        // level_15.
        if (PlayerInfoManager.Instance.gateLevel > 2)
        {
            //道具掉落

            float rand = UnityEngine.Random.Range(0F, 1F);
            float odd = (float)GameConst.Instance.GetPropOption["odd"];
            if (PlayerInfoManager.Instance.gateLevel <= 6)
            {
                odd = (float)GameConst.Instance.GetPropOption["level_6"];
            }
            else if (PlayerInfoManager.Instance.gateLevel <= 15)
            {
                odd = (float)GameConst.Instance.GetPropOption["level_15"];
            }

            if (rand <= odd)
            {
                float time1 = UnityEngine.Random.Range((float)GameConst.Instance.GetPropOption["mintime"], (float)GameConst.Instance.GetPropOption["maxtime"]);
                Loom.QueueOnMainThreadWithDely(() =>
                {
                    if (this && transform)
                    {
                        // Integer Random.Range(0, 5) yields 0 to 4, so each of the five props has
                        // an equal chance.
                        switch (UnityEngine.Random.Range(0, 5))
                        {
                            default: break;
                            case 0: this.DropProp(Invincible, 0); break;
                            case 1: this.DropProp(Laser, 0); break;
                            case 2: this.DropProp(GasolineItem, 2); break;
                            case 3: this.DropProp(BloodBag, 0); break;
                            case 4: this.DropProp(Bombardment, 0); break;
                        }

                    }
                }, time1);

            }
        }



    }

    //设置全部怪物总血量
    private void _setAllMasterHp()
    {
        // Adds the MaxHP of every entry in every wave, looked up by entry value as
        // GenerateEnemyWave does, and starts currentMasterHp full. Example: three entries of MaxHP
        // 100 across the waves give 300.
        foreach (WaveConfig wv in _currentLevel.Waves)
        {
            foreach (string MonsterWithColorKey in wv.MonsterConfig.Keys)
            {
                foreach (string MonsterPrefabeKey in wv.MonsterConfig[MonsterWithColorKey])
                {
                    MasterInfo mInfo = ConfigManager.Instance.GetMasterInfoConfig(MonsterPrefabeKey);
                    allMasterHp += mInfo.MaxHP;
                }
            }
        }

        currentMasterHp = allMasterHp;
        UIController.UpdateMasterHpProgress();
    }

    public override void DieDropItem(Transform enemyTransform, int goldCount = 1)
    {
        //金币掉落
        DropGold(enemyTransform, goldCount);

        //道具掉落
        if (PlayerInfoManager.Instance.gateLevel > ConfigManager.Instance.masterPropLimit && UnityEngine.Random.Range(0f, 1f) < ConfigManager.Instance.masterProp)
        {
            // Range(1, 5) yields 1 to 4, so gasoline is never among these drops.
            switch (UnityEngine.Random.Range(1, 5))
            {
                case 1: this.DropProp(Invincible, enemyTransform.localPosition); break;
                case 2: this.DropProp(BloodBag, enemyTransform.localPosition); break;
                case 3: this.DropProp(Laser, enemyTransform.localPosition); break;
                case 4: this.DropProp(Bombardment, enemyTransform.localPosition); break;
            }
        }

        //枪械掉落
        if (PlayerInfoManager.Instance.gateLevel > ConfigManager.Instance.masterDropGunLimit)
        {
            // No gun drops when gunItemDic has 5 entries, or has 4 that exclude the gun in use,
            // which would make 5 together with it.
            if (ChoseGunManager.Instance.gunItemDic.Count == 5)
            {
                return;
            }
            if (ChoseGunManager.Instance.gunItemDic.Count == 4 && !ChoseGunManager.Instance.gunItemDic.ContainsKey(PlayerInfoManager.Instance.currentSelectGunType))
            {
                return;
            }

            if (UnityEngine.Random.Range(0f, 1f) < ConfigManager.Instance.masterDropGun)
            {

                // Redraws a type from 1 to 30 until its gun is neither in gunItemDic nor the gun
                // in use.
                int type = UnityEngine.Random.Range(1, 31);
                GunInfomation gunInfo = ConfigManager.Instance.GetGunInfomationConfig(type);

                while (ChoseGunManager.Instance.gunItemDic.ContainsKey(gunInfo.Type) || gunInfo.Type == PlayerInfoManager.Instance.currentSelectGunType)
                {
                    type = UnityEngine.Random.Range(1, 31);
                    gunInfo = ConfigManager.Instance.GetGunInfomationConfig(type);
                }

                GunItemData gunItemData = new GunItemData();
                gunItemData.ID = type;
                gunItemData.name = gunInfo.PrefabeName;
                // The dropped gun is marked as a trial gun.
                gunItemData.state = GunItemState.tryUseGun;
                gunItemData.type = gunInfo.Type;


                GameObject gunPro = Instantiate(GunDrop, ItemGroup);
                // Lands near the enemy, with an x offset of -3..2 and a z offset of 1..2.
                gunPro.transform.localPosition = new Vector3(enemyTransform.localPosition.x + UnityEngine.Random.Range(-3, 3), 0, enemyTransform.localPosition.z + UnityEngine.Random.Range(1, 3));
                GunPropController gpc = gunPro.GetComponent<GunPropController>();

                GameObject gunRes = ResourceManager.Instance.LoadResource($"GameWeaponShow/{gunInfo.PrefabeName}");
                // Falls back to the AK47 display model when the gun's own model does not load.
                gunRes = gunRes ? gunRes : ResourceManager.Instance.LoadResource("GameWeaponShow/AK47");

                GameObject gw = Instantiate(gunRes, gpc.GunPoint);
                gw.AddComponent<DropGunItemController>().Init(gunItemData,this);
            }
        }
    }

    /// <summary>
    /// Map of the previous run. SwitchMap and FadeIn compare it with curMap, and FadeIn sets it
    /// after each start.
    /// </summary>
    private string preMap = "首次";

    public void DropGold(Transform enemyTransform, int goldCount = 1)
    {
        List<GameObject> Golds = new List<GameObject>();
        float dely = 0;
        for (int i = 0; i < goldCount; i++)
        {
            // Coins are staggered 0.05 seconds apart: 3 coins spawn at 0.05, 0.10 and 0.15
            // seconds.
            dely += 0.05F;
            Loom.QueueOnMainThreadWithDely(() =>
            {

                if (this)
                {
                    GameObject Gold = Instantiate(GoldItem, ItemGroup);
                    Golds.Add(Gold);
                    // Drops of more than 5 coins start 1.5 units further along z and get a
                    // stronger, more upward burst (impulse 15 against 10).
                    if (goldCount > 5)
                    {
                        Gold.transform.position = new Vector3(enemyTransform.position.x, 3f, enemyTransform.position.z + 1.5F);
                    }
                    else
                    {
                        Gold.transform.position = new Vector3(enemyTransform.position.x, 3f, enemyTransform.position.z);
                    }

                    Rigidbody GoldRig = Gold.GetComponent<Rigidbody>();
                    if (goldCount > 5)
                    {
                        Vector3 dir = new Vector3(UnityEngine.Random.Range(-1F, 1F), 1, UnityEngine.Random.Range(1F, 1.5F)).normalized;

                        //给Gold一个方向
                        GoldRig.AddForce(dir * 15F, ForceMode.Impulse);
                    }
                    else
                    {
                        Vector3 dir = (new Vector3(UnityEngine.Random.Range(-0.5F, 0.5F), UnityEngine.Random.Range(-1, 0), UnityEngine.Random.Range(1F, 2F)) + new Vector3(0, 1, 0)).normalized;


                        //给Gold一个方向
                        GoldRig.AddForce(dir * 10F, ForceMode.Impulse);
                    }

                    // After 1.2 to 1.7 seconds of physics, the coin moves into the UI. Its
                    // position is projected through the player's Eye to the screen and back
                    // through the UI camera. It is then reparented under GoldGroup, its children
                    // are put on layer 5 (Unity's UI layer), and it tweens to the gold icon in 1
                    // second.
                    float goldPathDely = UnityEngine.Random.Range(1.2F, 1.7F);
                    Loom.QueueOnMainThreadWithDely(() =>
                    {
                        if (!this)
                        {
                            return;
                        }

                        if (!PlayerController)
                        {
                            return;
                        }

                        if (!Gold)
                        {
                            return;
                        }

                        Vector3 ScreenPoint = PlayerController.Eye.WorldToScreenPoint(Gold.transform.position);
                        Vector3 UIWorldPoint = UIController.UICamera.ScreenToWorldPoint(ScreenPoint);

                        Gold.transform.SetParent((UIController as GameSceneUIController).GoldGroup);
                        Gold.transform.position = UIWorldPoint;

                        foreach (Transform child in Gold.transform)
                        {
                            child.gameObject.layer = 5;
                        }

                        Vector3 ScreenMoveTo = (UIController as GameSceneUIController).GoldIcon.transform.position;

                        Gold.transform.DOMove(ScreenMoveTo, 1F).OnComplete(() =>
                        {
                            Destroy(Gold);

                            // Each arriving coin adds an equal share of the level's cash reward,
                            // indexed by RecommendedLevel clamped to the list length. Example: a
                            // reward of 100 split over 4 coins adds 25 per coin and 100 once all
                            // arrive; RecommendedLevel 12 with 10 rewards uses the tenth.
                            int level = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel).RecommendedLevel;
                            if (level > ConfigManager.Instance.cashRewardList.Count)
                            {
                                level = ConfigManager.Instance.cashRewardList.Count;
                            }
                            double levelCount = ConfigManager.Instance.cashRewardList[level - 1];

                            //分钱
                            _showGoldCount += levelCount/ goldCount;



                            (UIController as GameSceneUIController).UpdateGoldText();
                        });



                    }, goldPathDely);
                }




            }, dely);
        }
    }

    public override void AddGold(bool isHitHead = false)
    {
        //播报
        int level = ConfigManager.Instance.GetLevelConfig(PlayerInfoManager.Instance.gateLevel).RecommendedLevel;
        // The base reward comes from cashRewardList, clamped the same way as in DropGold.
        if (level > ConfigManager.Instance.cashRewardList.Count)
        {
            level = ConfigManager.Instance.cashRewardList.Count;
        }
        double levelCount = ConfigManager.Instance.cashRewardList[level - 1];
        //头部中弹产生额外加成
        if (isHitHead)
        {
            // A headshot adds triple the base to the shown gold at once and makes the announced
            // and awarded amount four times the base. Example: base 100 adds 300 to showGoldCount,
            // shows 400 and adds 400 to goldAward. A body hit adds 100 to goldAward and leaves
            // showGoldCount to the coins.
            _showGoldCount += (3 * levelCount); 
            levelCount += (3 * levelCount);
            UIController.ShowHeadshotTips(levelCount);
        }

        (UIController as GameSceneUIController).UpdateGoldText();

        PlayerInfoManager.Instance.goldAward += levelCount;//奖励累加
    }

}
