/*
 * Checks the game's start path through GameHarness, which gives each test a new save folder and
 * cleared singletons and statics before booting to the home scene. Most tests boot, then check
 * saved storage, UI text, audio, saving, idle earnings, the daily reset or the back key. The
 * config test needs no harness: it calls the private JSON loaders by reflection under a
 * comma-decimal culture. The network test answers Post calls from a local HttpListener. The
 * earnings tests wait in real time because the earnings thread keeps its own clock.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ElreRel;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start's jobs: boot (with its config and server answers), save to the server stand-in, idle earnings, daily reset, back key.</summary>
public class BootTests
{
    [Fact]
    public void BootReachesHomeWithConfigAndNewPlayerStorage()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            Assert.Equal("MainScene", Engine.ActiveSceneName);
            Assert.NotNull(Engine.Find<FreeApp.SentryUnity.SentrySdk>("Main"));
            Assert.Equal(30, ConfigManager.Instance.GetGunInfomationConfig(30).ID);
            Assert.Equal(100, ConfigManager.Instance.cashRewardList[0]);
            var storage = StorageManager.Instance.storage;
            Assert.Equal(50, storage.diamond);
            // Boot leaves the earnings thread running, so gold is checked within a range rather
            // than as an exact number.
            Assert.InRange(storage.gold, 20000, 20100);
            Assert.Equal(1, storage.gunDataList[0].level);
            Assert.Equal(12, storage.gunDataList.Count);
            Assert.Equal(GameType.TutorialStep.fistGame, storage.tutorialStep);
            Assert.Equal("50", GameHarness.TextOf("DiamondText"));
            Assert.Equal("第 1 关", GameHarness.TextOf("RecruitButtonText"));
            // The progress text is polled for up to 10 seconds of stepped frames, since it can
            // still change after the home screen has started.
            Assert.True(game.RunUntil(() => GameHarness.TextOf("ProgressText") == "正在检测网络状态..（100%）", 10));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ConfigNumbersWrittenAsTextReadAlikeUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // In de-DE the decimal separator is a comma, so "2.5" parsed with the current culture
        // would not give 2.5; the finally block restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var config = new ConfigManager();
            // The numbers come as JSON strings ("30", "2.5"), and gold_cost mixes a string with a
            // number; both must read as 2.5 and {1.5, 2.5}.
            Load(config, "_gunInfomationLoadComplete", "{\"1\":{\"ID\":1,\"Name\":\"G\",\"GunDescribe\":\"\",\"Capacity\":\"30\",\"SingleRayDamage\":\"2.5\",\"Type\":1,\"LevelDamage\":[1.5]}}");
            Load(config, "_shopInfoLoadComplete", "{\"gold_cost\":[\"1.5\",2.5]}");
            Assert.Equal(2.5f, config.GetGunInfomationConfig(1).SingleRayDamage);
            Assert.Equal(new[] { 1.5, 2.5 }, config.shopInfo.goldCost);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    /// <summary>
    /// Looks up a private instance loader by name and calls it with the JSON text as its only
    /// argument; a wrong name makes GetMethod return null, so Invoke throws.
    /// </summary>
    private static void Load(ConfigManager config, string loader, string json) =>
        typeof(ConfigManager).GetMethod(loader, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(config, new object[] { json });

    [Fact]
    public void ServerPlainTextAnswerComesBackAsDataWithOrWithoutCrypto()
    {
        using (var game = new GameHarness())
        {
            // Binding to port 0 lets the OS choose a free port, which is read back and released so
            // HttpListener can take it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            Task.Run(() =>
            {
                // Serves exactly two requests, one for each Post below; the reply is plain text
                // with quotes and a backslash, not JSON.
                for (var i = 0; i < 2; i++)
                {
                    var answer = server.GetContext().Response;
                    answer.OutputStream.Write(Encoding.UTF8.GetBytes("file \"a\\b\" saved"));
                    answer.Close();
                }
            });
            Assert.Equal("file \"a\\b\" saved", (string)NetworkManager.Instance.Post(url, "{}").Data["data"]);
            // Both private fields are given an 8-character value so the second Post, with its
            // third argument true, runs with them set; the plain-text reply must still come back
            // unchanged.
            foreach (var field in new[] { "_desrgbKey", "_desrgbIV" })
                typeof(GameConfig).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameConfig.Instance, "12345678");
            Assert.Equal("file \"a\\b\" saved", (string)NetworkManager.Instance.Post(url, "{}", true).Data["data"]);
            server.Stop();
        }
    }

    [Fact]
    public void MusicTurnedOffStaysMutedWhenTheHomeTrackStarts()
    {
        using (var game = new GameHarness())
        {
            // Written before Boot so start-up reads the muted setting, and the home track must
            // then play at volume 0.
            PlayerPrefs.SetInt("musicStatus", 0); // set off in the settings on an earlier run
            game.Boot();
            Assert.Equal(0, AudioManager.Instance.BgVolume);
        }
    }

    [Fact]
    public void SavedArchiveComesBackOnNextLogin()
    {
        string folder;
        using (var game = new GameHarness())
        {
            // The folder is kept so the second harness reuses the same save, while its reset of
            // statics leaves the file as the only carrier of state.
            folder = game.SaveFolder;
            game.Boot();
            PlayerInfoManager.Instance.diamond = 77;
            PlayerInfoManager.Instance.gunDataList[1].level = 3;
            // The test relies on this focus-loss message to write the save before the harness is
            // disposed.
            Engine.SendApplicationMessage("OnApplicationFocus", false);
        }
        using (var game = new GameHarness(folder))
        {
            game.Boot();
            Assert.Equal(77, StorageManager.Instance.storage.diamond);
            Assert.Equal(3, PlayerInfoManager.Instance.gunDataList[1].level);
            Assert.Equal("77", GameHarness.TextOf("DiamondText"));
        }
    }

    [Fact]
    public void EarningsRaiseGoldOnTheHomeScreen()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            var gold = PlayerInfoManager.Instance.gold;
            var text = GameHarness.TextOf("GoldText");
            Assert.True(game.WaitReal(() => PlayerInfoManager.Instance.gold > gold && GameHarness.TextOf("GoldText") != text, 20));
            // Precision 0 compares whole numbers: the first visible change must be a gain of 25
            // gold.
            Assert.Equal(25, PlayerInfoManager.Instance.gold - gold, 0);
        }
    }

    [Fact]
    public void EarningsLoseNoGoldWhileTheMainThreadSpendsIt()
    {
        using (var game = new GameHarness())
        {
            var home = game.Boot();
            var player = PlayerInfoManager.Instance;
            player.AddExperience(1017); // player level 9: all twelve slots open
            // CreatNewItem is called until it returns false, which fills the open slots.
            while (home.CreatNewItem(30)) { } // level-30 guns earn every 1.3 s
            var paid = 0.0;
            // Each AddGold event adds that gun's payout to paid, which gives the expected total
            // independently of gold.
            EarningsManager.Instance.AddGold += id => paid += player.gunDataList[id].GetEarningGoldCout();
            var gold = player.gold;
            Assert.True(game.WaitReal(() =>
            {
                // Two million take-and-return pairs per poll run on the main thread while the
                // earnings thread adds gold; a lost update between the two would leave gold
                // unequal to gold plus paid.
                for (var i = 0; i < 2000000; i++) { player.gold -= 1; player.gold += 1; } // buys and refunds
                // Waits for payouts worth 33 of gun 1's amount, up to 30 real seconds.
                return paid >= 33 * player.gunDataList[1].GetEarningGoldCout();
            }, 30));
            // Earnings are stopped so paid and gold no longer move when they are compared.
            EarningsManager.Instance.StopEaring();
            game.Run(0.1f);
            Assert.Equal(gold + paid, player.gold);
        }
    }

    [Fact]
    public void DailyResetAdvancesSignInDayAndRefreshesTasks()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            var day = SignInManager.Instance.signInDayCount;
            // Puts the player in yesterday's state: sign-in blocked, a daily task counted, last
            // reset a day ago.
            SignInManager.Instance.cantSignIn = true;
            TaskManager.Instance.SetTaskTimes("daily_merger");
            UpdateAwardManager.Instance.lastUpdateAwardTime = DateTime.Now.AddDays(-1);

            game.Tap("SignInButton");
            Assert.Equal(day + 1, SignInManager.Instance.signInDayCount);
            Assert.False(SignInManager.Instance.cantSignIn);
            Assert.Equal(0, StorageManager.Instance.storage.taskData["daily_merger"].times);

            game.Tap("CloseButton");
            game.Run(0.5f);
            // A second reset check on the same day must not advance the sign-in day again.
            UpdateAwardManager.Instance.UpdateAwardTime();
            Assert.Equal(day + 1, SignInManager.Instance.signInDayCount);
        }
    }

    [Fact]
    public void BackKeyClosesTheTopDialogThenAsksTheSdkToExit()
    {
        using (var game = new GameHarness())
        {
            game.Boot();
            game.Tap("SettingButton");
            var dialog = GameHarness.Find<SettingViewController>();

            Engine.PressKey(KeyCode.Escape);
            game.Run(0.5f);
            // A destroyed Unity object converts to false, so this checks that the first Escape
            // closed and destroyed the dialog.
            Assert.False(dialog);

            Engine.PressKey(KeyCode.Escape);
            game.Run(0.1f);
            // With no dialog open, the second Escape only writes the exit line to the log.
            Assert.Contains(game.Log, line => line == "Dialog: exit");
        }
    }
}
