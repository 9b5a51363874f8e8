/*
 * Plays campaign levels in GameScene through their controllers and checks gold, task counters, HUD
 * labels and SDK log lines. Static helpers, shared with the endless tests in the same partial
 * class, boot to a chosen gate, wait for a full wave, stand enemies before the player's eye to
 * kill them with the Shoot event, let an attacking enemy land hits until the player dies, and
 * write private fields by reflection. Each test builds its own GameHarness in a using block and
 * checks for errors with Clean at its end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle jobs, played through the scenes' own controllers: here the campaign level (GameScene)
/// and its dialogs, endless mode in BattleTests.Endless.cs.
/// The blank prefabs carry no collider, so a shot lands on an enemy given the collider its prefab
/// carries and stood before the eye; an animation event is the method it calls (Shoot,
/// ShotComplete, AttackHit, ...).
/// </summary>
public partial class BattleTests
{
    /// <summary>
    /// Shorthand for the PlayerInfoManager singleton that the tests read and set player state
    /// through.
    /// </summary>
    internal static PlayerInfoManager Player => PlayerInfoManager.Instance;

    /// <summary>Boots, reaches gate `gate` and taps the level button; returns once the waves run.</summary>
    internal static GameSceneController StartLevel(GameHarness game, int gate = 1)
    {
        game.Boot();
        EarningsManager.Instance.StopEaring(); // gold then moves only by the battle
        while (Player.gateLevel < gate) Player.AddGateLevel();
        // Only above gate 1 are the tutorial ended and the gun switched; gate 1 plays with the
        // state the boot leaves.
        if (gate > 1)
        {
            // past the first game, holding the gun the level recommends
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;
            Player.currentSelectGunLevel = ConfigManager.Instance.GetLevelConfig(gate).RecommendedLevel;
        }
        game.Tap("RecruitButton");
        GameSceneController scene = null;
        // Up to 10 s for the GameScene controller to exist and unpause; the lambda assigns scene
        // as it searches.
        Assert.True(game.RunUntil(() => (scene = GameHarness.Find<GameSceneController>()) != null && !scene.gamePause, 10));
        return scene;
    }

    /// <summary>
    /// EnemyController children of EnemyGroup that are not dead, as a new list on each call, in
    /// hierarchy order.
    /// </summary>
    internal static List<EnemyController> Alive(BaseGameController scene) =>
        scene.EnemyGroup.transform.GetComponentsInChildren<EnemyController>().Where(e => !e.IsDeath()).ToList();

    /// <summary>Runs until every enemy of the current wave is on the field.</summary>
    internal static List<EnemyController> WaitWave(GameHarness game, BaseGameController scene)
    {
        // Up to 20 s until a wave has begun and the living count equals its waveEnemyCount entry,
        // e.g. 3 for gate 1's wave 1; Count > 0 keeps an empty field from matching a zero entry.
        Assert.True(game.RunUntil(() => scene.currentWave > 0 && Alive(scene).Count > 0 && Alive(scene).Count == scene.waveEnemyCount[scene.currentWave], 20));
        return Alive(scene);
    }

    /// <summary>
    /// Stands the enemy two units before the player's eye, with the body collider its prefab
    /// carries (tag "Enemy", on the Enemy layer); returns where it stood.
    /// </summary>
    internal static Vector3 Aim(BaseGameController scene, EnemyController enemy)
    {
        // A collider is added only when the enemy has none, so a second Aim on the same enemy
        // reuses it.
        if (enemy.GetComponentsInChildren<Collider>().Length == 0)
        {
            var body = new GameObject("Body") { tag = "Enemy", layer = 8 }; // LayerMask.GetMask("Enemy")
            body.transform.SetParent(enemy.transform, false);
            body.AddComponent<Collider>();
        }
        // The starting position is handed back so Kill can return the body there.
        var at = enemy.transform.position;
        var eye = scene.PlayerController.Eye.transform;
        // Two units along the eye's forward axis.
        enemy.transform.position = eye.position + eye.forward * 2;
        return at;
    }

    /// <summary>
    /// Writes PlayerInfoManager's private _critChance by reflection: 0 makes no hit critical and 1
    /// makes each hit critical, as the damage checks expect.
    /// </summary>
    internal static void SetCritChance(float chance) =>
        typeof(PlayerInfoManager).GetField("_critChance", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player, chance);

    /// <summary>The "Shoot" animation event, until the enemy before the eye falls; it then lies where it stood.</summary>
    internal static void Kill(BaseGameController scene, EnemyController enemy)
    {
        var at = Aim(scene, enemy);
        // Capped at 1000 shots, so a shot that never kills ends the loop and fails the next
        // assertion.
        for (var i = 0; i < 1000 && !enemy.IsDeath(); i++) scene.PlayerController.WeaponController.Shoot();
        Assert.True(enemy.IsDeath());
        enemy.transform.position = at;
    }

    /// <summary>Kills every wave as it comes, until the level's result opens.</summary>
    internal static void ClearLevel(GameHarness game, BaseGameController scene)
    {
        // currentWave passes totalWave once the last wave is cleared, ending the loop.
        while (scene.currentWave <= scene.totalWave)
        {
            foreach (var enemy in WaitWave(game, scene)) Kill(scene, enemy);
            game.Run(0.1f);
        }
        // The level's result shows as the scene pausing within 3 s.
        Assert.True(game.RunUntil(() => scene.gamePause, 3));
    }

    /// <summary>Once an enemy in range is given its "Attack" trigger, the clip's "AttackHit" event, until the player falls.</summary>
    internal static void Die(GameHarness game, BaseGameController scene)
    {
        EnemyController enemy = null;
        // Up to 60 s for a living enemy whose animator has recorded the Attack trigger; the lambda
        // hands it out to enemy.
        Assert.True(game.RunUntil(() => (enemy = Alive(scene).FirstOrDefault(e => e.EnemyAnimatior.triggers.Contains("Attack"))) != null, 60));
        // AttackHit repeats, at most 1000 times, until hp reaches 0; the tenth of a second after
        // it lets the death be handled.
        for (var i = 0; i < 1000 && scene.PlayerController.hp > 0; i++) enemy.AttackHit();
        game.Run(0.1f);
    }

    /// <summary>The plane drops one pickup into ItemGroup; returns it once it lands.</summary>
    internal static GameObject Drop(GameHarness game, BaseGameController scene, GameObject pickup)
    {
        // ItemGroup's children before the drop, so only a new clone counts as the landed pickup.
        var before = scene.ItemGroup.Cast<Transform>().ToList();
        scene.DropProp(pickup);
        Transform landed = null;
        // The landed pickup is found by its name plus Unity's "(Clone)" suffix, within 2 s.
        Assert.True(game.RunUntil(() => (landed = scene.ItemGroup.Cast<Transform>().FirstOrDefault(t => !before.Contains(t) && t.name == pickup.name + "(Clone)")) != null, 2));
        return landed.gameObject;
    }

    /// <summary>Sets one loaded config value, as a config file holding it would.</summary>
    internal static void SetConfig(string field, object value) =>
        typeof(ConfigManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ConfigManager.Instance, value);

    /// <summary>
    /// Called last in each test, so the test's own assertions report first.
    /// </summary>
    internal static void Clean(GameHarness game)
    {
        // Fails if Engine.Errors holds any entry or any log line starts with "Error:".
        Assert.Empty(Engine.Errors);
        Assert.DoesNotContain(game.Log, line => line.StartsWith("Error:"));
    }

    /// <summary>
    /// Entering the first level from the main scene, with the starting gun, HUD and SDK reports.
    /// </summary>
    [Fact]
    public void RecruitButtonStartsTheCampaignLevel()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            Assert.True(Engine.Tap("RecruitButton"));
            Assert.True(Engine.Tap("RecruitButton")); // a double tap loads the level once
            Assert.True(game.RunUntil(() => GameHarness.Find<GameSceneController>() != null, 5));
            // Three seconds of play let the level start before its state is read.
            game.Run(3);
            var scene = GameHarness.Find<GameSceneController>();
            Assert.Equal("GameScene", Engine.ActiveSceneName);
            // Entering counts one recruit and records level 1 as the level played.
            Assert.Equal(1, Player.preLevel);
            Assert.Equal(1, TutorialStepManager.Instance.recruitCount);
            Assert.False(scene.gamePause);
            // The gun gate 1 starts with: 10 damage and a 12-round magazine.
            Assert.Equal(10, scene.PlayerController.WeaponController.WeaponDamage);
            Assert.Equal("12", GameHarness.TextOf("CurrentBulletText"));
            Assert.Equal("100", GameHarness.TextOf("HPText"));
            Assert.Equal("废土荒原", GameHarness.TextOf("MapName"));
            // Both the guide step and the stage entry reach the SDK log.
            Assert.Contains("SDK: report guide 2", game.Log);
            Assert.Contains("SDK: report enter stage 1", game.Log);
            Clean(game);
        }
    }

    /// <summary>
    /// Wave 1 of gate 1: enemies advance, shots spend and reloads refill ammo, hits deal damage,
    /// and kills pay gold, counted by daily_pass.
    /// </summary>
    [Fact]
    public void FightALevelWavesSpawnAndKillsPayGoldAndTasks()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            var player = scene.PlayerController;
            var enemies = WaitWave(game, scene);
            // Gate 1's first wave holds 3 enemies at full strength, so the progress text reads
            // 100%.
            Assert.Equal(3, enemies.Count);
            Assert.Equal("剩余：100%", GameHarness.TextOf("MasterProgressText"));
            var distance = Vector3.Distance(enemies[0].transform.position, player.transform.position);
            game.Run(1);
            // The enemies walk toward the player, closing more than one unit in a second.
            Assert.True(Vector3.Distance(enemies[0].transform.position, player.transform.position) < distance - 1);

            // the finger goes down on the fire area: one shot; the gun's events follow
            var trigger = scene.ActionTrigger.GetComponent<EventTrigger>();
            // The PointerDown entry's callback is invoked as the event system would; the Shoot and
            // ShotComplete calls below play the gun clip's events.
            trigger.triggers.First(e => e.eventID == EventTriggerType.PointerDown).callback.Invoke(new PointerEventData());
            game.Run(0.1f);
            player.WeaponController.Shoot();
            player.WeaponController.ShotComplete();
            trigger.triggers.First(e => e.eventID == EventTriggerType.PointerUp).callback.Invoke(new PointerEventData());
            // One shot fired: 12 rounds become 11.
            Assert.Equal("11", GameHarness.TextOf("CurrentBulletText"));
            // ReloadButton starts the reload and its ReloadComplete event refills the magazine to
            // 12.
            game.Tap("ReloadButton");
            player.WeaponController.ReloadComplete();
            Assert.Equal("12", GameHarness.TextOf("CurrentBulletText"));

            // the "Shoot" event with an enemy before the eye: weapon damage less defence
            SetCritChance(0);
            foreach (var enemy in enemies.Skip(1)) Kill(scene, enemy);
            // Two body-shot kills pay 100 gold each: 200.
            Assert.Equal(200, Player.goldAward);
            Aim(scene, enemies[0]);
            player.WeaponController.Shoot();
            // 10 damage less the enemy's defence of 1 shows 9, and 40 hp falls to 31: (40 − 9) /
            // 40 = 0.775 on the hp bar.
            Assert.Equal("9", GameHarness.TextOf("HitText"));
            Assert.Equal((40 - 9) / 40f, enemies[0].hpController.HPSlider.value, 3);
            // defence that cancels the damage leaves 1 or -1
            player.WeaponController.WeaponDamage = enemies[0].Defence;
            player.WeaponController.Shoot();
            // From 31 hp, a hit of 1 or −1 leaves 30 or 32.
            Assert.Contains(enemies[0].hp, new[] { 30.0, 32.0 });
            // a critical hit deals half again; a kill on the head pays four times the gold
            player.WeaponController.WeaponDamage = 10;
            SetCritChance(1);
            var hp = enemies[0].hp;
            player.WeaponController.Shoot();
            // 9 × 1.5 = 13.5 taken off the current hp.
            Assert.Equal(hp - 9 * 1.5, enemies[0].hp, 3);
            // HitHead on the enemy's only collider makes the finishing shot a head kill; Single
            // fails if Aim left more than one collider.
            enemies[0].GetComponentsInChildren<Collider>().Single().gameObject.AddComponent<HitHead>();
            Kill(scene, enemies[0]);
            // 600 = 200 + 4 × 100 for the head kill.
            Assert.Equal(600, Player.goldAward);
            // daily_pass counts the three kills.
            Assert.Equal(3, StorageManager.Instance.storage.taskData["daily_pass"].times);
            Assert.Equal(3, player.hitCount);
            Assert.Equal("剩余：57%", GameHarness.TextOf("MasterProgressText")); // wave 2 holds 160 of 280 hp
            game.Run(0.1f);
            Assert.Equal(2, scene.currentWave);
            Assert.Equal("第2波", GameHarness.TextOf("WaveText"));
            // Up to 5 s for the gold label to count up to the 600 awarded.
            Assert.True(game.RunUntil(() => GameHarness.TextOf("GoldText") == "600", 5));
            Clean(game);
        }
    }

    /// <summary>
    /// Gate 7's four HUD props, each spent once: medkit, invincibility, laser and bombardment.
    /// </summary>
    [Fact]
    public void HudPropsAreSpentOnBombardmentMedkitInvincibilityAndLaser()
    {
        using (var game = new GameHarness())
        {
            // Gate 7 is past the prop lock that PropButtonRefusesWhileLockedEmptyOrCoolingDown
            // meets at gate 3.
            var scene = StartLevel(game, 7);
            var player = scene.PlayerController;
            var buttons = scene.UIController.PropButtonsPoint.transform.GetComponentsInChildren<PropButtonController>();
            Assert.Equal(4, buttons.Length);
            Assert.True(scene.UIController.PropFrame.activeSelf);
            var enemies = WaitWave(game, scene);

            player.Hurt(50, new Color(1, 0, 0, 1));
            game.Press(buttons[1].button);
            // From 100 hp, 50 hurt leaves 50 and the medkit adds 30: 80.
            Assert.Equal(80, player.hp);
            Assert.Equal("80", GameHarness.TextOf("HPText"));

            // While invincible an AttackHit takes no hp, and the effect is gone after 5 s.
            game.Press(buttons[2].button);
            Assert.True(scene.UIController.InvincibleEffect.activeSelf);
            enemies[0].AttackHit();
            Assert.Equal(80, player.hp);
            game.Run(5);
            Assert.False(scene.UIController.InvincibleEffect.activeSelf);

            var hp = enemies.Select(e => e.hp).ToList();
            game.Press(buttons[3].button);
            game.Run(2.5f);
            var damage = player.WeaponController.WeaponDamage * 5; // laser_ctrl damage
            // Each enemy loses five times weapon damage less its own defence, e.g. 10 damage and
            // defence 1 take 49.
            for (var i = 0; i < enemies.Count; i++) Assert.Equal(hp[i] - (damage - enemies[i].Defence), enemies[i].hp, 3);

            game.Tap("button#1"); // the first active "button": the trial-gun slots stay hidden while empty
            Assert.Contains(game.Log, line => line.StartsWith("召唤轰炸"));
            game.Run(4);
            // Each prop was spent once from the 2 the save gives, leaving 1 of each.
            Assert.Equal(new[] { 1, 1, 1, 1 }, StorageManager.Instance.storage.propCountList);
            Assert.Equal("1", buttons[0].CountText.text);
            Clean(game);
        }
    }

    /// <summary>
    /// A locked, empty or cooling prop refuses the press with a tip and spends nothing.
    /// </summary>
    [Fact]
    public void PropButtonRefusesWhileLockedEmptyOrCoolingDown()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game, 3);
            var buttons = scene.UIController.PropButtonsPoint.transform.GetComponentsInChildren<PropButtonController>();
            // At gate 3 button 1 is locked, and the press shows the tip naming level 5 as its
            // unlock.
            Assert.True(buttons[1].LockObject.activeSelf);
            game.Press(buttons[1].button);
            Assert.Equal("5关解锁", GameHarness.TextOf("TipTips"));

            // A count of 0 refuses the press with a shortage tip.
            Player.propCountList[0] = 0;
            game.Press(buttons[0].button);
            Assert.Equal("空中轰炸数量不足", GameHarness.TextOf("TipTips"));

            // Of two quick presses on button 3 only the first spends; the second falls in the
            // cooldown, so counts read 0 (set by hand), 2, 2, 1.
            game.Press(buttons[3].button);
            game.Press(buttons[3].button);
            Assert.Equal(new[] { 0, 2, 2, 1 }, Player.propCountList);
            Clean(game);
        }
    }

    /// <summary>
    /// A barrel, blood bag and ammo box each take effect when shot, then leave the field.
    /// </summary>
    [Fact]
    public void FieldDropsTakeEffectWhenShot()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            var player = scene.PlayerController;
            var enemy = WaitWave(game, scene)[0];
            // gate 1, wave 1: the plane drops three gasoline barrels
            Assert.True(game.RunUntil(() => scene.ItemGroup.childCount == 3, 20));
            var barrel = scene.ItemGroup.GetChild(0).gameObject;
            // Three units to one side, within the blast.
            enemy.transform.position = barrel.transform.position + new Vector3(3, 0, 0);
            var hp = enemy.hp;
            barrel.GetComponent<PropController>().Hit(); // tag Gasoline
            // The hit and the blast are called apart, as the shot would call them in turn.
            scene.Gasoline(barrel.transform.position);
            // The blast deals 30 less defence, e.g. defence 1 takes 29.
            Assert.Equal(hp - (10 * 3 - enemy.Defence), enemy.hp, 3);

            var bloodBag = Drop(game, scene, scene.BloodBag);
            var ammunition = Drop(game, scene, scene.Ammunition);
            player.Hurt(50, new Color(1, 0, 0, 1));
            bloodBag.GetComponent<PropController>().Hit(); // tag BloodBag
            player.AddHp();
            // From 100 hp, 50 hurt leaves 50 and the blood bag adds 30: 80.
            Assert.Equal(80, player.hp);
            ammunition.GetComponent<PropController>().Hit(); // tag Ammunition
            player.WeaponController.AddInfiniteTime(30);
            game.Run(0.1f);
            // Each is false through the GameObject's bool conversion once destroyed.
            Assert.False(barrel);
            Assert.False(bloodBag);
            Assert.False(ammunition);
            Assert.True(scene.UIController.InfiniteText.activeSelf);
            player.WeaponController.Fire();
            player.WeaponController.Shoot();
            // With infinite ammo a shot leaves the magazine at 12.
            Assert.Equal(12, player.WeaponController.CurrentBullet);
            // After the 30 s the infinite label hides and the bullet count returns.
            game.Run(30);
            Assert.False(scene.UIController.InfiniteText.activeSelf);
            Assert.True(scene.UIController.BulletCount.activeSelf);
            Clean(game);
        }
    }

    /// <summary>
    /// A dropped gun goes into the gun list, is tried for 15 s, then kept by a video claim.
    /// </summary>
    [Fact]
    public void TrialGunFromADropIsTriedThenKeptAfterAVideo()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game, 6);
            var player = scene.PlayerController;
            SetConfig("_masterDropGun", 1f); // DifficultyConfig MasterGun odd: every kill drops a gun
            Kill(scene, WaitWave(game, scene)[0]);
            // Single fails unless the kill dropped exactly one gun.
            var drop = scene.ItemGroup.GetComponentsInChildren<DropGunItemController>().Single();
            var gunType = drop.data.type;
            Assert.NotEqual(Player.currentSelectGunType, gunType);
            // Hitting the drop and its GunPropController picks it up: it leaves ItemGroup and
            // enters ChoseGunManager's gun list.
            drop.GetComponentInParent<DropGunItemController>().Hit(); // tag Gun
            drop.GetComponentInParent<GunPropController>().Hit();
            game.Run(0.1f);
            Assert.Empty(scene.ItemGroup.GetComponentsInChildren<GunPropController>());
            Assert.True(ChoseGunManager.Instance.gunItemDic.ContainsKey(gunType));
            var slot = scene.UIController.gunListController.itemList[0];
            Assert.Equal("试用", slot.TipsText.text);

            // A press on the slot equips the dropped gun and leaves the slot waiting to be kept.
            game.Press(slot.button);
            game.Run(0.1f);
            Assert.Equal(gunType, player.WeaponController.type);
            Assert.Equal(GunItemState.awaitGetGun, slot.gunItemData.state);
            // After 15 s the trial ends: the player's own gun returns and the keep label shows.
            game.Run(15);
            Assert.Equal(Player.currentSelectGunType, player.WeaponController.type);
            Assert.True(slot.GetGunText.gameObject.activeSelf);

            // A second press logs a game_gun entry and keeps the gun, equipping it again.
            game.Press(slot.button);
            Assert.Contains(game.Log, line => line.Contains("game_gun"));
            Assert.Equal(GunItemState.getGun, slot.gunItemData.state);
            Assert.Equal(gunType, player.WeaponController.type);
            // A third press switches back to the player's own gun.
            game.Press(slot.button);
            Assert.Equal(Player.currentSelectGunType, player.WeaponController.type);
            Clean(game);
        }
    }

    /// <summary>
    /// Pause stops time and input, GoOnButton resumes, and BlackButton quits to MainScene.
    /// </summary>
    [Fact]
    public void PauseStopsTheLevelAndBlackButtonQuitsHome()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            var animator = scene.PlayerController.WeaponController.GetComponent<Animator>();
            game.Tap("PauseButton");
            game.Run(0.1f);
            // Paused, timeScale is 0 and a reload tap sets no Reload trigger.
            Assert.Equal(0, Time.timeScale);
            Assert.True(scene.gamePause);
            game.Tap("ReloadButton");
            Assert.DoesNotContain("Reload", animator.triggers);

            // GoOnButton restores timeScale 1 and the pause dialog is gone within 0.5 s.
            game.Tap("GoOnButton");
            Assert.Equal(1, Time.timeScale);
            Assert.False(scene.gamePause);
            game.Run(0.5f);
            Assert.Null(GameHarness.Find<PauseDialogController>());

            game.Tap("PauseButton");
            game.Run(0.1f);
            var gold = Player.gold;
            game.Tap("BlackButton");
            Assert.True(game.RunUntil(() => Engine.ActiveSceneName == "MainScene", 5));
            // Quitting restores timeScale 1, moves the tutorial to buyGun and pays no gold,
            // compared to whole units.
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(GameType.TutorialStep.buyGun, TutorialStepManager.Instance.tutorialStep);
            Assert.Equal(gold, Player.gold, 0);
            Assert.Contains("SDK: report guide 1003", game.Log);
            Clean(game);
        }
    }

    /// <summary>
    /// Clearing gate 1 raises the gate and pays diamonds at once and gold at the claim.
    /// </summary>
    [Fact]
    public void WinTheFirstLevelRaisesTheGateAndPaysDiamondsAndGold()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            ClearLevel(game, scene);
            Assert.Equal(700, Player.goldAward);
            Assert.True(game.RunUntil(() => GameHarness.Find<NewSucceedDialogController>() != null, 3));
            Assert.Equal(2, Player.gateLevel);
            Assert.Equal(53, Player.diamond);
            Assert.Equal(1, StorageManager.Instance.storage.taskData["daily_invasion"].times);
            Assert.Contains("SDK: report end stage 1, status 1", game.Log);
            // The plain claim button shows the 700 gold awarded.
            Assert.Equal("700", GameHarness.TextOf("NormalGetBtnText"));

            // GetButton is usable only after a delay, up to 3 s, and pays the 700 once.
            Assert.True(game.RunUntil(() => GameHarness.Find<NewSucceedDialogController>().GetButton.isActiveAndEnabled, 3));
            var gold = Player.gold;
            game.Tap("GetButton");
            Assert.Equal(gold + 700, Player.gold, 0);
            Assert.True(game.RunUntil(() => Engine.ActiveSceneName == "MainScene", 3));
            Assert.Equal(GameType.TutorialStep.buyGun, TutorialStepManager.Instance.tutorialStep);
            // The main scene's recruit label names the next level within 1 s.
            Assert.True(game.RunUntil(() => GameHarness.TextOf("RecruitButtonText") == "第 2 关", 1));
            Clean(game);
        }
    }

    /// <summary>
    /// A later win pays ten times by the multiplied claim, then again by the extra reward dialog.
    /// </summary>
    [Fact]
    public void WinALaterLevelForTenfoldGoldThenTheExtraReward()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game, 4);
            var extra = ConfigManager.Instance.extraRewardInfomation;
            // Copied, set to 1 and written back through the private field.
            extra.Probability = 1; // the roll always opens it
            SetConfig("_extraRewardInfomation", extra);
            ClearLevel(game, scene);
            var award = Player.goldAward;
            Assert.True(game.RunUntil(() => GameHarness.Find<NewSucceedDialogController>() != null, 3));
            var gold = Player.gold;
            game.Tap("VideoButton"); // the first multiplied claim needs no video
            // Ten times the award, e.g. 300 pays 3000.
            Assert.Equal(gold + award * 10, Player.gold, 0);
            game.Tap("BlackButton"); // ignored while the extra reward opens
            Assert.True(game.RunUntil(() => GameHarness.Find<ExtraRewardDialogController>() != null, 1));
            // The level stays loaded while the extra reward opens.
            Assert.Equal("GameScene", Engine.ActiveSceneName);

            game.Run(0.1f);
            gold = Player.gold;
            // GoldButton logs the extra_reward video and pays ten times the award again; the
            // dialog closes within 0.5 s.
            game.Tap("GoldButton");
            Assert.Contains("Ad: rewarded video 'extra_reward' watched", game.Log);
            Assert.Equal(gold + award * 10, Player.gold, 0);
            game.Run(0.5f);
            Assert.Null(GameHarness.Find<ExtraRewardDialogController>());

            // The next level runs at gate 5 with goldAward back at 0.
            game.Tap("NextLevelButton");
            Assert.True(game.RunUntil(() => !scene.gamePause, 3));
            Assert.Equal(5, Player.gateLevel);
            Assert.Equal(0, Player.goldAward);
            Clean(game);
        }
    }

    /// <summary>
    /// After a win, with mislead_box_show on and luckyGiftLevels at 2, claiming opens the lucky
    /// gift and the test expects the counter to drop to 0.
    /// </summary>
    [Fact]
    public void LuckyGiftOpensAfterAWin()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game, 4);
            ConfigManager.Instance.BaseConfig["game_control"] = JObject.Parse(
                "{value:{jump_moregame_show:0,enter_moregame:0,openscreen_switch_interval:0,exit_show_fullscreen:0,mislead_box_show:1}}");
            Player.luckyGiftLevels = 2;
            ClearLevel(game, scene);
            Assert.True(game.RunUntil(() => GameHarness.Find<NewSucceedDialogController>()?.GetButton.isActiveAndEnabled == true, 5));
            game.Tap("GetButton");
            Assert.True(game.RunUntil(() => GameHarness.Find<LuckyGiftDialogController>() != null, 1));
            Assert.Equal(0, Player.luckyGiftLevels);
            Clean(game);
        }
    }

    /// <summary>
    /// A loss after one kill pays that kill's gold and counts the fail for the level.
    /// </summary>
    [Fact]
    public void LoseALevelPaysTheRunsGoldAndCountsTheFail()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            // One kill, worth 100 gold, then death.
            Kill(scene, WaitWave(game, scene)[0]);
            Die(game, scene);
            Assert.Equal("0", GameHarness.TextOf("HPText"));
            Assert.NotNull(GameHarness.Find<NewFailDialogController>());
            // The loss clears the living enemies from the field.
            Assert.Empty(Alive(scene));
            Assert.Equal(1, TutorialStepManager.Instance.failCount[0]);
            Assert.Contains("SDK: report end stage 1, status 0", game.Log);
            Assert.Equal("100", GameHarness.TextOf("NormalGetBtnText"));

            var gold = Player.gold;
            game.Tap("GetButton");
            // GetButton pays the 100 gold earned in the run.
            Assert.Equal(gold + 100, Player.gold, 0);
            Assert.True(game.RunUntil(() => Engine.ActiveSceneName == "MainScene", 3));
            Assert.Equal(GameType.TutorialStep.buyGun, TutorialStepManager.Instance.tutorialStep);
            // The saved fail count for level index 0 is 1.
            Assert.Equal(1, StorageManager.Instance.storage.failCount[0]);
            Clean(game);
        }
    }

    /// <summary>
    /// With nothing earned, the claim button is hidden and a replay restarts the level.
    /// </summary>
    [Fact]
    public void LoseWithNothingEarnedSkipsTheClaimAndReplays()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            WaitWave(game, scene);
            Die(game, scene);
            var dialog = GameHarness.Find<NewFailDialogController>();
            Assert.False(dialog.GetButton.gameObject.activeSelf);
            Assert.True(dialog.BlackButton.gameObject.activeSelf);
            game.Tap("ReplayButton");
            Assert.True(game.RunUntil(() => !scene.gamePause, 3));
            // The replay starts again at wave 1 with 100 hp.
            Assert.Equal(100, scene.PlayerController.hp);
            Assert.Equal(1, scene.currentWave);
            Clean(game);
        }
    }

    /// <summary>
    /// A replay after a loss that came before the first wave spawned holds only the new run's wave.
    /// </summary>
    [Fact]
    public void ReplayRightAfterALossSpawnsOnlyTheNewRunsWave()
    {
        using (var game = new GameHarness())
        {
            var scene = StartLevel(game);
            scene.PlayerController.Hurt(1000, Color.clear); // killed before the first wave has come in
            game.Tap("ReplayButton");
            Assert.True(game.RunUntil(() => !scene.gamePause, 3));
            // After 8 s the living count equals one wave 1, so no enemies from the lost run came
            // in on top.
            game.Run(8);
            Assert.Equal(scene.waveEnemyCount[1], Alive(scene).Count);
            Clean(game);
        }
    }
}
