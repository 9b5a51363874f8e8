/*
 * Drives the home board through GameHarness. Each test builds a harness in a using block and
 * reaches the board with Home(), then taps buttons by name and advances game time with Run. It
 * then checks the singletons' state (player, storage, earnings, tutorial) and the latest tip text.
 * Drag and Merge replay the event sequence of a drag in code and call the clone's private trigger
 * handler by reflection, because no physics step reports the overlap here. Most tests end by
 * asserting Engine.Errors is empty, so an error logged by any handler fails them. In the level
 * snapshots, -1 is an empty slot and 0 is a slot holding a box.
 */
using System;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The home board's jobs: the home screen's buttons and its dialogs' buttons
/// tapped, and where the engine's drag, 2D triggers or animation events carry a job, the handler
/// the engine would call.
/// </summary>
public class HomeBoardTests
{
    /// <summary>
    /// These expression-bodied properties read the singletons on every access, so each test sees
    /// the instances its own harness set up, never ones cached from an earlier test.
    /// </summary>
    private static PlayerInfoManager Player => PlayerInfoManager.Instance;
    private static Storage Save => StorageManager.Instance.storage;
    /// <summary>
    /// Tests read this right after an action, so it holds the message that action produced.
    /// </summary>
    private static string Tip => GameHarness.TextOf("TipTips");

    /// <summary>
    /// A drag as the EventSystem and the 2D triggers carry it: the drag begins on a slot, its
    /// clone enters the target's collider, the drag ends (CloneGunController.StopMove).
    /// </summary>
    private static void Drag(GameHarness game, ItemController from, Component target)
    {
        // The begin-drag handler gets no pointer data; the clone it creates is then found by type.
        from.OnBeginDrag(null);
        var clone = GameHarness.Find<CloneGunController>();
        // OnTriggerEnter2D is private, so it is invoked by reflection with the target's
        // Collider2D, in place of the overlap the physics engine would report for the moving
        // clone.
        typeof(CloneGunController).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(clone, new object[] { target.GetComponent<Collider2D>() });
        // The drag ends only after the trigger has named a target, so the drop resolves against
        // that target; the 0.3 s run lets the resulting moves and tips settle before the caller
        // asserts.
        from.OnEndDrag(null);
        game.Run(0.3f);
    }

    /// <summary>Two guns of one level dragged together, then the end of "CompundAnim" on the target.</summary>
    private static void Merge(GameHarness game, ItemController from, ItemController to)
    {
        Drag(game, from, to);
        // After a merge drag the board waits for the animation event; calling Upgrade here plays
        // that part, and the 0.6 s run lets the upgrade effect switch off.
        to.Upgrade();
        game.Run(0.6f);
    }

    /// <summary>
    /// Index i of the snapshot is the slot PointList[i], so the asserted arrays read left to right
    /// across the board.
    /// </summary>
    private static int[] Levels => Save.gunDataList.Select(g => g.level).ToArray();

    [Fact]
    public void OfflineEarningsAreCreditedOnceOrAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            foreach (var button in new[] { "GetButton", "VideoGetButton" })
            {
                // Back after three hours: the offer is capped at offline_max_time (7200 s).
                Save.lastOnlineTime = DateTime.Now.AddHours(-3).ToString();
                // The focus message starts the offline check against lastOnlineTime; StopEaring
                // keeps live per-second income out of the gold difference measured below.
                Engine.SendApplicationMessage("OnApplicationFocus", true);
                EarningsManager.Instance.StopEaring();
                // Three hours is 10800 s, which the cap clips to 7200, so the offer is the
                // per-second earnings times 7200.
                var offer = EarningsManager.Instance.GetAllEarnings() * 7200;
                var gold = Player.gold;
                // Two seconds let the offline dialog open and fill in its amount.
                game.Run(2f);
                Assert.Equal(EarningsManager.Instance.NumberFormat(offer), GameHarness.TextOf("GoldText"));

                var rate = button == "VideoGetButton" ? 3 : 1; // reward_base
                // The label is checked on both passes because both buttons live in the same
                // dialog.
                Assert.Equal("3倍领取", GameHarness.TextOf("GetButtonText"));
                game.Tap(button);
                game.Run(0.5f);
                // With an offer of 100 the credit is 100 through GetButton and 300 through
                // VideoGetButton, compared to three decimals.
                Assert.Equal(offer * rate, Player.gold - gold, 3);
                Assert.Null(GameHarness.Find<OfflineDialogController>());
            }
            // The two passes claim once each, so the counter reaches 2 whichever button is tapped.
            Assert.Equal(2, TutorialStepManager.Instance.offineGetCount);
            // Only the VideoGetButton pass should produce this ad line.
            Assert.Contains(game.Log, line => line == "Ad: rewarded video 'offline' watched");
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void FastBuyPutsAGunInTheFirstEmptySlotForItsPrice()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            var gold = Player.gold;
            // The price is read before the tap because the purchase changes the next price.
            var price = home.fastBuyButtonController.Price;

            game.Tap("fastBuyButtonController");
            // A new home board holds one level-1 gun in slot 0, so the bought gun lands in slot 1,
            // the first empty one, and slot 2 stays empty.
            Assert.Equal(new[] { 1, 1, -1 }, Levels.Take(3));
            Assert.Equal(gold - price, Player.gold, 3);
            // One purchase makes this count 2, so a new save starts it at 1.
            Assert.Equal(2, Player.goldBuyCount[0]);
            Assert.Equal("107", GameHarness.TextOf("PriceText"));
            Assert.Equal(EarningsManager.Instance.NumberFormat(Player.gold), GameHarness.TextOf("GoldText"));
            // After a second the creation effect on the new gun's slot is expected to have
            // switched itself off.
            game.Run(1f);
            Assert.False(home.PointList[1].CreatEffectGameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void FastBuyWithoutGoldOrRoomBuysNothing()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // Fifty gold is below the fast-buy price, so the tap is refused with a tip and the
            // gold exchange dialog opens instead.
            Player.gold = 50;
            game.Tap("fastBuyButtonController");
            Assert.Equal("现金不足！", Tip);
            Assert.NotNull(GameHarness.Find<GoldPropsDialogController>());

            // With an airdrop box waiting, the refused tap opens the airdrop dialog; nothing is
            // bought and the gold stays at 50.
            AirDropManager.Instance.GetAirDropBox();
            game.Tap("fastBuyButtonController");
            Assert.NotNull(GameHarness.Find<AirDropDialogController>());
            Assert.Equal(1, Levels.Count(l => l > 0));
            Assert.Equal(50, Player.gold);

            // A million gold covers eleven buys, which fill the eleven slots left empty beside the
            // starting gun.
            Player.gold = 1e6;
            Player.AddExperience(1017); // player level 9: all twelve slots open
            for (var i = 0; i < 11; i++) game.Tap("fastBuyButtonController");
            Assert.DoesNotContain(-1, Levels);
            var gold = Player.gold;
            // The twelfth tap finds no free slot, so the gold is unchanged, the tip is shown and
            // the auto-merge dialog is offered.
            game.Tap("fastBuyButtonController");
            Assert.Equal("空位已满，请先合成或回收枪械", Tip);
            Assert.Equal(gold, Player.gold);
            Assert.NotNull(GameHarness.Find<AutoCompoundDialogController>());
        }
    }

    [Fact]
    public void UpgradeOfferGivesAHigherGunAfterTheAdOrTheNormalGunOnClose()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            Player.AddExperience(1017); // player level 9: all twelve slots open
            Player.gunLevel = 7;
            home.InitFastBuyButton();
            // Five buys fill slots 1 to 5; the sixth tap shows the upgrade offer instead of buying
            // and sets the counter to -1.
            for (var i = 0; i < 5; i++) game.Tap("fastBuyButtonController");
            var level = home.fastBuyButtonController.Level;
            var gold = Player.gold;
            var price = home.fastBuyButtonController.Price;

            game.Tap("fastBuyButtonController");
            Assert.Equal(-1, FastBuyManager.Instance.count);
            // The target label holds three characters before the number, so Substring(3) leaves
            // only the level for int.Parse.
            var target = int.Parse(GameHarness.TextOf("TargetLevel").Substring(3));
            Assert.InRange(target, level + 1, level + 3); // purchase_upgrade: gunLevel 7 - 6 or 5 is the button level
            game.Tap("UpdateButton");
            // Slot 6 is the first empty slot after the starting gun and the five bought ones.
            Assert.Equal(target, Save.gunDataList[6].level);
            Assert.Equal(gold - price, Player.gold, 3);

            // After 31 s the counter reads 0 again; it is then set to 5 so that the next tap
            // reopens the offer.
            game.Run(31f);
            Assert.Equal(0, FastBuyManager.Instance.count);
            FastBuyManager.Instance.count = 5;
            level = home.fastBuyButtonController.Level;
            game.Tap("fastBuyButtonController");
            // Closing the offer still buys, at the button's own level, into slot 7, the next empty
            // slot.
            game.Tap("CloseButton");
            Assert.Equal(level, Save.gunDataList[7].level);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void MergingTwoGunsOfOneLevelMakesOneOfTheNextLevel()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            // One buy puts level-1 guns in slots 0 and 1, the pair merged next.
            game.Tap("fastBuyButtonController");
            Merge(game, home.PointList[1], home.PointList[0]);

            Assert.Equal(new[] { 2, -1 }, Levels.Take(2));
            // A first merge to level 2 gives 2 experience, sets gunLevel to 2, counts once toward
            // the daily merge task, and opens the unlock dialog for the new level.
            Assert.Equal(2, Player.experience);
            Assert.Equal(2, Player.gunLevel);
            Assert.Equal(1, Save.taskData["daily_merger"].times);
            Assert.Equal("2", home.PointList[0].LevelText.text);
            Assert.NotNull(GameHarness.Find<UnlockDialogController>());
            // The drag's clone is gone once the drag has ended, and the upgrade effect is off
            // after the merge's 0.6 s.
            Assert.Null(GameHarness.Find<CloneGunController>());
            Assert.False(home.PointList[0].UpgradeEffectGameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void BoardOpensFourSlotsAtFirstAndOneMoreOnAPlayerLevelUp()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            // A new save opens four slots; the level-up to player level 2 opens a fifth.
            Assert.Equal(4, home.PointList.Count(p => !p.IsLock));
            // Three buys give level-1 guns in slots 0 to 3, which form the two pairs merged below.
            for (var i = 0; i < 3; i++) game.Tap("fastBuyButtonController");
            Merge(game, home.PointList[1], home.PointList[0]);
            Merge(game, home.PointList[3], home.PointList[2]); // 4 experience: player level 2
            Assert.Equal(2, Player.playerLevel);
            Assert.True(Player.isIncreased);
            Assert.Equal(5, home.PointList.Count(p => !p.IsLock));
        }
    }

    [Fact]
    public void DragGuardsRefuseALevel30MergeAndSellingTheLastItem()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            var gold = Player.gold;
            // With only one gun on the board, dropping it on the sell area is refused: the gun
            // stays and no gold is paid.
            Drag(game, home.PointList[0], home.SellArea);
            Assert.Equal("只有一个不能出售！！", Tip);
            Assert.Equal(1, Levels[0]);
            Assert.Equal(gold, Player.gold);

            // InitItem sets slot levels directly, without buying, to put two level-30 guns side by
            // side for the max-level guard.
            home.PointList[0].InitItem(30);
            home.PointList[1].InitItem(30);
            Drag(game, home.PointList[1], home.PointList[0]);
            Assert.Equal("已达到最高等级！", Tip);
            Assert.Equal(new[] { 30, 30 }, Levels.Take(2));
            // The refused merge still removes the drag's clone.
            Assert.Null(GameHarness.Find<CloneGunController>());
        }
    }

    [Fact]
    public void DraggingMovesAGunToAnEmptySlotOrSwapsTwoLevels()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            Player.AddExperience(1017); // player level 9: all twelve slots open
            game.Tap("fastBuyButtonController");
            // Slot 5 is open at player level 9 and empty, so the gun moves there and slot 1
            // becomes empty.
            Drag(game, home.PointList[1], home.PointList[5]);
            Assert.Equal(new[] { 1, -1, -1, -1, -1, 1 }, Levels.Take(6));

            // Slot 0 at level 3 dropped on slot 5 at level 1 swaps the levels rather than merging,
            // since they differ.
            home.PointList[0].InitItem(3);
            Drag(game, home.PointList[0], home.PointList[5]);
            Assert.Equal(new[] { 1, 3 }, new[] { Levels[0], Levels[5] });
            Assert.Equal("3", home.PointList[5].LevelText.text);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void SellingAGunPaysItsInitialPrice()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            game.Tap("fastBuyButtonController");
            home.PointList[1].InitItem(5);
            var gold = Player.gold;

            Drag(game, home.PointList[1], home.SellArea);
            // The sale price is goldCost at index level minus one, so the level-5 gun reads index
            // 4.
            var price = ConfigManager.Instance.shopInfo.goldCost[4];
            Assert.Equal(gold + price, Player.gold, 3);
            Assert.Equal(-1, Levels[1]);
            // The tip ends in the same NumberFormat text of the price that was credited.
            Assert.Equal("出售,获得金币: " + EarningsManager.Instance.NumberFormat(price), Tip);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void EquipPicksTheShowcaseGunFromTheDialogOrTheShowArea()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            // With gunLevel 3 the equip dialog lists guns up to level 3; the tapped UseButton
            // equips level 3, and afterwards only the third row's label differs from the others.
            Player.gunLevel = 3;
            game.Tap("EquipButton");
            game.Tap("UseButton");
            Assert.Equal(3, Save.showGunData.level);
            Assert.Equal(3, Player.currentSelectGunLevel);
            var rows = GameHarness.Find<EquipDialogController>().Content.transform.GetComponentsInChildren<EquipItemController>();
            Assert.Equal(new[] { "装备", "装备", "装备中..." }, rows.Take(3).Select(r => r.UseButtonText.text));
            game.Tap("CloseButton");
            game.Run(0.5f);

            // Dropping a slot's gun on the show area also changes the showcase gun, here to the
            // level-1 gun in slot 0.
            Drag(game, home.PointList[0], home.showAreaController);
            Assert.Equal(1, Save.showGunData.level);
            Assert.Equal(1, Player.currentSelectGunLevel);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void GunUnlockPaysDiamondsOnceOrTimesGunlevelBaseAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            // The reward array is indexed by gun level minus one, so the first level-2 gun pays
            // reward[1] on top of the 50 diamonds a new save starts with.
            var reward = ConfigManager.Instance.shopInfo.diamondReward;
            game.Tap("fastBuyButtonController");
            Merge(game, home.PointList[1], home.PointList[0]);
            game.Tap("GetButton1");
            Assert.Equal(50 + reward[1], Player.diamond);
            Assert.Equal((50 + reward[1]).ToString(), GameHarness.TextOf("DiamondText"));
            game.Run(0.5f);
            Assert.Null(GameHarness.Find<UnlockDialogController>());
            // Claiming also makes the newly unlocked level-2 gun the showcase gun.
            Assert.Equal(2, Save.showGunData.level);

            Player.gunLevel = 7;
            // Two level-7 guns merge into a first level 8, which pays reward[7], three times over
            // through the video button.
            home.PointList[0].InitItem(7);
            home.PointList[1].InitItem(7);
            var diamond = Player.diamond;
            Merge(game, home.PointList[1], home.PointList[0]);
            game.Tap("GetVideoButton");
            game.Run(0.5f);
            Assert.Equal(diamond + reward[7] * 3, Player.diamond);
            Assert.Equal(8, Save.showGunData.level);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void LevelUpPaysGoldOnceOrTimesLevelupBaseAfterTheAd()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            // Four level-1 guns: the first merge gives 2 experience and its unlock dialog is
            // claimed, and the second pair is dragged here but finished by hand below.
            for (var i = 0; i < 3; i++) game.Tap("fastBuyButtonController");
            Merge(game, home.PointList[1], home.PointList[0]);
            game.Tap("GetButton1");
            game.Run(0.5f);
            Drag(game, home.PointList[3], home.PointList[2]);
            var reward = EarningsManager.Instance.GetAllEarnings() * 300; // levelup_reward x the earnings as the merge ends
            // Finishing the second merge brings experience to 4 and the player to level 2, which
            // opens the level-up dialog that GetButton pays from.
            home.PointList[2].Upgrade();
            game.Run(0.1f);
            Assert.Equal(2, Player.playerLevel);
            Assert.Equal("2", home.LevelText.text);

            var gold = Player.gold;
            game.Tap("GetButton");
            Assert.Equal(gold + reward, Player.gold, 3);
            game.Run(0.5f);

            home.OpenUpgradeDialog(); // as the next level-up opens it
            // The reward is read again because the new level-2 gun has changed the earnings since
            // the first claim.
            reward = EarningsManager.Instance.GetAllEarnings() * 300;
            game.Run(0.1f);
            gold = Player.gold;
            game.Tap("VideoButton");
            // The video button pays three times the level-up reward.
            Assert.Equal(gold + reward * 3, Player.gold, 3);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void AutoMergeTimeIsFreeOnceThenAfterTheAdAndMergesByItself()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            game.Tap("fastBuyButtonController");
            game.Tap("AutoCompoundButton");
            // The first claim is free and gives 180 s; Save.noFreeAutoCompound then marks the free
            // claim as used.
            game.Tap("FreeGetButton");
            Assert.Equal(180, EarningsManager.Instance.autoCompoundTime);
            Assert.True(Save.noFreeAutoCompound);
            Assert.Equal("<color=#FFF71D>03:00</color>", GameHarness.TextOf("AutoCompoundTimeText"));
            // Within 0.3 s auto-merge has dragged slot 1 onto slot 0; Upgrade finishes the merge
            // as the animation event would.
            game.Run(0.3f);
            Assert.Equal(-1, Levels[1]);
            home.PointList[0].Upgrade();
            Assert.Equal(2, Levels[0]);
            // GetButton1 closes the unlock dialog for the new level-2 gun before the auto-merge
            // dialog is opened again.
            game.Tap("GetButton1");
            game.Run(0.5f);

            game.Tap("AutoCompoundButton");
            // With the free claim used, GetButton is the paid path, and afterwards 230 s of
            // auto-merge are left.
            game.Tap("GetButton");
            Assert.Equal(230, EarningsManager.Instance.autoCompoundTime);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void SpeedUpForDiamondsOrAfterTheAdSpeedsEarnings()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Assert.Equal("+0%", GameHarness.TextOf("EaringRateText"));
            var earnings = EarningsManager.Instance.GetAllEarnings();
            Player.diamond = 100;
            game.Tap("SpeedUpButton");
            game.Tap("GetDiamondButton");
            game.Run(0.5f);
            // The diamond speed-up costs 60, taking 100 down to 40, for 60 s of boost.
            Assert.Equal(40, Player.diamond);
            Assert.True(EarningsManager.Instance.IsSpeedUp);
            Assert.Equal(60, EarningsManager.Instance.speedUpTime);
            // Dividing by 0.2 is five times the income, which the rate label shows as +500%.
            Assert.Equal(earnings / 0.2, EarningsManager.Instance.GetAllEarnings(), 3);
            Assert.Equal("+500%", GameHarness.TextOf("SpeedUpRateText"));
            Assert.Equal("<color=#FFF71D>01:00</color>", GameHarness.TextOf("SpeedUpTimeText"));
            Assert.Equal("03:00", EarningsManager.Instance.ChangeTimeToShow(179.6)); // not "02:60"

            game.Tap("SpeedUpButton");
            game.Tap("FreeGetButton");
            // The free claim after the ad adds another 60 s, making 120.
            Assert.Equal(120, EarningsManager.Instance.speedUpTime);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void SpeedUpWithoutDiamondsIsRefused()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            // A new save's 50 diamonds are not enough for the 60-diamond speed-up, so nothing is
            // spent and no boost starts.
            game.Tap("SpeedUpButton");
            game.Tap("GetDiamondButton");
            Assert.Equal("E币不足！！", Tip);
            Assert.Equal(50, Player.diamond);
            Assert.False(EarningsManager.Instance.IsSpeedUp);
        }
    }

    [Fact]
    public void FlyingBoxGivesAFreeGun()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.gunLevel = 3;
            // At 10.1 s the flying box has dropped into slot 1, which reads as level 0 while it
            // holds a box.
            game.Run(10.1f);
            Assert.Equal(0, Save.gunDataList[1].level);
            game.Run(1f);
            // Tapping the box opens it to a gun of level 1 or 2 with gunLevel 3, and the box
            // controller is removed.
            game.Tap("button");
            Assert.InRange(Levels[1], 1, 2);
            Assert.Null(GameHarness.Find<FlyBoxController>());
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TimedGiftBoxPaysItsRewardAfterTheAdOrItsTime()
    {
        using (var game = new GameHarness())
        {
            game.Home();
            Player.gunLevel = 7;
            // After 180 s a timed box lands in slot 1 as boxType 1 with about 300 s on its clock.
            game.Run(180.5f, 0.5f);
            Assert.Equal((0, 1), (Levels[1], Save.gunDataList[1].boxType));
            Assert.InRange(Save.gunDataList[1].openTime, 299, 300);

            // Tapping the box opens its dialog, and GetButton claims early through the ad; Paid
            // checks that the credit matches one configured box.
            var paid = Paid(() =>
            {
                game.Tap("Button");
                game.Run(0.5f);
                game.Tap("GetButton");
            });
            Assert.True(paid, "the ad paid none of the time box rewards");
            Assert.Equal(-1, Levels[1]);

            // A second box lands after another 180 s; after 301 s its time has run out, and a
            // single tap pays without the ad.
            game.Run(180f, 0.5f);
            Assert.Equal(0, Levels[1]);
            game.Run(301f, 0.5f);
            Assert.True(Paid(() => game.Tap("Button")), "the box paid nothing after its time");
            Assert.Equal(-1, Levels[1]);
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>True when what the action credits is exactly one of the time box rewards.</summary>
    private static bool Paid(Action action)
    {
        // Gold, diamonds and a copy of the prop counts taken by ToArray are the baseline, so later
        // changes to the live list don't alter it.
        var (gold, diamond, props) = (Player.gold, Player.diamond, Player.propCountList.ToArray());
        // Earnings are read before the action because a box's gold item is a count of seconds of
        // income at claim time.
        var earnings = EarningsManager.Instance.GetAllEarnings();
        action();
        // A box matches when the gold change equals its type-0, id-0 count times the earnings
        // (within 1e-6), the diamond change equals its type-0, id-1 count, and each prop p changes
        // by its type-1, id-p count. For example, a gold count of 60 with earnings of 2 per second
        // expects +120 gold.
        return ConfigManager.Instance.timeBoxInfomationConfig.Any(box =>
        {
            var items = box.Items;
            double Sum(int type, int id) => items.Where(i => i.ItemType == type && i.ItemID == id).Sum(i => i.Count);
            return Math.Abs(Player.gold - gold - Sum(0, 0) * earnings) < 1e-6 && Player.diamond - diamond == Sum(0, 1) &&
                   Enumerable.Range(0, props.Length).All(p => Player.propCountList[p] - props[p] == Sum(1, p));
        });
    }

    [Fact]
    public void TutorialStepsAdvanceOnBuysAndAMergeAndAreSaved()
    {
        using (var game = new GameHarness())
        {
            var home = game.Home();
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun; // as leaving the first level sets it
            // In the buyGun step three buys advance the tutorial to compoundGun and show the merge
            // tutorial.
            for (var i = 0; i < 3; i++) game.Tap("fastBuyButtonController");
            Assert.Equal(GameType.TutorialStep.compoundGun, TutorialStepManager.Instance.tutorialStep);
            Assert.NotNull(GameHarness.Find<CompundTutorialController>());

            // The first merge advances it to secondGame and reports guide step 11 to the SDK.
            Merge(game, home.PointList[1], home.PointList[0]);
            Assert.Equal(GameType.TutorialStep.secondGame, TutorialStepManager.Instance.tutorialStep);
            Assert.Contains(game.Log, line => line == "SDK: report guide 11");

            // Losing focus writes the live tutorial step and the buy count of 3 into storage.
            Engine.SendApplicationMessage("OnApplicationFocus", false);
            Assert.Equal(GameType.TutorialStep.secondGame, Save.tutorialStep);
            Assert.Equal(3, Save.tutorialBuyCount);

            // Idle hints once the tutorial is over: the finger, then a merge hint over a pair.
            TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.tutorialEnd;
            // After 41 s of idle play with the tutorial over, the finger shows and a clone of
            // FingerPrefab marks a pair to merge.
            game.Run(41f, 0.5f);
            Assert.True(home.Finger.activeSelf);
            Assert.NotNull(GameHarness.Find<Transform>(home.FingerPrefab.name + "(Clone)"));
            Assert.Empty(Engine.Errors);
        }
    }
}
