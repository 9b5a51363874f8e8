/*
 * Drives endless mode through its scene controller and dialogs, using the shared BattleTests
 * helpers WaitWave, Kill and Die to play waves and lose. StartEndless gives each test the same
 * start: a booted save lifted to gate 5, the tutorial marked finished, the recommended gun
 * selected, and the scene entered from the rank dialog. The tests then read run state from the
 * EndlessSceneController and PlayerInfoManager, saved counters from StorageManager, and labels
 * through GameHarness.TextOf, each ending with Clean.
 */
using StandIn;
using Xunit;

/// <summary>Endless mode (EndlessScene): entry, waves, revive and settlement.</summary>
public partial class BattleTests
{
    /// <summary>Boots at the gate endless mode opens at and enters it from the rank dialog.</summary>
    internal static EndlessSceneController StartEndless(GameHarness game)
    {
        game.Boot();
        EarningsManager.Instance.StopEaring(); // gold then moves only by the battle
        while (Player.gateLevel < 5) Player.AddGateLevel();
        // Marked finished next to the gate raise, as StartLevel does for any gate above 1, so the
        // run starts from a player past the tutorial.
        TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;
        // Holds the gun level that level 5's config recommends, 5 being the gate the challenge
        // checks for.
        Player.currentSelectGunLevel = ConfigManager.Instance.GetLevelConfig(5).RecommendedLevel;
        game.Tap("EndlessButton"); // audit_status 0: the button opens the rank dialog
        // A tenth of a second lets the rank dialog open before its ChallengeButton is tapped.
        game.Run(0.1f);
        game.Tap("ChallengeButton");
        EndlessSceneController scene = null;
        // Waits up to 5 s for the EndlessScene controller to exist and have started; the
        // assignment inside the lambda hands the found controller out to scene.
        Assert.True(game.RunUntil(() => (scene = GameHarness.Find<EndlessSceneController>()) != null && GameHarness.Started(scene), 5));
        return scene;
    }

    /// <summary>
    /// Entering spends one daily run and opens a run at wave 1 with 0 money, full hp and props
    /// usable from the HUD.
    /// </summary>
    [Fact]
    public void ChallengeButtonSpendsADailyRunAndOpensEndlessMode()
    {
        using (var game = new GameHarness())
        {
            var scene = StartEndless(game);
            Assert.Equal("EndlessScene", Engine.ActiveSceneName);
            // The test expects 2 runs left once the challenge has spent one.
            Assert.Equal(2, Player.endlessCount);
            // One revive is allowed per run; DeathInEndlessModeIsRevivedByAVideo sees it drop to 0
            // after a death.
            Assert.Equal(1, scene.rebornCount);
            Assert.False(scene.gamePause);
            game.Run(0.1f);
            Assert.Equal("<color=#FF3737>1</color> 波", GameHarness.TextOf("ProgressText"));
            Assert.Equal("0", GameHarness.TextOf("MoneyText"));
            Assert.Equal("100", GameHarness.TextOf("HPText"));
            game.Tap("button#1"); // the first HUD prop, as in a level: the trial-gun slots stay hidden while empty
            Assert.Contains(game.Log, line => line.StartsWith("召唤轰炸"));
            Clean(game);
        }
    }

    /// <summary>
    /// Both refusals keep the player in MainScene and spend no run.
    /// </summary>
    [Fact]
    public void ChallengeButtonRefusesBelowTheGateOrWithNoRunsLeft()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            game.Tap("EndlessButton");
            game.Run(0.1f);
            game.Tap("ChallengeButton");
            // The fresh boot is below gate 5, so the first tap gives the gate tip.
            Assert.Equal("闯关模式达到5关开启", GameHarness.TextOf("TipTips"));
            while (Player.gateLevel < 5) Player.AddGateLevel();
            // With the gate met, zero runs left gives the second, daily-limit tip.
            Player.endlessCount = 0;
            game.Tap("ChallengeButton");
            Assert.Equal("今日无尽模式次数已达上限", GameHarness.TextOf("TipTips"));
            // A second of frames shows that neither refused tap loaded a scene or took a run.
            game.Run(1);
            Assert.Equal("MainScene", Engine.ActiveSceneName);
            Assert.Equal(0, Player.endlessCount);
            Clean(game);
        }
    }

    /// <summary>
    /// Clearing a wave moves to the next and pays endless money.
    /// </summary>
    [Fact]
    public void EndlessWavesFollowOneAnotherAndPayMoney()
    {
        using (var game = new GameHarness())
        {
            var scene = StartEndless(game);
            var enemies = WaitWave(game, scene);
            // The test expects an endless wave to hold between 4 and 9 enemies.
            Assert.InRange(enemies.Count, 4, 9);
            foreach (var enemy in enemies) Kill(scene, enemy);
            // Each kill counts once toward the daily_pass task.
            Assert.Equal(enemies.Count, StorageManager.Instance.storage.taskData["daily_pass"].times);
            game.Run(0.1f);
            Assert.Equal(2, scene.currentWave);
            // One wave pays 30 times GetAllEarnings, read after the kills; for example earnings of
            // 2.5 give 75.
            var money = EarningsManager.Instance.GetAllEarnings() * 30; // endless_ctrl coin
            // Compared to 3 decimal places, since the money is a floating value.
            Assert.Equal(money, scene.endlessMoney, 3);
            Assert.Equal("第2波", GameHarness.TextOf("WaveText"));
            Assert.Equal("<color=#FF3737>2</color> 波", GameHarness.TextOf("ProgressText"));
            // After another 1.1 s the money label shows the same amount in the game's number
            // format.
            game.Run(1.1f);
            Assert.Equal(EarningsManager.Instance.NumberFormat(money), GameHarness.TextOf("MoneyText"));
            // The third wave still arrives, so the run goes on past a paid wave.
            WaitWave(game, scene);
            Clean(game);
        }
    }

    [Fact]
    public void DeathInEndlessModeIsRevivedByAVideo()
    {
        using (var game = new GameHarness())
        {
            var scene = StartEndless(game);
            WaitWave(game, scene);
            // Death pauses the run, spends the one revive and opens the revive dialog.
            Die(game, scene);
            Assert.True(scene.gamePause);
            Assert.Equal(0, scene.rebornCount);
            Assert.NotNull(GameHarness.Find<RebornDialogController>());

            // RebornButton logs the 'resurrection' rewarded video, then restores full hp, unpauses
            // and closes the dialog.
            game.Tap("RebornButton");
            Assert.Contains("Ad: rewarded video 'resurrection' watched", game.Log);
            Assert.False(scene.gamePause);
            Assert.Equal(100, scene.PlayerController.hp);
            Assert.Equal("100", GameHarness.TextOf("HPText"));
            Assert.Null(GameHarness.Find<RebornDialogController>());
            Alive(scene)[0].AttackHit(); // two seconds of invincibility
            Assert.Equal(100, scene.PlayerController.hp);
            Clean(game);
        }
    }

    /// <summary>
    /// Ten cleared waves, a death and no revive lead to the settlement dialog, whose boxes pay
    /// diamonds and whose video claim triples the payout.
    /// </summary>
    [Fact]
    public void SettlementAfterTenWavesOpensTheBoxesAndPaysThreefold()
    {
        using (var game = new GameHarness())
        {
            var scene = StartEndless(game);
            // Runs until wave 11 is current, that is ten waves cleared; each pass kills the full
            // wave and gives the next 0.1 s to begin.
            while (scene.currentWave <= 10)
            {
                foreach (var enemy in WaitWave(game, scene)) Kill(scene, enemy);
                game.Run(0.1f);
            }
            Assert.InRange(scene.endlessBoxCount, 1, 10); // the wave-10 boss always leaves one
            // The death falls in wave 11, and the revive is left unused.
            WaitWave(game, scene);
            Die(game, scene);
            game.Run(10.5f); // the revive countdown runs out
            var dialog = GameHarness.Find<EndlesFailController>();
            Assert.NotNull(dialog);
            // The best wave is recorded as 10, the waves cleared, and daily_endless counts this
            // one finished run.
            Assert.Equal(10, Player.waveHightCount);
            Assert.Equal(10, StorageManager.Instance.storage.myRankData.WaveCount);
            Assert.Equal(1, StorageManager.Instance.storage.taskData["daily_endless"].times);
            Assert.Equal("10", GameHarness.TextOf("WaveText"));
            Assert.Equal("X" + scene.endlessBoxCount, GameHarness.TextOf("BoxCount"));
            Assert.Contains("Aim_EndlesFail", dialog.animator.played);
            // Diamonds read +0 until the box-opening animation event below.
            Assert.Equal("+0", GameHarness.TextOf("DiamondText"));

            dialog.OpenBox(); // the animation's event
            // Up to 3 s for the boxes to open and the diamond label to change.
            Assert.True(game.RunUntil(() => GameHarness.TextOf("DiamondText") != "+0", 3));
            var diamonds = int.Parse(GameHarness.TextOf("DiamondText").Substring(1));
            // Each box gives 5 to 30 diamonds, so 2 boxes give 10 to 60.
            Assert.InRange(diamonds, 5 * scene.endlessBoxCount, 30 * scene.endlessBoxCount);
            var gold = Player.gold;
            var diamond = Player.diamond;
            Assert.True(Engine.Tap("VideoGetButton"));
            Assert.True(Engine.Tap("GetButton")); // a second claim in the same frame pays nothing
            // Only the video claim pays: three times endlessMoney in gold and three times the box
            // diamonds, e.g. 60 money and 20 diamonds add 180 gold and 60 diamonds, with nothing
            // added for GetButton.
            Assert.Equal(gold + scene.endlessMoney * 3, Player.gold, 3);
            Assert.Equal(diamond + diamonds * 3, Player.diamond);
            // After the claim the game returns to MainScene within 1 s.
            Assert.True(game.RunUntil(() => Engine.ActiveSceneName == "MainScene", 1));
            Clean(game);
        }
    }

    /// <summary>
    /// One wave cleared, no boxes: the plain claim pays the money once.
    /// </summary>
    [Fact]
    public void SettlementWithoutBoxesPaysOnceAtOnce()
    {
        using (var game = new GameHarness())
        {
            var scene = StartEndless(game);
            foreach (var enemy in WaitWave(game, scene)) Kill(scene, enemy);
            // Taken right after the first wave's kills, the same one-wave pay that
            // EndlessWavesFollowOneAnotherAndPayMoney checks.
            var money = EarningsManager.Instance.GetAllEarnings() * 30;
            WaitWave(game, scene);
            Die(game, scene);
            // Giving up skips the revive countdown and opens the settlement at once.
            game.Tap("GiveUpButton");
            var dialog = GameHarness.Find<EndlesFailController>();
            // With no boxes to open, the plain claim button is usable straight away.
            Assert.True(dialog.GetButton.isActiveAndEnabled);
            Assert.Equal(1, Player.waveHightCount);
            var gold = Player.gold;
            var diamond = Player.diamond;
            game.Tap("GetButton");
            // The gold rises by exactly the run's money, with no multiplier and no diamonds.
            Assert.Equal(gold + money, Player.gold, 3);
            Assert.Equal(money, scene.endlessMoney, 3);
            Assert.Equal(diamond, Player.diamond);
            Assert.True(game.RunUntil(() => Engine.ActiveSceneName == "MainScene", 1));
            Clean(game);
        }
    }
}
