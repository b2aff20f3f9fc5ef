/*
 * Drives the main menu through its jobs, starting fresh in each test: saved settings, the daily
 * reward, buying and loading levels, achievements, the menu shop, coin packs, ad rewards and the
 * background demo. Each test calls Start with saved names and values given in pairs. It then works
 * the scene by object path through Find, Text, Active and Call, and reads back coins and saved
 * values. Restart is used where a value must outlive a run. Most tests save today's reward stamp
 * so the login reward panel stays closed and does not cover the part under test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The menu's jobs, one test each.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Builds the reward stamp the menu saves. It joins year, month and day from the local clock
    /// with no zero padding, then the slot order, all separated by colons. A stamp for today means
    /// the reward was already taken today, as the daily reward test shows after its restart.
    /// </summary>
    static string Today(int order) { DateTime d = DateTime.Now; return d.Year + ":" + d.Month + ":" + d.Day + ":" + order; }

    [Fact]
    public void OpeningTheMenuFollowsTheSettingsAndGrantsTheFreeItems()
    {
        // Sound and Slow are switched off and coins set to 250 before the menu opens, so the
        // checks below show the menu reading saved settings rather than its defaults.
        Start("Sound", "0", "Slow", "0", "Coin", "250", "DailyReward", Today(0));

        Assert.False(Find("MenuUI/Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("btn_tieng_tat", SpriteName("MenuUI/MenuPanel/Sound"));
        Assert.Equal("btn_oc_sen_tat", SpriteName("MenuUI/MenuPanel/Slow"));
        Assert.Equal("Tap to start", Text("MenuUI/MenuPanel/TapToStart"));
        Assert.Equal("Kit", Text("MenuShop/ShopDialog/Kits/Label"));
        Assert.Equal("Prop", Text("MenuShop/ShopDialog/Props/Label"));
        // The first three levels and the first vehicle are saved as owned on opening, while LEVEL3
        // stays unsaved because it must be bought, as the level test does.
        Assert.Equal(new[] { "1", "1", "1", "1", null }, new[] { "LEVEL0", "LEVEL1", "LEVEL2", "VEHICLE0", "LEVEL3" }.Select(Saved));
        // The coin label still shows the saved 250, so the free items cost nothing.
        Assert.Equal("250", Text("ShopCoin/Coin"));
        Assert.False(Active("MenuUI/LoginRewardPanel"));
    }

    [Fact]
    public void TheDailyRewardOffersTheNextSlotOncePerDay()
    {
        // The stamp names a past day and slot 2, so the panel opens and offers slot 3.
        Start("DailyReward", "2020:5:17:2");
        Assert.True(Active("MenuUI/LoginRewardPanel"));
        Assert.Equal("Today", Text("MenuUI/LoginRewardPanel/Day3/Day"));
        Assert.Equal("Day 1", Text("MenuUI/LoginRewardPanel/Day0/Day"));
        // Earlier slots show their day names and have their colliders off, so they cannot be
        // clicked.
        Assert.False(Find("MenuUI/LoginRewardPanel/Day0").GetComponent<Collider>().enabled);

        Call("MenuUI/LoginRewardPanel/Day3", "ClickItem");
        // No coins were given at start, so the 300 here is slot 3's payment alone.
        Assert.Equal(300, Coin);
        // The stamp moves to today with the paid slot's order, which keeps the panel shut until
        // the date changes.
        Assert.Equal(Today(3), Saved("DailyReward"));
        Assert.True(Active("MenuUI/MenuPanel"));
        // Reopening the panel and clicking the same slot again pays nothing more, since today's
        // stamp is already saved.
        Call("MenuUI", "OpenGift");
        Call("MenuUI/LoginRewardPanel/Day3", "ClickItem");
        Assert.Equal(300, Coin);

        // After a restart the saved stamp is today's, so the panel stays closed and the paid coins
        // were kept.
        Restart();
        Assert.False(Active("MenuUI/LoginRewardPanel"));
        Assert.Equal(300, Coin);
    }

    [Fact]
    public void TheDailyRewardWrapsToTheFirstSlotAfterTheSixth()
    {
        // Slot 5 was the last one taken, so the offer wraps back to slot 0, which pays 100.
        Start("DailyReward", "2020:5:17:5");
        Assert.Equal("Today", Text("MenuUI/LoginRewardPanel/Day0/Day"));
        Call("MenuUI/LoginRewardPanel/Day0", "ClickItem");
        Assert.Equal(100, Coin);
    }

    [Fact]
    public void SoundAndSlowMotionTogglesAreKeptAcrossRuns()
    {
        // With no Sound or Slow saved, both start on: the music plays and both sprites use their
        // "on" names.
        Start("DailyReward", Today(0));
        Assert.True(Find("MenuUI/Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("btn_tieng_bat", SpriteName("MenuUI/MenuPanel/Sound"));
        Assert.Equal("btn_oc_sen", SpriteName("MenuUI/MenuPanel/Slow"));

        // Each call flips one setting. The music stops and both sprites switch to their "off"
        // names.
        Call("MenuUI", "Sound");
        Call("MenuUI", "Slow");
        Assert.False(Find("MenuUI/Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("btn_tieng_tat", SpriteName("MenuUI/MenuPanel/Sound"));
        Assert.Equal("btn_oc_sen_tat", SpriteName("MenuUI/MenuPanel/Slow"));

        // Both switches come back off after a restart, so the toggles are saved and not only held
        // in the scene.
        Restart();
        Assert.False(PlayerPersistentData.instance.Sound);
        Assert.False(PlayerPersistentData.instance.Slow);
        Assert.Equal("btn_oc_sen_tat", SpriteName("MenuUI/MenuPanel/Slow"));
        Call("MenuUI", "Slow");
        Assert.Equal("btn_oc_sen", SpriteName("MenuUI/MenuPanel/Slow"));
        Assert.Equal("1", Saved("Slow"));
    }

    [Fact]
    public void ALockedLevelIsBoughtOnlyWithEnoughCoins()
    {
        // 1999 coins is one short of the price: 2500 leaves 500 below, so level 3 costs 2000.
        Start("Coin", "1999", "DailyReward", Today(0));
        Call("MenuUI", "ShowLevels");
        Assert.True(Active("MenuUI/LevelPanel"));
        Assert.Equal(new[] { "Playground", "Factory", "Meteor Field", "Danger Zone" },
            Enumerable.Range(0, 4).Select(i => Text("MenuUI/LevelPanel/ScrollView/Grid/" + i + "/Name")));
        // Level 0 has no locker because it was granted on opening, while level 3 is locked.
        Assert.False(Active("MenuUI/LevelPanel/ScrollView/Grid/0/Locker"));
        Assert.True(Active("MenuUI/LevelPanel/ScrollView/Grid/3/Locker"));

        // With too few coins the coin shop opens instead, nothing is taken and the level stays
        // locked.
        Call("MenuUI/LevelPanel/ScrollView/Grid/3", "clickItem");
        Assert.True(Active("ShopCoin/CoinPanel"));
        Assert.Equal(1999, Coin);
        Assert.True(Active("MenuUI/LevelPanel/ScrollView/Grid/3/Locker"));

        Call("ShopCoin", "HideShopCoin");
        // Coins are set directly to cover the price, and the same click then buys the level: 2500
        // - 2000 = 500, LEVEL3 is saved as owned, the locker hides and the label updates.
        Coin = 2500;
        Call("MenuUI/LevelPanel/ScrollView/Grid/3", "clickItem");
        Assert.False(Active("ShopCoin/CoinPanel"));
        Assert.Equal(500, Coin);
        Assert.Equal("1", Saved("LEVEL3"));
        Assert.False(Active("MenuUI/LevelPanel/ScrollView/Grid/3/Locker"));
        Assert.Equal("500", Text("ShopCoin/Coin"));
    }

    [Fact]
    public void AnOwnedLevelLoadsTheGameplaySceneWithThatLevel()
    {
        Start("DailyReward", Today(0));
        Play(1);
        Assert.NotNull(Game);
        Assert.Equal(1, Game.currentLevel.levelID);
        Assert.Same(Prefabs.Levels[1], GameFlowData.instance.levelPrefab);
        // Find throws here because the menu scene is gone once the gameplay scene has loaded.
        Assert.Throws<ArgumentException>(() => Find("MenuUI"));
        // Time scale is back at 1 in gameplay, even though the menu demo runs it at 4.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AchievementsShowProgressAndPayOnceWhenCollected()
    {
        // Saved achievements read amount:state. Achievement 0 is reached but not collected (state
        // 1), achievement 1 is in progress (state 0), and achievement 2 is collected (state 2).
        Start("DailyReward", Today(0), "achie0", "50:1", "achie1", "25000:0", "achie2", "100:2");
        Call("MenuUI", "ShowAchie");
        // States 1 and 2 both count as earned. Two of seven is 28.6%, shown rounded as 29%.
        Assert.Equal("2/7 (29%) achievements earned", Text("MenuUI/AchievementPanel/Stats"));
        Assert.Equal(237, Find("MenuUI/AchievementPanel/Bar").GetComponent<UI2DSprite>().width);
        const string grid = "MenuUI/AchievementPanel/ScrollView/Grid/";
        Assert.Equal("Complete 50 dismounts", Text(grid + "0/Desc"));
        // A reached achievement shows Collect and has its button enabled. One in progress shows
        // its amount over its target, and a collected one shows Completed.
        Assert.Equal("Collect", Text(grid + "0/Button/Label"));
        Assert.Equal("25000/100000", Text(grid + "1/Button/Label"));
        Assert.Equal(96, Find(grid + "1/Progress").GetComponent<UI2DSprite>().width);
        Assert.Equal("Completed", Text(grid + "2/Button/Label"));
        Assert.True(Find(grid + "0/Button").GetComponent<Collider>().enabled);

        // Collecting pays 500 and saves state 2 with the amount kept. Collecting one still in
        // progress changes neither its label nor the coins.
        Call(grid + "0", "TakePrize");
        Assert.Equal(500, Coin);
        Assert.Equal("50:2", Saved("achie0"));
        Assert.Equal("Completed", Text(grid + "0/Button/Label"));
        Call(grid + "1", "TakePrize");
        Assert.Equal("25000/100000", Text(grid + "1/Button/Label"));
        Assert.Equal(500, Coin);

        // Closing and reopening rebuilds the panel with the same stats and still seven rows, so
        // rows are not added twice.
        Call("MenuUI", "HideAchie");
        Call("MenuUI", "ShowAchie");
        Assert.Equal("2/7 (29%) achievements earned", Text("MenuUI/AchievementPanel/Stats"));
        Assert.Equal(7, Find("MenuUI/AchievementPanel/ScrollView/Grid").transform.childCount);
    }

    [Fact]
    public void TheMenuShopListsPricedItemsAndBuysWithCoins()
    {
        // 350 coins buy the 300-coin Cannon and leave 50, which is too few for the second vehicle.
        Start("Coin", "350", "DailyReward", Today(0));
        Call("MenuShop", "ShowShopVehicle");
        const string grid = "MenuShop/ShopDialog/ScrollView/Grid/";
        Assert.False(Active("MenuUI/MenuPanel"));
        Assert.Equal(new[] { "Cannon", "Bouncy Ball", "UFO", "Firework" },
            Find("MenuShop/ShopDialog/ScrollView/Grid").GetComponentsInChildren<ShopItemMenu>().Select(i => i.labelName.text));
        Assert.True(Active("MenuShop/ShopDialog/Vehicles/Selected"));
        Assert.False(Active("MenuShop/ShopDialog/Dolls/Selected"));

        // Grid slot 0 saves VEHICLE1, because VEHICLE0 is owned from opening and is not listed.
        Call(grid + "0", "clickItem");
        Assert.Equal(50, Coin);
        Assert.Equal("1", Saved("VEHICLE1"));
        Assert.False(Active(grid + "0/Locker"));

        // Without enough coins the coin shop opens and the item keeps its locker.
        Call(grid + "1", "clickItem");
        Assert.Equal(50, Coin);
        Assert.True(Active("ShopCoin/CoinPanel"));
        Assert.True(Active(grid + "1/Locker"));

        // Switching to the character tab replaces the grid contents with a single doll.
        Call("MenuShop", "ShowShopChar");
        Assert.Equal(new[] { "Crash Test" }, Find("MenuShop/ShopDialog/ScrollView/Grid").GetComponentsInChildren<ShopItemMenu>().Select(i => i.labelName.text));
        // Hiding the shop brings the main menu panel back.
        Call("MenuShop", "hide");
        Assert.True(Active("MenuUI/MenuPanel"));
    }

    [Fact]
    public void CoinPacksAnswerUnpaidHereAndPayOnlyWhenTheStoreDoes()
    {
        Start("Coin", "10", "DailyReward", Today(0));
        Call("ShopCoin", "ShowShopCoin");
        Assert.Equal("+3000", Text("ShopCoin/CoinPanel/Pack1/Coin"));
        Assert.Equal("$1.99", Text("ShopCoin/CoinPanel/Pack1/Price"));
        // Until GOIAP.answerPaid is set, the purchase answers unpaid and the coins stay at 10.
        Call("ShopCoin/CoinPanel/Pack1", "clickItem");
        Assert.Equal(10, Coin);

        // Once the store answers paid, Pack1 adds its 3000: 10 + 3000 = 3010, shown on the label
        // too.
        GOIAP.answerPaid = true;
        Call("ShopCoin/CoinPanel/Pack1", "clickItem");
        Assert.Equal(3010, Coin);
        Assert.Equal("3010", Text("ShopCoin/Coin"));
        // A Pack7 click leaves the coins unchanged, and after the paid purchase the ad flag reads
        // 0.
        Call("ShopCoin/CoinPanel/Pack7", "clickItem");
        Assert.Equal(3010, Coin);
        Assert.Equal(0, PlayerPersistentData.instance.CanShowAd);
    }

    [Fact]
    public void WatchingAnAdInTheMenuGivesFreeCoins()
    {
        Start("Coin", "5", "DailyReward", Today(0));
        // The ad reward lies between 200 and 999 coins on top of the starting 5, hence the range
        // of 205 to 1004.
        Call("MenuUI", "WatchAdsFreeCoin");
        Assert.InRange(Coin, 205, 1004);
    }

    [Fact]
    public void TheBackgroundDemoLaunchesTheDollOnARandomVehicle()
    {
        Start("DailyReward", Today(0));
        // The demo builds a vehicle and a doll as the menu opens. The doll's first animator state
        // is the vehicle's prefix followed by 0.
        PhysicVisualMenu demo = Find("PhysicVisualMenu").GetComponent<PhysicVisualMenu>();
        Assert.NotNull(demo.vehicle);
        Assert.Equal(demo.vehicle.prefix + "0", demo.doll.GetComponent<Animator>().playedState);
        Vector3 start = demo.doll.getPart("Hip").transform.position;

        // Within 0.2 s the demo has sped time up to 4 and released the hip from kinematic control.
        // A second later the hip has moved more than one unit.
        Wait(0.2f);
        Assert.Equal(4f, Time.timeScale);
        Assert.False(demo.doll.getPart("Hip").rigidbody.isKinematic);
        Wait(1);
        Assert.True((demo.doll.getPart("Hip").transform.position - start).magnitude > 1);
        Assert.Empty(Engine.Errors);
    }
}
