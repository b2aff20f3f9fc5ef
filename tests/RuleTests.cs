/*
 * Checks the rules beneath the menu and gameplay jobs by calling game objects directly. It covers
 * how score is split by type and gated by game state, the air and flip steps, damage, bone breaks
 * and tears, unlock missions, achievements, end-of-run coin payment, purchases and slow time.
 * Gameplay tests open level 2 through Open, while the rest only start the menu. Coins start at
 * zero unless a test gives some.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Starts the menu with a fixed reward stamp, then loads the given level's gameplay scene.
    /// </summary>
    void Open(int level)
    {
        Start("DailyReward", "2099:1:1:0");
        Play(level);
    }

    [Fact]
    public void ScoreGoesToItsTypeOnlyWhileSimulating()
    {
        Open(2);
        // Score added before the dismount is dropped, so the total stays 0.
        Game.score.addScore(100, SCORE_TYPE.DAMAGE);
        Assert.Equal(0, Game.score.totalScore);
        Dismount(0);
        Score score = Game.score;
        // The total is read after the dismount, so only the additions below are measured.
        long before = score.totalScore;
        // Each addition uses a different power of ten, so a rise of exactly 54321 shows every type
        // adds to the total once. Flip, bone break, vehicle and dismember are also checked on
        // their own counters.
        score.addScore(1, SCORE_TYPE.DAMAGE);
        score.addScore(20, SCORE_TYPE.FLIP);
        score.addScore(300, SCORE_TYPE.BONEBREAK);
        score.addScore(4000, SCORE_TYPE.VEHICLE);
        score.addScore(50000, SCORE_TYPE.DISMEMBER);
        Assert.Equal(before + 54321, score.totalScore);
        Assert.Equal(new long[] { 20, 300, 4000, 50000 }, new[] { score.flipScore, score.boneBreakScore, score.vehicleScore, score.dismemberScore });
        Assert.Equal(score.totalScore.ToString(), Text("UIs/IngameUI/Simulating/Score"));
        // Once the game is paused, added score is ignored again.
        Call("GameController", "pauseGame");
        score.addScore(7, SCORE_TYPE.AIR);
        Assert.Equal(before + 54321, score.totalScore);
    }

    [Fact]
    public void AirTimeAndFlipsAreAwardedInGrowingSteps()
    {
        Open(2);
        // Zero gravity keeps the doll in the air, and zero angular drag keeps the hip spinning at
        // 7 rad/s.
        Physics.gravity = Vector3.zero;
        Dismount(0);
        Rigidbody hip = Doll.getPart("Hip").rigidbody;
        hip.angularDrag = 0;
        hip.angularVelocity = new Vector3(0, 0, 7);
        Wait(2.2f);
        // Air score grows by 100 per step, four steps here, and flip score by 200 per flip. 7
        // rad/s over 2.2 s is about 15.4 rad, or 2.45 turns, so two whole flips.
        Assert.Equal(100 + 200 + 300 + 400, Game.score.airScore);
        Assert.Equal(200 + 400, Game.score.flipScore);
        Assert.Equal(2, Doll.TotalFlipCount);
        Assert.True(Doll.TotalAirTime > 2);
    }

    [Fact]
    public void DamageCountsAboveTheMinimumBreaksBonesAboveTheLimitAndTearsScoreByCount()
    {
        Open(2);
        Physics.gravity = Vector3.zero;
        Dismount(0);
        Score score = Game.score;
        DollPart arm = Doll.getPart("LeftArm");
        long damage = score.damageScore;
        // A hit of 3 is below the minimum and scores nothing. A hit of 20 scores as damage but
        // breaks nothing, and 21 breaks the arm, adding the same 21 to the bone break score.
        arm.Damage(3, Vector3.zero);
        Assert.Equal(damage, score.damageScore);
        arm.Damage(20, Vector3.zero);
        Assert.Equal(damage + 20, score.damageScore);
        Assert.Empty(Doll.listBreakPart);
        arm.Damage(21, Vector3.zero);
        Assert.Equal(21, score.boneBreakScore);
        Assert.Equal(new[] { "LeftArm" }, Doll.listBreakPart);

        // Destroying a part's joint counts as a tear. With a wait after each tear, parts are
        // listed in tear order and each adds its own amount to the dismember score.
        Object.Destroy(Doll.getPart("Head").partHingeJoint);
        Wait(0.1f);
        Object.Destroy(arm.partHingeJoint);
        Wait(0.1f);
        Assert.Equal(new[] { "Head", "LeftArm" }, Doll.listTearedPart);
        Assert.Equal(469 + 450, score.dismemberScore);
        long total = score.totalScore;
        // A torn part takes no further score.
        arm.Damage(50, Vector3.zero);
        Assert.Equal(total, score.totalScore);
    }

    [Fact]
    public void AHardLandingTearsJointsThroughPhysics()
    {
        Open(2);
        Dismount(0);
        // Driving every part down at 40 units/s makes the landing tear and break the left foot
        // through physics alone.
        foreach (DollPart part in Doll.GetComponentsInChildren<DollPart>()) part.rigidbody.velocity = new Vector3(0, -40, 0);
        Wait(0.5f);
        Assert.Contains("LeftFoot", Doll.listTearedPart);
        Assert.True(Game.score.dismemberScore > 0);
        Assert.Contains("LeftFoot", Doll.listBreakPart);
    }

    [Fact]
    public void AnUnlockMissionCountsRunsStrictlyAboveItsAmountUpToItsRequiredTimes()
    {
        Start("DailyReward", "2099:1:1:0");
        // Score missions count only runs strictly above the amount: a run of 1000 does not count,
        // as the (0/2) text shows.
        UnlockMission score = new UnlockMission { missionType = MissionType.Score, amount = 1000, requireTime = 2, unlockType = SHOP_TYPE.KIT, unlockSID = 1 };
        int completed = 0;
        score.OnCompleteUnlockMission = (t, id) => completed++;
        score.AddUnlock(1000, true);
        Assert.Equal("Score more than 1000 points 2 times (0/2)", score.ToString());
        // Two runs at 1001 meet requireTime 2, so the item unlocks and the completion callback
        // fires once.
        score.AddUnlock(1001, false);
        Assert.False(score.hasItemUnlocked);
        score.AddUnlock(1001, false);
        Assert.True(score.hasItemUnlocked);
        Assert.True(score.doneMission);
        Assert.Equal(1, completed);

        // A vehicle-score mission counts a run only when the second argument is true, even when
        // the score is far above its amount.
        UnlockMission ride = new UnlockMission { missionType = MissionType.ScoreWithVehicle, amount = 10, requireTime = 1, unlockType = SHOP_TYPE.DOLL, unlockSID = 1 };
        ride.AddUnlock(5000, false);
        Assert.False(ride.doneMission);
        ride.AddUnlock(5000, true);
        Assert.True(ride.hasItemUnlocked);
        // A coin unlock with requireTime 0 does not report as unlocked.
        Assert.False(new UnlockMission { unlockType = SHOP_TYPE.COIN, unlockSID = 1, requireTime = 0 }.hasItemUnlocked);
    }

    [Fact]
    public void AnAchievementIsReachedOnceAndPaysOnce()
    {
        Start("DailyReward", "2099:1:1:0");
        GameFlowData data = GameFlowData.instance;
        // Achievement 0 targets 50. At 49 it stays in state 0, and taking it then pays nothing.
        GameAchievement runs = data.achievementPool[0];
        data.UpdateAchievement(0, 49);
        Assert.Equal(0, runs.currentState);
        data.TakeAchievement(0);
        Assert.Equal(0, Coin);
        // The fiftieth run reaches state 1, and further progress stays capped at 50.
        data.UpdateAchievement(0, 1);
        Assert.Equal(1, runs.currentState);
        data.UpdateAchievement(0, 5);
        Assert.Equal(50, runs.currentPlayingAmount);
        Assert.Equal(1, data.CountComplete());
        // Taking it twice pays 500 only once and moves it to state 2. CountComplete counts it both
        // before and after collection.
        data.TakeAchievement(0);
        data.TakeAchievement(0);
        Assert.Equal(500, Coin);
        Assert.Equal(2, runs.currentState);
        Assert.Equal(1, data.CountComplete());
    }

    [Fact]
    public void CoinsPayAtTheRateUpToTheCeilingWithABonusForANewBest()
    {
        Open(2);
        EndgameUIController end = Object.FindObjectsOfType<IngameUIController>().Single().endgameController;
        int coins = Coin;
        // 3000 points pay 100 coins, plus 5 for a new best (100 × 1.05), read after a wait. The X2
        // button stays hidden.
        end.show(3000, 3000, 0, 0, 0, 0, 0);
        Wait(2);
        Assert.Equal(100 + 5, Coin - coins);
        Assert.False(Find("UIs/IngameUI/Endgame/X2").activeSelf);
        coins = Coin;
        // 2999 is not a new best and pays 99, so the rate truncates 2999 / 30 = 99.97 down to 99.
        end.show(2999, 2999, 0, 0, 0, 0, 0);
        Wait(2);
        Assert.Equal(99, Coin - coins);
        coins = Coin;
        // At that rate 900000 would pay 30000, but the pay is capped. The accepted range is 15011
        // to 15999 coins before the 5% best bonus, and the best score is saved under the level's
        // key.
        end.show(900000, 900000, 0, 0, 0, 0, 0);
        Wait(4);
        Assert.InRange(Coin - coins, (int)(15011 * 1.05f), (int)(15999 * 1.05f) + 1);
        Assert.Equal("900000", Saved("BestScore2"));
    }

    [Fact]
    public void APurchaseTakesCoinsOnlyWhenTheyCoverThePrice()
    {
        Start("Coin", "299", "DailyReward", "2099:1:1:0");
        // Buying needs coins at least equal to the price. A price of 300 fails and takes nothing,
        // while 299 succeeds, leaves 0 and updates the label.
        Assert.False(PlayerPersistentData.instance.checkBuy(300));
        Assert.Equal(299, Coin);
        Assert.True(PlayerPersistentData.instance.checkBuy(299));
        Assert.Equal(0, Coin);
        Assert.Equal("0", Text("ShopCoin/Coin"));
    }

    [Fact]
    public void SlowTimeIsSkippedWhenSwitchedOffAndNeverEndsAPause()
    {
        Start("DailyReward", "2099:1:1:0");
        GameTimeManager time = GameTimeManager.instance;
        float heard = -1;
        time.OnGameTimeChange += s => heard = s;
        // With slow on, a call with 0.5 reports 0.2 to listeners.
        time.slowTime(0.5f);
        Assert.Equal(0.2f, heard);
        // Time stays at 0 through the wait after the earlier slow call, so that call does not end
        // the stop.
        time.StopTime();
        Wait(1);
        Assert.Equal(0f, Time.timeScale);
        time.normalTime();
        // With Slow switched off, slowTime leaves the scale at 1 and reports 1.
        PlayerPersistentData.instance.Slow = false;
        time.slowTime(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, heard);
    }
}
