/*
 * Exercises the shop and daily features from the home screen, then through each dialog's own
 * buttons, checking player currencies, gun slots, tips and logged ad and SDK lines. Row<T> picks
 * list rows by type in the order they were created, so its indices follow the order in which each
 * dialog builds its list. Tap finds a button by name, and Press hits one specific Button when
 * several rows share a name. Some tests write server.json into the harness's SaveFolder before
 * Home() so the SDK layer starts with that data. FillBoard fills every open slot to test the
 * full-board refusals.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Shop and daily jobs, from the home screen's buttons and then the dialogs' own.</summary>
public class ShopDailyTests
{
    private static PlayerInfoManager Player => PlayerInfoManager.Instance;
    private static string Tip => GameHarness.TextOf("TipTips");

    /// <summary>The n-th live T, oldest first: the n-th row of a list.</summary>
    private static T Row<T>(int n) where T : Component =>
        Engine.Objects.Select(o => o.GetComponentStrict(typeof(T))).OfType<T>().ElementAt(n);

    /// <summary>
    /// Counts slots whose gun has exactly this level; boxes and empty slots never match a positive
    /// level.
    /// </summary>
    private static int Guns(int level) => Player.gunDataList.Count(g => g.level == level);

    private static void FillBoard(MainSceneController home)
    {
        // CreatNewItem returns true while it placed a gun, so the empty loop stops when no open
        // slot is left.
        while (home.CreatNewItem(1)) { }
    }

    [Fact]
    public void ShopBuysGunsForGoldAndForDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // With gunLevel 8 the rows used here are open for buying, including the diamond row at
            // index 4.
            Player.gunLevel = 8;
            game.Tap("ShopButton");
            var gold = Player.gold;
            var bought = Player.goldBuyCount[0];
            var row = Row<ShopItemController>(0);
            var price = row.Price;
            game.Press(row.BuyButton);
            Assert.Equal(gold - price, Player.gold, 3);
            // Row 0 sells level-1 guns, so the starting gun plus the bought one makes two.
            Assert.Equal(2, Guns(1));
            Assert.Equal(bought + 1, Player.goldBuyCount[0]);
            Assert.Equal("购买成功", Tip);

            // Row 4 is priced in diamonds, sells level-5 guns, and counts its sales in
            // diamondBuyCount[4].
            row = Row<ShopItemController>(4);
            Assert.Equal(PriceType.diamond, row.Type);
            var diamonds = Player.diamond;
            bought = Player.diamondBuyCount[4];
            // The diamond price is compared as a whole number against the integer diamond total.
            var cost = (int)row.Price;
            game.Press(row.BuyButton);
            Assert.Equal(diamonds - cost, Player.diamond);
            Assert.Equal(1, Guns(5));
            Assert.Equal(bought + 1, Player.diamondBuyCount[4]);
            Assert.Equal((diamonds - cost).ToString(), GameHarness.TextOf("DiamondText"));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void ShopRefusesShortMoneyFullBoardAndLockedRows()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            Player.gunLevel = 8;
            // With gift times left, a short-diamond press opens the lucky gift (see the lucky gift
            // test); setting them to 0 makes the press show the plain tip instead.
            Player.eLuckyGiftTimes = 0;
            game.Tap("ShopButton");
            Player.gold = 50;
            game.Press(Row<ShopItemController>(0).BuyButton);
            Assert.Equal("现金不足！", Tip);
            Player.diamond = 5;
            game.Press(Row<ShopItemController>(4).BuyButton);
            Assert.Equal("E币不足！", Tip);
            // Row 6 is still locked at this gunLevel, so its press shows the unlock condition, and
            // no gun was added by any of the three presses.
            game.Press(Row<ShopItemController>(6).BuyButton);
            Assert.Equal("通过合成9级的枪解锁金币购买！", Tip);
            Assert.Equal(1, Player.gunDataList.Count(g => g.level > 0));

            Player.gold = 1000;
            // With the board full, a row that can be afforded is still refused, and the 1000 gold
            // stay.
            FillBoard(home);
            game.Press(Row<ShopItemController>(0).BuyButton);
            Assert.Equal("请预留空位！", Tip);
            Assert.Equal(1000, Player.gold);

            // the free gun checks the board before the ad
            EarningsManager.Instance.canFreeGet = true;
            // The shop is closed and reopened so its rows are built again with canFreeGet set.
            game.Tap("CloseButton");
            game.Run(0.5f);
            game.Tap("ShopButton");
            game.Press(Row<ShopItemController>(2).FreeGetButton);
            Assert.Equal("空位已满，请先合成或回收枪械", Tip);
            // The full-board check runs before the ad, so no free-gun ad is logged and the flag
            // stays set for later.
            Assert.DoesNotContain(game.Log, l => l.Contains("'gun_free'"));
            Assert.True(EarningsManager.Instance.canFreeGet);
        }
    }

    [Fact]
    public void FreeGunByAdOnceTheEarningsClockAllowsIt()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            Player.gunLevel = 8;
            EarningsManager.Instance.canFreeGet = true; // what the earnings thread sets every free_times seconds
            RedPointManager.Instance.shopRedPoint = true;
            game.Tap("ShopButton");
            // Row 2's free button plays the free-gun ad and gives a level-3 gun, then clears the
            // flag and the shop red point; the shop closes within 0.5 s.
            game.Press(Row<ShopItemController>(2).FreeGetButton);
            Assert.Contains("Ad: rewarded video 'gun_free' watched", game.Log);
            Assert.Equal(1, Guns(3));
            Assert.False(EarningsManager.Instance.canFreeGet);
            Assert.False(home.ShopRedPoint.activeSelf);
            Assert.Equal("成功领取", Tip);
            game.Run(0.5f);
            Assert.Null(GameHarness.Find<ShopController>());
        }
    }

    [Fact]
    public void AirDropCrateGivesItsItemsAfterTheAdThenOneByOne()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.AddExperience(1017); // player level 9: all twelve slots open
            // what the earnings thread does every airbox_time seconds
            AirDropManager.Instance.GetAirDropBox();
            // DistributedEvent follows GetAirDropBox so that listeners such as the airdrop button
            // hear the new crate.
            AirDropManager.Instance.DistributedEvent();
            // The crate's item list is copied before opening, since opening works through the
            // manager's state.
            var items = AirDropManager.Instance.itemList.ToList();
            var props = Player.propCountList.ToList();
            game.Tap("AirDropButton");
            game.Tap("GetButton");
            Assert.Contains("Ad: rewarded video 'airbox' watched", game.Log);
            // Opening gives one item at once and queues the rest, so gunCount is one less than the
            // item count.
            Assert.Equal(items.Count - 1, AirDropManager.Instance.gunCount);
            Assert.Equal("空投箱开启成功", Tip);

            // Each queued item opens after AutoOpenAirDropBox seconds, so the run covers the whole
            // list with a one-second margin.
            game.Run(GameConst.Instance.AutoOpenAirDropBox * items.Count + 1);
            Assert.Equal(0, AirDropManager.Instance.gunCount);
            // Items of type 2 are guns added to the board; items of type 1 are props whose ItemID
            // indexes propCountList.
            Assert.Equal(1 + items.Count(i => i.ItemType == 2), Player.gunDataList.Count(g => g.level > 0));
            for (var id = 0; id < props.Count; id++)
                Assert.Equal(props[id] + items.Where(i => i.ItemType == 1 && i.ItemID == id).Sum(i => (int)i.Count), Player.propCountList[id]);
            Assert.False(GameHarness.Find<Button>("AirDropButton").gameObject.activeSelf);
            Assert.Empty(Engine.Errors);

            // in the prefab the button is the controller's own object: hidden, it still hears the next airdrop
            var drop = GameHarness.Find<AirDropController>();
            // Assigning the controller's own Button reproduces the prefab layout, so CloseAirDrop
            // hides the controller's object and the next event has to show it again.
            drop.AirDropButton = drop.GetComponent<Button>();
            drop.CloseAirDrop();
            AirDropManager.Instance.GetAirDropBox();
            AirDropManager.Instance.DistributedEvent();
            Assert.True(drop.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AirDropWaitsWhileTheBoardIsFull()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            AirDropManager.Instance.GetAirDropBox();
            AirDropManager.Instance.DistributedEvent();
            game.Tap("AirDropButton");
            game.Tap("GetButton");
            game.Run(0.5f);
            // After the first item has opened, filling the board makes the next tap refuse with a
            // tip, and one auto-open period passes without taking from the queue.
            FillBoard(home);
            var left = AirDropManager.Instance.gunCount;
            game.Tap("AirDropButton");
            Assert.Equal("位置已满，合成或拖拽拆解回收", Tip);
            game.Run(GameConst.Instance.AutoOpenAirDropBox + 1);
            Assert.Equal(left, AirDropManager.Instance.gunCount);
        }
    }

    [Fact]
    public void PropsBoughtWithDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // Two gate levels unlock prop 0; a new save holds 2 of it, so one purchase makes 3.
            Player.AddGateLevel();
            Player.AddGateLevel();
            game.Tap("PropShopButton");
            Assert.True(GameHarness.Find<ShopController>().PropList.activeSelf);
            var row = Row<PropItemController>(0);
            game.Press(row.BuyButton);
            Assert.Equal(50 - ConfigManager.Instance.GetPropInfomationConfig(0).Price, Player.diamond);
            Assert.Equal(3, Player.propCountList[0]);
            Assert.Equal("已拥有:<color=#FF7A07>3</color>", row.OwnText.text);
            Assert.Equal("购买成功", Tip);

            Player.AddGateLevel();
            // The second press expects 30 diamonds before paying, which holds when prop 0 cost 20
            // of the starting 50.
            Player.AddGateLevel(); // the medkit unlocks while its row, set up locked, is open
            game.Press(Row<PropItemController>(1).BuyButton);
            Assert.Equal(30 - ConfigManager.Instance.GetPropInfomationConfig(1).Price, Player.diamond);
        }
    }

    [Fact]
    public void PropsRefuseLockedGateAndShortDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("PropShopButton");
            // In a new save prop 0 is still locked, so the press only shows a tip.
            game.Press(Row<PropItemController>(0).BuyButton);
            Assert.Equal("未解锁", Tip);
            game.Tap("CloseButton");
            game.Run(0.5f);
            Player.AddGateLevel();
            Player.AddGateLevel();
            Player.diamond = 5;
            Player.eLuckyGiftTimes = 0;
            game.Tap("PropShopButton");
            // Once unlocked, 5 diamonds are too few, so the count stays at 2 and the diamonds at
            // 5.
            game.Press(Row<PropItemController>(0).BuyButton);
            Assert.Equal("E币不足！", Tip);
            Assert.Equal(2, Player.propCountList[0]);
            Assert.Equal(5, Player.diamond);
        }
    }

    /// <summary>
    /// Single throws unless exactly one privilege row carries that name.
    /// </summary>
    private static PrivilegeItemController Privilege(string name) =>
        Engine.Objects.Select(o => o.GetComponentStrict(typeof(PrivilegeItemController))).OfType<PrivilegeItemController>()
            .Single(r => r.NameText.text == name);

    [Fact]
    public void PrivilegesRaiseIncomeAndCutPrices()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.gold = 2000000;
            game.Tap("ShopButton");
            var earnings = EarningsManager.Instance.GetAllEarnings();
            // The first gain tier costs 1,000,000, half of the 2,000,000 set above, and raises the
            // income.
            game.Press(Privilege("增益特权--等级1").BuyButton);
            Assert.Equal(1000000, Player.gold, 3);
            Assert.Equal(1, PrivilegeManager.Instance.GainLevel);
            Assert.True(EarningsManager.Instance.GetAllEarnings() > earnings);
            // The bought tier switches to its done button, and the next tier becomes buyable.
            Assert.True(Privilege("增益特权--等级1").OverGetButton.gameObject.activeSelf);
            Assert.True(Privilege("增益特权--等级2").BuyButton.gameObject.activeSelf);

            // The price is read before the discount tier, so the cut can be checked as 0.95 times
            // it, a 5% reduction.
            var price = Row<ShopItemController>(0).Price;
            game.Press(Privilege("打折特权--等级1").BuyButton);
            // Gold falls to 0, so the discount tier also cost 1,000,000.
            Assert.Equal(0, Player.gold, 3);
            Assert.Equal(1, PrivilegeManager.Instance.DepreciateLevel);
            Assert.Equal(price * 0.95, Row<ShopItemController>(0).Price, 3);
            Assert.Equal("降价5%", Row<ShopItemController>(0).DepreciateText.text);
            Assert.Contains("SDK: report guide 3006", game.Log);
        }
    }

    [Fact]
    public void PrivilegesRefuseShortGoldLaterAndBoughtTiers()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.gold = 1000000;
            game.Tap("ShopButton");
            // The million buys exactly tier 1; the second press on that tier, tier 2 without gold
            // and locked tier 3 each only give a tip, so the level stays 1 and gold stays 0.
            game.Press(Privilege("增益特权--等级1").BuyButton);
            game.Press(Privilege("增益特权--等级1").OverGetButton);
            Assert.Equal("已购买该特权", Tip);
            game.Press(Privilege("增益特权--等级2").BuyButton);
            Assert.Equal("现金不足", Tip);
            game.Press(Privilege("增益特权--等级3").CantGetButton);
            Assert.Equal("未解锁该等级特权", Tip);
            Assert.Equal(1, PrivilegeManager.Instance.GainLevel);
            Assert.Equal(0, Player.gold, 3);
        }
    }

    [Fact]
    public void LuckyGiftFillsByTapsThenPaysAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.gunLevel = 8;
            // With no diamonds the row 4 press can't pay, and with gift times left it opens the
            // lucky gift and uses one of them.
            Player.diamond = 0;
            var times = Player.eLuckyGiftTimes;
            game.Tap("ShopButton");
            game.Press(Row<ShopItemController>(4).BuyButton);
            var gift = GameHarness.Find<LuckyGiftDialogController>();
            Assert.NotNull(gift);
            Assert.Equal(times - 1, Player.eLuckyGiftTimes);
            game.Run(0.1f);
            // Each tap fills the gift's bar; at most 12 taps are made, stopping as soon as the
            // reward dialog appears.
            for (var i = 0; i < 12 && GameHarness.Find<CommonRewardDialogController>() == null; i++) game.Tap("GetButton");
            var reward = GameHarness.Find<CommonRewardDialogController>();
            Assert.NotNull(reward);
            // Pressing the gift's own button on a full bar leaves the same reward dialog in place
            // and creates no second one.
            game.Press(gift.GetButton); // the bar is full: no second reward
            Assert.Same(reward, GameHarness.Find<CommonRewardDialogController>());

            // The reward dialog's GetButton plays the ad; starting from 0, the diamond total must
            // equal one entry of DiamondList.
            game.Tap("GetButton");
            Assert.Contains("Ad: rewarded video 'luxury_gift' watched", game.Log);
            Assert.Contains(Player.diamond, ConfigManager.Instance.luckyGiftInfomation.DiamondList);
            Assert.Equal("X" + Player.diamond, GameHarness.TextOf("CountText"));
        }
    }

    [Fact]
    public void GoldExchangeTradesDiamondsForHoursOfIncome()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("GoldPropsButton");
            var offer = GoldPropsManager.Instance.goldPropsList[0];
            var gold = Player.gold;
            game.Press(Row<GoldPropsItemController>(0).BuyButton);
            Assert.Equal(50 - offer.cost, Player.diamond);
            Assert.Equal(gold + offer.award, Player.gold, 3);
            // The first offer's award is one hour of income: 3600 s times the per-second earnings,
            // paid for with its diamond cost out of the starting 50.
            Assert.Equal(3600 * EarningsManager.Instance.GetAllEarnings(), offer.award, 3);
            Assert.Equal("兑换成功，获得+" + EarningsManager.Instance.NumberFormat(offer.award), Tip);
            Assert.Contains("SDK: report guide 3009", game.Log);
        }
    }

    [Fact]
    public void InvestmentPaysDoubleDiamondsAfterItsTimer()
    {
        using (var game = new GameHarness())
        {
            // Home runs with the earnings flag on, which the investment countdown below relies on.
            game.Home(earnings: true);
            game.Tap("GoldPropsButton");
            game.Tap("InvestmentButton");
            var row = Row<InvestemtItemController>(0);
            // Investing costs 20 of the 50 diamonds, leaving 30, and puts the row into WaitGet
            // with count 2.
            game.Press(row.BuyButton);
            var data = GoldPropsManager.Instance.investmentData["invest_1"];
            Assert.Equal(30, Player.diamond);
            Assert.Equal(InvestmentState.WaitGet, data.state);
            Assert.Equal(2, data.count);

            // Setting the remaining time to 1 lets the running clock reach CanGet soon; the row's
            // get button is polled in real time for up to 15.
            data.time = 1; // the hour has run
            Assert.True(game.WaitReal(() => row.GetButton.gameObject.activeSelf, 15));
            Assert.Equal(InvestmentState.CanGet, data.state);
            game.Press(row.GetButton);
            Assert.Contains("Ad: rewarded video 'investment_double' watched", game.Log);
            // The doubled payout is 60, taking 30 to 90, and the row returns to CanInvestment.
            Assert.Equal(90, Player.diamond);
            Assert.Equal(InvestmentState.CanInvestment, data.state);
            Assert.Equal("上限:2次", row.CountText.text);
        }
    }

    [Fact]
    public void GoldExchangeAndInvestmentRefuseShortDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("GoldPropsButton");
            var dialog = GameHarness.Find<GoldPropsDialogController>();
            Player.diamond = 10;
            // Ten diamonds don't cover the first offer; the refusal also switches the dialog from
            // the exchange list to the investment list, where the invest press is refused as well.
            game.Press(Row<GoldPropsItemController>(0).BuyButton);
            Assert.Equal("兑换失败，E币不足", Tip);
            Assert.True(dialog.InvestmentList.activeSelf);
            Assert.False(dialog.ChangeList.activeSelf);
            game.Press(Row<InvestemtItemController>(0).BuyButton);
            Assert.Equal("E币不足！", Tip);
            Assert.Equal(10, Player.diamond);
            Assert.Equal(InvestmentState.CanInvestment, GoldPropsManager.Instance.investmentData["invest_1"].state);
        }
    }

    [Fact]
    public void SignInTriplesTheDaysDiamondsAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            game.Tap("SignInButton");
            // The double button plays the sign-in ad and pays three times day one's award,
            // awardArray[0], then marks the day as claimed.
            game.Tap("DoubleGetButton");
            Assert.Contains("Ad: rewarded video 'sign' watched", game.Log);
            Assert.Equal(50 + 3 * SignInManager.Instance.awardArray[0], Player.diamond);
            Assert.True(SignInManager.Instance.cantSignIn);
            Assert.False(home.SignRedPoint.activeSelf);
            Assert.True(GameHarness.Find<SignInController>().TipsText.activeSelf);
        }
    }

    [Fact]
    public void SignInGivesOneClaimADay()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("SignInButton");
            // The plain GetButton appears only after NormalGetButtonDelay, hence the wait before
            // tapping it.
            game.Run(GameConst.Instance.NormalGetButtonDelay + 0.1f);
            game.Tap("GetButton");
            Assert.Equal(50 + SignInManager.Instance.awardArray[0], Player.diamond);
            game.Tap("CloseButton");
            game.Run(0.5f);

            // Reopening the same day hides both claim buttons, shows the tips text, and leaves the
            // diamonds as they were.
            game.Tap("SignInButton");
            game.Run(GameConst.Instance.NormalGetButtonDelay + 0.1f);
            var dialog = GameHarness.Find<SignInController>();
            Assert.False(dialog.GetButton.gameObject.activeSelf);
            Assert.False(dialog.DoubleGetButton.gameObject.activeSelf);
            Assert.True(dialog.TipsText.activeSelf);
            Assert.Equal(50 + SignInManager.Instance.awardArray[0], Player.diamond);
        }
    }

    [Fact]
    public void VideoTaskCountsWatchedVideosAndPaysItsDiamonds()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            for (var i = 0; i < 3; i++)
            {
                // Each dial spin plays an ad; 6.5 s lets the spin finish, so three spins complete
                // the video task.
                game.Tap("DialButton");
                game.Tap("GetButton");
                game.Run(6.5f);
            }
            var task = TaskManager.Instance.TaskData["daily_video"];
            Assert.True(task.canReceivePrize);
            Assert.True(home.TaskRedPoint.activeSelf);

            game.Tap("TaskButton");
            game.Run(0.1f);
            // Row 2 is the video task, so its progress shows 3/3 and the free claim pays prizeNum
            // diamonds.
            var row = Row<TaskItemController>(2);
            Assert.Equal("3/3", row.ProgressTex.text);
            var diamonds = Player.diamond;
            game.Press(row.CanFreeGetButton);
            Assert.Equal(diamonds + task.prizeNum, Player.diamond);
            // A times value of -1 marks the task as claimed, which shows the done button and
            // clears the red point.
            Assert.Equal(-1, task.times);
            Assert.True(row.OverGetButton.gameObject.activeSelf);
            Assert.False(home.TaskRedPoint.activeSelf);
        }
    }

    [Fact]
    public void TasksRefuseUnfinishedAndClaimedRows()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            TaskManager.Instance.TaskData["daily_pass"].times = -1; // claimed earlier today
            game.Tap("TaskButton");
            game.Run(0.1f);
            // Row 0 is unfinished and row 1 is the task marked claimed above, so both presses only
            // give tips and no diamonds are paid.
            game.Press(Row<TaskItemController>(0).GetButton);
            Assert.Equal("任务尚未完成", Tip);
            game.Press(Row<TaskItemController>(1).OverGetButton);
            Assert.Equal("任务奖励已领取，明天再来", Tip);
            Assert.Equal(50, Player.diamond);
        }
    }

    [Fact]
    public void DialSpinsToAWeightedPrize()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            var gold = Player.gold;
            var guns = Player.gunDataList.Count(g => g.level > 0);
            game.Tap("DialButton");
            // A new save has three spins; the spin plays the turntable ad and leaves two.
            Assert.Equal("免费次数:<color=#14C900>(3/3)</color>", GameHarness.TextOf("CountText"));
            game.Tap("GetButton");
            Assert.Contains("Ad: rewarded video 'turntable' watched", game.Log);
            Assert.Equal(2, DialManager.Instance.dialCount);
            var wheel = GameHarness.Find<DialDialogController>("DialDialog(Clone)").Context.transform;
            float turned = 0, angle = wheel.eulerAngles.z;
            for (var i = 0; i < 130; i++)
            {
                game.Run(0.05f);
                // LerpAngle with t = 1 returns the end angle moved next to the start angle, so
                // each step adds its shortest turn, for example 20 degrees from 350 to 10 rather
                // than 340.
                turned += System.Math.Abs(Mathf.LerpAngle(angle, wheel.eulerAngles.z, 1) - angle);
                angle = wheel.eulerAngles.z;
            }
            Assert.True(turned > 3000, "the wheel turned " + turned); // ten turns back, less at most five slots
            Assert.Null(GameHarness.Find<DialDialogController>("DialDialog(Clone)"));
            var tip = Tip;
            // The prize is told apart by the tip: a gold tip needs more gold, and a diamond tip
            // carries its amount after a five-character prefix.
            if (tip.StartsWith("获得金币")) Assert.True(Player.gold > gold);
            else if (tip.StartsWith("获得E币")) Assert.Equal(50 + int.Parse(tip.Substring(5)), Player.diamond);
            else if (tip == "获得四把枪") // guns beyond the open slots wait for room
                Assert.Equal(guns + 4, Player.gunDataList.Count(g => g.level > 0) + DialManager.Instance.dialGunList.Count);
            else Assert.True(EarningsManager.Instance.IsSpeedUp, tip);
        }
    }

    [Fact]
    public void DialRefusesWithNoSpinsLeft()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // With no spins left the spin button is hidden, and its done button only shows a tip,
            // without playing the ad.
            DialManager.Instance.dialCount = 0;
            game.Tap("DialButton");
            var dial = GameHarness.Find<DialDialogController>();
            Assert.False(dial.GetButton.gameObject.activeSelf);
            game.Tap("OverGetButton");
            Assert.Equal("免费次数已用完，请稍后再试", Tip);
            Assert.DoesNotContain(game.Log, l => l.Contains("'turntable'"));
        }
    }

    [Fact]
    public void PhaseGiftPaysItsItemsAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            Player.gunLevel = 5; // reached by merging
            // After gunLevel reaches 5, UpdatePhaseGiftButtonShow makes the gift button visible
            // for that level.
            home.UpdatePhaseGiftButtonShow();
            var gold = Player.gold;
            game.Tap("PhaseGiftButton");
            Assert.Equal("5级阶段礼包", GameHarness.TextOf("titleText"));
            game.Tap("GetButton");
            Assert.Contains("Ad: rewarded video 'gift' watched", game.Log);
            // The level-5 gift pays 58300 gold, 20 diamonds (50 to 70) and 2 of prop 0 (2 to 4),
            // and the button hides once phaseGiftLevel is 5.
            Assert.Equal(gold + 58300, Player.gold, 3);
            Assert.Equal(70, Player.diamond);
            Assert.Equal(4, Player.propCountList[0]);
            Assert.Equal(5, Player.phaseGiftLevel);
            Assert.False(home.PhaseGiftButton.gameObject.activeSelf);
            // Tapping again while the paid dialog closes pays nothing more, and the dialog is gone
            // after 0.5 s.
            game.Tap("GetButton"); // again, while the paid dialog closes
            game.Run(0.5f);
            Assert.Equal(gold + 58300, Player.gold, 3);
            Assert.Null(GameHarness.Find<CommonRewardDialogController>());

            // the gift's gold and diamonds fly at once: the second flight replaces the first
            var landed = 0;
            home.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Gold, 1, () => landed++);
            home.currencyFlyEffect.StartFly(CurrencyFlyEffect.FlyType.Diamond, 1, () => landed++);
            game.Run(2f);
            // Only one of the two callbacks runs, so a second StartFly on the same effect drops
            // the first flight's callback.
            Assert.Equal(1, landed);
        }
    }

    [Fact]
    public void RankListsRivalsAndRenamesForTenDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("RankButton");
            // The rank dialog builds 100 rival rows, and a player with no challenges shows a
            // placeholder rank text.
            Assert.Equal(100, Engine.Objects.Count(o => o.GetComponentStrict(typeof(RankItemController)) != null));
            Assert.Equal("未挑战", GameHarness.TextOf("PlayerRankText"));
            var finger = GameHarness.Find<RankDialogController>().effect;
            // After ResetScale and a scale of one, 0.2 s must grow the finger slightly, so the
            // pulse has started again.
            finger.ResetScale();
            finger.transform.localScale = Vector3.one;
            game.Run(0.2f);
            Assert.InRange(finger.transform.localScale.x, 1.01f, 1.1f); // the pulse plays again
            game.Tap("EditorButton");
            Engine.Type("InputFieldComponent", "Wanderer");
            game.Tap("ChallengeButton");
            // Renaming costs 10 diamonds, taking 50 to 40, and the new name shows in the data and
            // on the label.
            Assert.Equal(40, Player.diamond);
            Assert.Equal("Wanderer", RankManager.Instance.myData.Name);
            Assert.Equal("Wanderer", GameHarness.TextOf("PlayerNameText"));
            Assert.Equal("改名成功", Tip);
        }
    }

    [Fact]
    public void RenameRefusesShortDiamonds()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            var name = RankManager.Instance.myData.Name;
            // Nine diamonds are one short of the rename price, so the name and diamonds stay
            // unchanged.
            Player.diamond = 9;
            game.Tap("RankButton");
            game.Tap("EditorButton");
            Engine.Type("InputText", "Wanderer");
            game.Tap("ChallengeButton");
            Assert.Equal("E币不足！", Tip);
            Assert.Equal(9, Player.diamond);
            Assert.Equal(name, RankManager.Instance.myData.Name);
        }
    }

    [Fact]
    public void SettingsSaveTogglesCopyCodesAndAnswerTheUpdateCheck()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            game.Tap("SettingButton");
            Assert.Equal(ConfigManager.Instance.Uid, GameHarness.TextOf("UIDText"));
            // Turning music off saves 0 under musicStatus, and the vibrate toggle saves 1; -1 is
            // the default that would reveal a missing save.
            game.Tap("MusicBtn");
            game.Tap("VibrateBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("musicStatus", -1));
            Assert.Equal(1, PlayerPrefs.GetInt("vibrateStatus", -1));
            Assert.False(AudioManager.Instance.MusicStatus);
            // Copying puts GameConst's code on the clipboard, as the log line shows.
            game.Tap("QQBtn");
            Assert.Contains("Clipboard: " + GameConst.Instance.qq_code, game.Log);
            Assert.Equal("复制成功", Tip);
            // Without update data from the server, the check only shows a tip and opens no notice.
            game.Tap("UpdateBtn");
            Assert.Equal("无需更新", Tip);
            Assert.Null(GameHarness.Find<NoticeViewController>("NoticeDialog(Clone)"));
            // Refreshing the banner closes the banner already shown before showing the new one.
            GameConst.Instance.sdkManager.refleshBannerOnTime(); // what the banner's InvokeRepeating calls
            Assert.Contains("Ad: banner 'banner_game' closed", game.Log); // the refreshed banner replaces the shown one
        }
    }

    [Fact]
    public void UpdateNoticeOpensWhenTheSdkReportsAnUpdate()
    {
        using (var game = new GameHarness())
        {
            // server.json is written before Home() so the SDK layer starts with an update entry.
            File.WriteAllText(Path.Combine(game.SaveFolder, "server.json"),
                "{\"update\":{\"force_update\":0,\"download_url\":\"https://game.example/2.apk\",\"description\":[{\"title\":\"2.0\",\"desc\":[\"新地图\"]}]}}");
            game.Home();
            game.Tap("SettingButton");
            game.Tap("UpdateBtn");
            Assert.NotNull(GameHarness.Find<NoticeViewController>("NoticeDialog(Clone)"));
            // The notice takes its title and text from the entry's first description.
            Assert.Equal("2.0", GameHarness.TextOf("TitleText"));
            Assert.Equal("新地图", GameHarness.TextOf("ContentText"));
            // The notice's own update button starts the download from download_url.
            game.Tap("UpdateBtn");
            Assert.Contains("Download APK: https://game.example/2.apk", game.Log);
        }
    }

    [Fact]
    public void PropUnlockNoticeOnComingHomePastItsGate()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // preLevel marks the gate level the level started at, so the two gates passed since
            // are compared with it on return.
            Player.preLevel = Player.gateLevel; // set when the level starts
            Player.AddGateLevel();
            Player.AddGateLevel();
            GloablCanvasManager.Instance.LoadScene("MainScene"); // as a won level returns
            // The reloaded home scene opens the unlock notice for prop 3 and records 3 as
            // propUnlockLevel.
            Assert.True(game.RunUntil(() => GameHarness.Find<PropUnlockDialogController>() != null, 5));
            Assert.Equal(ConfigManager.Instance.GetPropInfomationConfig(3).Desc, GameHarness.TextOf("DescText"));
            Assert.Equal(3, Player.propUnlockLevel);
            game.Run(0.1f);
            game.Tap("Button");
            game.Run(0.5f);
            Assert.Null(GameHarness.Find<PropUnlockDialogController>());
        }
    }

    [Fact]
    public void FeedbackMoreGamesSidebarAndAboutPage()
    {
        using (var game = new GameHarness())
        {
            // audit_status 1 in server.json makes the home screen load the web view page within
            // half a second.
            File.WriteAllText(Path.Combine(game.SaveFolder, "server.json"), "{\"audit_status\":1}");
            game.Home();
            game.Run(0.5f);
            Assert.Contains("WebView: LoadURL https://static.example/game-static/g23/web/index.html", game.Log);
            Assert.Contains("WebView: SetMargins -50 1870 1030 -50", game.Log); // the 100x100 page centred on screen point (0, 0)
            game.Tap("OpinionButton");
            Assert.Equal(GameConst.Instance.qq_code, GameHarness.TextOf("qqText"));
            game.Tap("privacyButton");
            Assert.Contains("Dialog: privacy policy", game.Log);
            game.Tap("MoreButton");
            Assert.Contains("Dialog: more games", game.Log);
            var sidebar = GameHarness.Find<SidebarController>();
            // The sidebar slides to TargetPos in 0.6 s and reports guide step 2007; the big button
            // then hides.
            game.Tap("SidebarButton");
            game.Run(0.6f);
            Assert.Equal(sidebar.TargetPos.position, sidebar.transform.position);
            Assert.Contains("SDK: report guide 2007", game.Log);
            game.Tap("BigSidebarButton");
            game.Run(0.6f);
            Assert.False(sidebar.BigSidebarButton.gameObject.activeSelf);

            // The about panel is created straight from Resources; a destroyed Unity object tests
            // false, which the two asserts use around the close press.
            var about = Object.Instantiate(Resources.Load<GameObject>("AboutPanel")).GetComponent<AboutPanelController>();
            game.Run(0.1f);
            Assert.True(about); // shown until its close button
            game.Press(about.CloseBtn);
            Assert.False(about);
        }
    }
}
