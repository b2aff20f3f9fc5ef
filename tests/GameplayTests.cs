using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The gameplay scene's jobs, one test each.</summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Ends with a slash so each use only appends a child path.
    /// </summary>
    const string Ui = "UIs/IngameUI/Simulating/";

    /// <summary>
    /// Saved values go in as key, value pairs. A DailyReward entry is appended after them so every
    /// round opens with the same stored reward slot. Any DailyReward pair passed in is therefore
    /// overridden.
    /// </summary>
    void Open(int level, params string[] saved)
    {
        Start(saved.Concat(new[] { "DailyReward", "2099:1:1:0" }).ToArray());
        Play(level);
    }

    [Fact]
    public void ARoundStartsWithTheDollAtItsSpawnAndTheReadyUI()
    {
        Open(1);
        Assert.Equal(GAMESTATE.PREGAME_READY, Game.State);
        Assert.Equal("Level1(Clone)", Game.currentLevel.name);
        Assert.Equal(new Vector3(0, 2.8f, 0), Doll.transform.position);
        Assert.True(Doll.getPart("Hip").rigidbody.isKinematic);
        Assert.True(Active(Bar + "/Dismount"));
        Assert.False(Active(Bar + "/Reset"));
        Assert.False(Active(Bar + "/Ready"));
        Assert.True(Active(Ui + "ButtonGrid/Props"));
        Assert.Equal("Score:", Text(Ui + "ScoreTitle"));
        Assert.Equal("0", Text(Ui + "Score"));
        Assert.Equal("Dismount", Text(Bar + "/Dismount/Label"));
        Assert.Equal("Next pose", Text(Ui + "ButtonGrid/NextPose/Label"));
        Assert.Equal("Score more than 1000 points 2 times (0/2)", Text("UIs/PanelMission/Desc"));
        Assert.Equal("Reward:Pinwheel", Text("UIs/PanelMission/Reward"));
        Assert.False(Active("UIs/PanelMission/Tick"));
        // The mission panel slides into place, so its position is only checked after half a
        // second.
        Wait(0.5f);
        Assert.Equal(new Vector3(0, 250, 0), Find("UIs/PanelMission").transform.localPosition);
    }

    [Fact]
    public void DismountLaunchesTheDollWithTheBarsValueAndScores()
    {
        Open(2);
        // Holding the bar for 0.3 s should leave the power fill between 0.4 and 0.6. A change to
        // the bar's fill speed moves this range.
        Call(Bar, "dismountDown");
        Wait(0.3f);
        float fill = Find(Bar + "/Fill").GetComponent<UISprite>().fillAmount;
        Assert.InRange(fill, 0.4f, 0.6f);
        Call(Bar, "dismountUp");
        Assert.Equal(GAMESTATE.SIMULATING, Game.State);
        Assert.False(Active(Bar + "/Dismount"));
        Assert.True(Active(Ui + "GroupBottomSimulating"));
        Rigidbody hip = Doll.getPart("Hip").rigidbody;
        Assert.False(hip.isKinematic);
        Assert.True(hip.velocity.x > 3);

        Wait(2.5f);
        Score score = Game.score;
        Assert.True(score.airScore >= 100);
        Assert.True(score.damageScore > 0);
        // The shown total must equal the sum of all six score types. A type that is added to its
        // own field but not to the total fails here.
        Assert.Equal(score.damageScore + score.airScore + score.flipScore + score.boneBreakScore + score.vehicleScore + score.dismemberScore, score.totalScore);
        Assert.Equal(score.totalScore.ToString(), Text(Ui + "Score"));
    }

    [Fact]
    public void TheRoundEndsWithACountdownAndPaysCoinsForTheScore()
    {
        Open(1);
        Dismount(0.5f);
        string[] counted = new string[4];
        // Capped at 1200 frames so a round that never ends fails instead of hanging. Each shown
        // number goes into the slot of its own value, so a number that lasts many frames is still
        // recorded once. Text that is not a number lands in slot 0. A number above 3 overruns the
        // array.
        for (int i = 0; i < 1200 && Game.State != GAMESTATE.POSTGAME; i++)
        {
            Engine.RunFrame();
            if (Active("UIs/Count")) counted[int.TryParse(Text("UIs/Count"), out int n) ? n : 0] = Text("UIs/Count");
        }
        // Slot 0 holding an empty string means the countdown label was also seen blank.
        Assert.Equal(new[] { "", "1", "2", "3" }, counted);
        Assert.Equal(GAMESTATE.POSTGAME, Game.State);
        Assert.True(Active("UIs/IngameUI/Endgame"));
        Assert.False(Active(Ui + "PowerBar"));
        long total = Game.score.totalScore;
        // The coin count-up needs time to reach its final value.
        Wait(3);
        // The same coin formula the endgame uses: one coin per 30 points, plus 5% that is at least
        // 1 and at most the base. For example, 3000 points gives 100 + 5 = 105.
        int earned = (int)(total / 30f);
        earned += Mathf.Clamp((int)(earned * 0.05f), 1, earned);
        Assert.Equal(earned.ToString(), Text("UIs/IngameUI/Endgame/Coin"));
        Assert.Equal(Game.score.damageScore.ToString(), Text("UIs/IngameUI/Endgame/Damage"));
        Assert.Equal(earned, Coin);
        // The best score is stored per level, so level 1 writes BestScore1.
        Assert.Equal(total.ToString(), Saved("BestScore1"));
        Assert.Equal(total.ToString(), Text(Ui + "Best"));
        // Achievement values are "amount:state". One dismount has been counted, and state 0 is not
        // yet reached.
        Assert.Equal("1:0", Saved("achie0"));
        // The mission key is written only when the round scored strictly above 1000.
        Assert.Equal(total > 1000 ? "1" : null, Saved("UnlockMission:KIT:2"));
        Assert.True(Active("UIs/IngameUI/Endgame/Replay"));
        Assert.True(Active("UIs/IngameUI/Endgame/ToLevels"));
        Assert.False(Active("UIs/RateDialog"));

        // Nine more ended rounds make ten. The rate dialog must not show before the last of them.
        for (int round = 2; round <= 10; round++)
        {
            Call("GameController", "resetSimulate");
            Game.endGame();
        }
        Assert.True(Active("UIs/RateDialog"));
        Call("GameController", "RateNow");
        Assert.False(Active("UIs/RateDialog"));
        Assert.Equal("1", Saved("RateTheGame"));
    }

    [Fact]
    public void TheCoinsOfARoundAreDoubledThroughARewardedAd()
    {
        Open(0);
        Dismount(0.4f);
        // 9000 extra damage gives at least 300 base coins, which keeps the pay above 250 and the
        // X2 offer visible.
        Game.score.addScore(9000, SCORE_TYPE.DAMAGE);
        WaitForEnd();
        Wait(4);
        int earned = Coin;
        Assert.True(earned > 250);
        Assert.True(Active("UIs/IngameUI/Endgame/X2"));
        Assert.Equal("+" + earned, Text("UIs/IngameUI/Endgame/X2/MoreCoin"));
        Call("UIs/IngameUI/Endgame", "X2Coin");
        Assert.Equal(2 * earned, Coin);
        Assert.False(Active("UIs/IngameUI/Endgame/X2"));
    }

    [Fact]
    public void ResetReplaysTheRoundFromTheButtonTheKeyAndTheInterstitialButton()
    {
        Open(0);
        Dismount(0.5f);
        Wait(1);
        Doll first = Doll;
        Call(Bar, "resetDismount");
        Assert.Equal(GAMESTATE.PREGAME_READY, Game.State);
        // A destroyed Unity object tests as false, so this checks that reset replaced the doll
        // rather than moving it.
        Assert.False(first);
        Assert.Equal(new Vector3(0, 2.8f, 0), Doll.transform.position);
        Assert.Equal(0, Game.score.totalScore);
        Assert.Equal("0", Text(Ui + "Score"));

        Dismount(0.5f);
        // The D key resets the same way as the reset button.
        Key(KeyCode.D);
        Assert.Equal(GAMESTATE.PREGAME_READY, Game.State);
        Assert.True(Doll.getPart("Hip").rigidbody.isKinematic);

        Dismount(0.5f);
        WaitForEnd();
        // The reset button on the end screen must also clear the countdown and bring back the
        // dismount button.
        Call("GameController", "ClickResetSimulate");
        Assert.Equal(GAMESTATE.PREGAME_READY, Game.State);
        Assert.False(Active("UIs/Count"));
        Assert.True(Active(Bar + "/Dismount"));
    }

    [Fact]
    public void TheIngameShopUsesOwnedItemsAndBuysLockedOnes()
    {
        // With 250 coins, kit 2 costs more than the player has and kit 1 costs exactly 200.
        Open(0, "Coin", "250");
        Call("GameController", "selectVehicles");
        Assert.Equal("Select vehicle", Text("UIs/IngameShop/Banner"));
        Assert.Equal("None", Text(ShopGrid + "0/Name"));
        Call(ShopGrid + "1", "clickItem");
        Assert.False(Active("UIs/IngameShop"));
        Assert.Equal("Vehicle", Game.currentVehicle.name);
        Assert.Equal("Bicycle0", Doll.GetComponent<Animator>().playedState);

        Call("GameController", "selectKits");
        Assert.Equal(4, Find("UIs/IngameShop/ScrollView/Grid").transform.childCount);
        // Too few coins opens the coin shop and charges nothing.
        Call(ShopGrid + "2", "clickItem");
        Assert.True(Active("ShopCoin/CoinPanel"));
        Assert.Equal(250, Coin);
        Call(ShopGrid + "1", "clickItem");
        Assert.Equal(50, Coin);
        Assert.False(Active(ShopGrid + "1/Locker"));
        Assert.Null(Object.FindObjectOfType<Bomb>());
        // A second click on an owned kit uses it instead of buying it again.
        Call(ShopGrid + "1", "clickItem");
        Assert.NotNull(Object.FindObjectOfType<Bomb>());

        Call("GameController", "selectDolls");
        Assert.Equal("Dummy", Text(ShopGrid + "0/Name"));
        // The first click only saves the doll as owned. The second click creates it at the spawn
        // point.
        Call(ShopGrid + "0", "clickItem");
        Assert.Equal("1", Saved("DOLL0"));
        Call(ShopGrid + "0", "clickItem");
        Assert.Equal(0, Doll.id);
        Assert.Equal(new Vector3(0, 2.8f, 0), Doll.transform.position);
    }

    [Fact]
    public void PosesStepForwardAndBackAndWrapAround()
    {
        Open(0);
        Animator anim = Doll.GetComponent<Animator>();
        Assert.Equal("NoVehicle0", anim.playedState);
        // There are three poses. Stepping past the last one wraps to the first, and stepping back
        // from the first wraps to the last.
        Call("GameController", "nextPose");
        Call("GameController", "nextPose");
        Assert.Equal("NoVehicle2", anim.playedState);
        Call("GameController", "nextPose");
        Assert.Equal("NoVehicle0", anim.playedState);
        Call("GameController", "prevPose");
        Assert.Equal("NoVehicle2", anim.playedState);
        // The chosen pose survives a reset.
        Call("GameController", "resetSimulate");
        Assert.Equal("NoVehicle2", Doll.GetComponent<Animator>().playedState);
    }

    [Fact]
    public void AVehicleCarriesTheHoldingDollUntilItEjects()
    {
        Open(0);
        Game.createVehicle(0);
        // A static collider with no body beside the hands: the holders pass it for the vehicle.
        Find("Level0(Clone)/Saw").transform.position = new Vector3(-2.6f, 3.6f, 0);
        Dismount(0.5f);
        Assert.True(Game.currentVehicle.GetComponentsInChildren<HingeJoint>().All(h => h.useMotor));
        // Both hands are joined to the vehicle.
        Assert.Equal(2, Doll.GetComponentsInChildren<FixedJoint>().Length);
        Assert.True(Active(Ui + "GroupBottomSimulating/Eject"));
        Assert.True(Game.currentVehicle.engineAudio.isPlaying);
        Wait(1);
        Transform body = Game.currentVehicle.transform.GetChild(0);
        Assert.True(body.position.x > 2);
        Assert.True(Mathf.Abs(Doll.getPart("LeftHand").transform.position.x - body.position.x) < 2);

        // Ejecting removes the hand joints, throws the doll upward and stops the engine sound.
        Key(KeyCode.E);
        Wait(0.05f);
        Assert.Empty(Doll.GetComponentsInChildren<FixedJoint>());
        Assert.True(Doll.getPart("Hip").rigidbody.velocity.y > 5);
        Assert.False(Active(Ui + "GroupBottomSimulating/Eject"));
        Assert.False(Game.currentVehicle.engineAudio.isPlaying);
    }

    [Fact]
    public void KitsActWhenUsedFromTheButtonOrTheKey()
    {
        // Kits 0 and 2 are saved as owned so they can be created without buying.
        Open(2, "KIT0", "1", "KIT2", "1");
        Game.createKit(2);
        Dismount(0.5f);
        PinWheel pin = Object.FindObjectOfType<PinWheel>();
        Assert.True(Active(Ui + "GroupBottomSimulating/UseKit"));
        Key(KeyCode.R);
        Assert.Equal(2, pin.useCount);
        Assert.True(pin.fan.activeSelf);
        // The fan turns itself off on a timer shorter than 1.6 s.
        Wait(1.6f);
        Assert.False(pin.fan.activeSelf);

        Call("GameController", "resetSimulate");
        Game.createKit(0);
        Dismount(0.5f);
        Wait(0.2f);
        Call("GameController", "UseKit");
        // A bomb used from the button explodes at once and shakes the camera. Its button is hidden
        // afterwards.
        Assert.Null(Object.FindObjectOfType<Bomb>());
        Assert.False(Active(Ui + "GroupBottomSimulating/UseKit"));
        Assert.True(Field<float>(Game.iCamera, "_shakeStrength") > 0);

        // A bomb that meets ground with no body goes off with its own speed.
        Call("GameController", "resetSimulate");
        Game.createKit(0);
        Dismount(0.5f);
        Wait(0.2f);
        Vector3 at = Object.FindObjectOfType<Bomb>().transform.position;
        // The rock has no parent and no rigidbody, only a Ground component, so the bomb's
        // explosion must rely on its own velocity.
        Build.Box(Build.Go("Rock", (Transform)null, at.x, at.y), 1, 1).gameObject.AddComponent<Ground>();
        Wait(0.1f);
        Assert.Null(Object.FindObjectOfType<Bomb>());
        // Any exception logged during the explosion fails the test.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PropsArePlacedOnTappedPlacersClearedAndPlacedAgainOnReset()
    {
        Open(0, "Coin", "100");
        Call("GameController", "selectProps");
        Assert.Equal(GAMESTATE.PREGAME_PROPS, Game.State);
        Assert.True(Active("Level0(Clone)/PropPlacer"));
        Assert.True(Active(Bar + "/Ready"));
        Assert.True(Active(Ui + "GroupBottomPropPlacing"));
        Wait(0.1f);
        Camera cam = Camera.main;
        Vector3 placer = Find("Level0(Clone)/PropPlacer").transform.position;
        // World units per screen pixel when the orthographic half-height spans 360 pixels around
        // the centre at (640, 360). For example, a size of 18 gives 0.05, so a placer 2 units
        // right of the camera is tapped at x = 680.
        float unit = cam.orthographicSize / 360f;
        Program.Run("tap " + (640 + (placer.x - cam.transform.position.x) / unit) + " " + (360 + (placer.y - cam.transform.position.y) / unit));
        Call("IngameRaycastProp", "InteractScreen");
        Assert.Equal("Select prop", Text("UIs/IngameShop/Banner"));
        // The first click buys the prop for all 100 coins. The second click places it on the
        // tapped placer.
        Call(ShopGrid + "1", "clickItem");
        Call(ShopGrid + "1", "clickItem");
        Assert.Equal(0, Coin);
        ArrowTurret turret = Object.FindObjectOfType<ArrowTurret>();
        Assert.Equal(placer, turret.transform.position);

        Call(Bar, "readyDismount");
        Assert.Equal(GAMESTATE.PREGAME_READY, Game.State);
        Assert.False(Active("Level0(Clone)/PropPlacer"));
        // The turret's arrows push the doll back against the level's left wall, and the round ends.
        Dismount(0.5f);
        // The arrows hold the doll in place, so the round needs longer than the default wait to
        // end.
        WaitForEnd(20);
        Assert.Equal(GAMESTATE.POSTGAME, Game.State);
        Call("GameController", "resetSimulate");
        ArrowTurret again = Object.FindObjectOfType<ArrowTurret>();
        // Reset destroys the old turret and builds a new one on the same placer.
        Assert.False(turret);
        Assert.Equal(placer, again.transform.position);

        Call("GameController", "ClearProps");
        Assert.Null(Object.FindObjectOfType<ArrowTurret>());
    }

    [Fact]
    public void PauseStopsTimeAndResumeOrLeavingGoesOn()
    {
        Open(0);
        Dismount(0.5f);
        Call("GameController", "pauseGame");
        Assert.Equal(GAMESTATE.PAUSE, Game.State);
        // With time scale 0 the doll must not move during the wait.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("UIs/IngameUI/Pause"));
        Assert.Equal("Resume", Text("UIs/IngameUI/Pause/Resume/Label"));
        Vector3 hip = Doll.getPart("Hip").transform.position;
        Wait(1);
        Assert.Equal(hip, Doll.getPart("Hip").transform.position);
        Call("GameController", "resumeGame");
        Assert.Equal(GAMESTATE.SIMULATING, Game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("UIs/IngameUI/Pause"));

        Call("GameController", "pauseGame");
        Call("GameController", "toLevels");
        // Leaving from the pause must restore normal time before the menu runs.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("MenuUI/LevelPanel"));
        Play(0);
        Call("GameController", "toMenu");
        Assert.True(Active("MenuUI/MenuPanel"));
        Assert.False(Active("MenuUI/LevelPanel"));
        // Coming back to the menu must not leave a second copy of the flow data.
        Assert.Single(Object.FindObjectsOfType<GameFlowData>());
    }

    [Fact]
    public void ACoreBoneBreakSlowsTimeWhenTheSettingIsOnAndFlashesTheBone()
    {
        Open(0);
        Dismount(0.5f);
        DollPart head = Doll.getPart("Head");
        GameObject bone = head.transform.Cast<Transform>().First(t => t.name == "bone").gameObject;
        head.Damage(50, head.transform.position);
        // 0.004 is the normal 0.02 step scaled by the 0.2 time scale, which keeps physics steps
        // per game second the same.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(0.004f, Time.fixedDeltaTime, 5);
        Assert.True(bone.activeSelf);
        Assert.Contains("Head", Doll.listBreakPart);
        Wait(0.6f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 5);

        Call("GameController", "resetSimulate");
        // With slow motion switched off, time must stay at full speed. The bone flash is still
        // checked on its own.
        PlayerPersistentData.instance.Slow = false;
        Dismount(0.5f);
        head = Doll.getPart("Head");
        bone = head.transform.Cast<Transform>().First(t => t.name == "bone").gameObject;
        head.Damage(50, Vector3.zero);
        Assert.Equal(1f, Time.timeScale);
        Wait(0.4f);
        head.showBone();
        Wait(0.3f);
        Assert.True(bone.activeSelf);
        Wait(0.3f);
        Assert.False(bone.activeSelf);
    }

    [Fact]
    public void TheCameraFollowsTheDollFramesThePlacersAndShakes()
    {
        Open(0);
        Wait(1);
        // The placer view checks its size to two decimals, so this size is also exact.
        Assert.Equal(10.5f, Camera.main.orthographicSize, 1);
        Dismount(0.6f);
        Wait(1);
        Transform cam = Game.iCamera.transform;
        // The camera keeps within 2 units of the followed part and never zooms in below size 3.5.
        Assert.True(Mathf.Abs(cam.position.x - Doll.transformToFollow.position.x) < 2);
        Assert.Equal(-10f, cam.position.z);
        Assert.True(Camera.main.orthographicSize >= 3.5f);

        Call("GameController", "resetSimulate");
        Call("GameController", "selectProps");
        Wait(0.2f);
        Assert.Equal(new Vector3(22, 3, -10), cam.position);
        Assert.Equal(28.05f, Camera.main.orthographicSize, 2);

        Call("GameController", "readySimulate");
        Game.iCamera.Shake(0.5f, 1);
        Wait(0.1f);
        // A shake of 0.5 s at strength 1 must end at exactly 0.
        Assert.Equal(1f, Field<float>(Game.iCamera, "_shakeStrength"));
        Wait(0.5f);
        Assert.Equal(0f, Field<float>(Game.iCamera, "_shakeStrength"));
    }

    [Fact]
    public void TheSKeyHidesTheUIUntilTheNextRound()
    {
        Open(0);
        // The hidden UI stays hidden until the next round resets it.
        Key(KeyCode.S);
        Assert.False(Find("UIs").activeSelf);
        Assert.False(Find("ShopCoin").activeSelf);
        Call("GameController", "resetSimulate");
        Assert.True(Find("UIs").activeSelf);
        Assert.True(Find("ShopCoin").activeSelf);
    }

    [Fact]
    public void FaceCapturePutsTheCameraPictureOnTheDollAndKeepsItOnNewDolls()
    {
        Open(0);
        Assert.False(Doll.dollCustomFace.activeSelf);
        Call("UIs/IngameUI", "FaceCapture");
        Assert.True(Doll.dollCustomFace.activeSelf);
        WebCamTexture picture = Doll.dollCustomFace.GetComponent<UnityEngine.UI.RawImage>().texture as WebCamTexture;
        Assert.True(picture.isPlaying);
        // The face image keeps the camera picture's 1280 by 720 aspect.
        Assert.Equal(1280f / 720f, Doll.dollCustomFace.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio);
        Game.createDoll(1);
        Assert.True(Doll.dollCustomFace.activeSelf);
        // A newly created doll reuses the same camera texture rather than opening a new one.
        Assert.Same(picture, Doll.dollCustomFace.GetComponent<UnityEngine.UI.RawImage>().texture);
    }

    [Fact]
    public void WatchingAnAdInARoundGivesFreeCoins()
    {
        Open(0, "Coin", "7");
        Call("UIs/IngameUI", "WatchAdsFreeCoin");
        // The ad reward lies between 200 and 999 coins, so starting from 7 gives 207 to 1006.
        Assert.InRange(Coin, 207, 1006);
        Assert.Equal(Coin.ToString(), Text("ShopCoin/Coin"));
    }
}
