using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start's jobs: boot, save to the server stand-in, idle earnings, daily reset, back key.</summary>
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
            Assert.InRange(storage.gold, 20000, 20100);
            Assert.Equal(1, storage.gunDataList[0].level);
            Assert.Equal(12, storage.gunDataList.Count);
            Assert.Equal(GameType.TutorialStep.fistGame, storage.tutorialStep);
            Assert.Equal("50", GameHarness.TextOf("DiamondText"));
            Assert.Equal("第 1 关", GameHarness.TextOf("RecruitButtonText"));
            Assert.True(game.RunUntil(() => GameHarness.TextOf("ProgressText") == "正在检测网络状态..（100%）", 10));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void MusicTurnedOffStaysMutedWhenTheHomeTrackStarts()
    {
        using (var game = new GameHarness())
        {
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
            folder = game.SaveFolder;
            game.Boot();
            PlayerInfoManager.Instance.diamond = 77;
            PlayerInfoManager.Instance.gunDataList[1].level = 3;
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
            while (home.CreatNewItem(30)) { } // level-30 guns earn every 1.3 s
            var paid = 0.0;
            EarningsManager.Instance.AddGold += id => paid += player.gunDataList[id].GetEarningGoldCout();
            var gold = player.gold;
            Assert.True(game.WaitReal(() =>
            {
                for (var i = 0; i < 2000000; i++) { player.gold -= 1; player.gold += 1; } // buys and refunds
                return paid >= 33 * player.gunDataList[1].GetEarningGoldCout();
            }, 30));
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
            SignInManager.Instance.cantSignIn = true;
            TaskManager.Instance.SetTaskTimes("daily_merger");
            UpdateAwardManager.Instance.lastUpdateAwardTime = DateTime.Now.AddDays(-1);

            game.Tap("SignInButton");
            Assert.Equal(day + 1, SignInManager.Instance.signInDayCount);
            Assert.False(SignInManager.Instance.cantSignIn);
            Assert.Equal(0, StorageManager.Instance.storage.taskData["daily_merger"].times);

            game.Tap("CloseButton");
            game.Run(0.5f);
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
            Assert.False(dialog);

            Engine.PressKey(KeyCode.Escape);
            game.Run(0.1f);
            Assert.Contains(game.Log, line => line == "Dialog: exit");
        }
    }
}
