using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using static Build;

/// <summary>
/// The two scenes, built in code (Unity would load them from its scene files), wired as the
/// scripts read them.
/// </summary>
public static class Scenes
{
    public static void Menu()
    {
        GameFlowData data = Add<GameFlowData>("GameFlowData", null);
        data.dollPoolPrefab = Prefabs.Dolls;
        data.vehiclePoolPrefab = Prefabs.Vehicles;
        data.kitPoolPrefab = Prefabs.Kits;
        data.propPoolPrefab = Prefabs.Props;
        data.levelList = Prefabs.Levels;
        Add<PlayerPersistentData>("PlayerPersistentData", null);
        Add<GameTimeManager>("GameTimeManager", null);
        Add<LoadUIAsync>("LoadUIAsync", null);
        Add<GOAD>("GOAD", null);
        Add<GOIAP>("GOIAP", null);

        GameObject ui = Go("MenuUI");
        MenuUIController menu = ui.AddComponent<MenuUIController>();
        MenuMultilang lang = ui.AddComponent<MenuMultilang>();
        menu.menuLang = lang;
        menu.bgMusic = Add<AudioSource>("Music", ui);
        menu.menuPanel = Go("MenuPanel", ui);
        lang.lbtap = Label("TapToStart", menu.menuPanel);
        menu.sprSound = Add<UISprite>("Sound", menu.menuPanel);
        menu.sprSlow = Add<UISprite>("Slow", menu.menuPanel);

        menu.levelPanel = Go("LevelPanel", ui, 0, 0, false);
        lang.lbtitleselectmap = Label("Title", menu.levelPanel);
        GameObject scroll = Go("ScrollView", menu.levelPanel);
        menu.levelScrollview = ScrollView(scroll);
        menu.levelGrid = Add<UIGrid>("Grid", scroll);
        menu.levelItemPrefab = Prefabs.LevelItem;

        menu.loginRewardPanel = Go("LoginRewardPanel", ui, 0, 0, false);
        lang.lbtitledaily = Label("Title", menu.loginRewardPanel);
        menu.listReward = new[] { 100, 150, 200, 300, 500, 1000 };
        menu.listLoginItem = Enumerable.Range(0, 6).Select(i =>
        {
            LoginItem item = Add<LoginItem>("Day" + i, menu.loginRewardPanel);
            Box(item.gameObject, 2, 2);
            item.lbDay = Label("Day", item.gameObject);
            item.lbCoin = Label("Coin", item.gameObject);
            item.sprName = Add<UISprite>("Button", item.gameObject);
            item.menu = menu;
            return item;
        }).ToArray();

        menu.panelAchie = Go("AchievementPanel", ui, 0, 0, false);
        lang.lbtitleachie = Label("Title", menu.panelAchie);
        lang.lbearnedachie = Label("Earned", menu.panelAchie);
        menu.comptetedStats = Label("Stats", menu.panelAchie);
        menu.completedAmount = Add<UI2DSprite>("Bar", menu.panelAchie);
        scroll = Go("ScrollView", menu.panelAchie);
        menu.scrollViewAchie = ScrollView(scroll);
        menu.gridAchie = Add<UIGrid>("Grid", scroll);
        menu.achieItemPrefab = Prefabs.AchievementItem;

        MenuShopUI shop = Add<MenuShopUI>("MenuShop", null);
        shop.menuPanel = menu.menuPanel;
        shop.shopdialog = Go("ShopDialog", shop.gameObject, 0, 0, false);
        shop.buttonsCategory = new[] { "Dolls", "Vehicles", "Kits", "Props" }.Select(n =>
        {
            GameObject b = Go(n, shop.shopdialog);
            Label("Label", b);
            Go("Selected", b);
            Go("Unselected", b);
            return b;
        }).ToArray();
        lang.lbchar = Caption(shop.buttonsCategory[0]);
        lang.lbveh = Caption(shop.buttonsCategory[1]);
        lang.lbkit = Caption(shop.buttonsCategory[2]);
        lang.lbprop = Caption(shop.buttonsCategory[3]);
        scroll = Go("ScrollView", shop.shopdialog);
        ScrollView(scroll);
        shop.grid = Add<UIGrid>("Grid", scroll);
        shop.shopItemUIPrefab = Prefabs.ShopItemMenu;

        lang.lbshopcoin = CoinShop();

        Particles();
        PhysicVisualMenu visual = Add<PhysicVisualMenu>("PhysicVisualMenu", null);
        visual.doll = Object.Instantiate(Prefabs.Dolls[0], visual.transform);
        visual.doll.name = "Doll";
        visual.spawnableVehiclePrefabs = Prefabs.Vehicles.Where(v => !(v is FireworkMissile)).ToArray();
        Ground(visual.gameObject, 0, -20, 400, 4);
        SlowTimeOnHit slow = Add<SlowTimeOnHit>("SlowTimeOnHit", visual.gameObject, -40, -11);
        Box(slow.gameObject, 2, 12, true);
        slow.menuDummy = visual.doll;
    }

    /// <summary>Every doll part shows its hits through it, in the menu's demo too.</summary>
    static GameParticlesManager Particles()
    {
        GameParticlesManager particles = Add<GameParticlesManager>("GameParticles", null);
        particles.bloodParticlePrefab = particles.dustParticlePrefab = particles.gearParticlePrefab = Prefabs.Particle;
        particles.meteorParticle = particles.explodeParticle = particles.exploSmallParticle = Prefabs.Particle;
        return particles;
    }

    static UIScrollView ScrollView(GameObject go)
    {
        go.AddComponent<UIPanel>();
        return go.AddComponent<UIScrollView>();
    }

    /// <summary>The coin balance and its coin packs; returns the coin shop's title label.</summary>
    static UILabel CoinShop()
    {
        ShopCoinUI coins = Add<ShopCoinUI>("ShopCoin", null);
        coins.lbCoin = Label("Coin", coins.gameObject);
        coins.panelShop = Go("CoinPanel", coins.gameObject, 0, 0, false);
        int[] amounts = { 1000, 3000, 6000, 15000, 40000, 100000, 250000, 0 };
        float[] prices = { 0.99f, 1.99f, 2.99f, 4.99f, 9.99f, 19.99f, 39.99f, 2.99f };
        for (int i = 0; i < amounts.Length; i++)
        {
            ShopCoinItem item = Add<ShopCoinItem>("Pack" + i, coins.panelShop);
            item.id = i;
            item.coin = amounts[i];
            item.price = prices[i];
            item.sku = i == 7 ? "removeads" : "coinpack" + i;
            item.lbCoin = Label("Coin", item.gameObject);
            item.lbPrice = Label("Price", item.gameObject);
            item.shopCoinUI = coins;
        }
        return Label("Title", coins.panelShop);
    }

    public static void Gameplay()
    {
        GameObject uis = Go("UIs");
        IngameUIController ingame = Add<IngameUIController>("IngameUI", uis);
        IngameMultilang lang = ingame.gameObject.AddComponent<IngameMultilang>();
        ingame.iMultilang = lang;

        ingame.simulating = Go("Simulating", ingame.gameObject);
        (lang.lbScore, ingame.lbScore) = Pair("Score", ingame.simulating);
        (lang.lbBest, ingame.lbBest) = Pair("Best", ingame.simulating);

        PowerBar bar = Add<PowerBar>("PowerBar", ingame.simulating);
        ingame.pBar = bar;
        bar.imageSprite = Add<UISprite>("Fill", bar.gameObject);
        bar.dismount = Button("Dismount", bar.gameObject);
        bar.reset = Button("Reset", bar.gameObject, false);
        bar.ready = Button("Ready", bar.gameObject, false);
        lang.lbDismount = Caption(bar.dismount);
        lang.lbReset = Caption(bar.reset);
        lang.lbReady = Caption(bar.ready);

        ingame.buttonGrid = Add<UIGrid>("ButtonGrid", ingame.simulating);
        GameObject grid = ingame.buttonGrid.gameObject;
        lang.lbDoll = Caption(Button("Doll", grid));
        lang.lbVehicle = Caption(Button("Vehicle", grid));
        lang.lbKit = Caption(Button("Kit", grid));
        GameObject props = Button("Props", grid);
        lang.lbProps = Caption(props);
        lang.lbPose = Caption(Button("NextPose", grid));
        Button("PrevPose", grid);
        lang.lbPause = Caption(Button("Pause", grid));
        Button("Face", grid);
        Button("FreeCoin", grid);

        ingame.groupBottomSimulating = Go("GroupBottomSimulating", ingame.simulating, 0, 0, false);
        ingame.simulatingGrid = ingame.groupBottomSimulating.AddComponent<UIGrid>();
        GameObject eject = Button("Eject", ingame.groupBottomSimulating, false);
        GameObject useKit = Button("UseKit", ingame.groupBottomSimulating, false);
        lang.lbeject = Caption(eject);
        lang.lbusekit = Caption(useKit);
        ingame.groupBottomPropPlacing = Go("GroupBottomPropPlacing", ingame.simulating, 0, 0, false);
        lang.lbClearProp = Caption(Button("ClearProps", ingame.groupBottomPropPlacing));

        ingame.pause = Go("Pause", ingame.gameObject, 0, 0, false);
        lang.lbResume = Caption(Button("Resume", ingame.pause));
        lang.lbToMenu = Caption(Button("ToMenu", ingame.pause));
        Button("ToLevels", ingame.pause);

        ingame.endgame = Go("Endgame", ingame.gameObject, 0, 0, false);
        EndgameUIController end = ingame.endgame.AddComponent<EndgameUIController>();
        ingame.endgameController = end;
        lang.lbComplete = Label("Title", ingame.endgame);
        (lang.lbcoins, end.coin) = Pair("Coin", ingame.endgame);
        (lang.lbdamage, end.damage) = Pair("Damage", ingame.endgame);
        (lang.lbair, end.air) = Pair("Air", ingame.endgame);
        (lang.lbflip, end.flip) = Pair("Flip", ingame.endgame);
        (lang.lbbone, end.bone) = Pair("Bone", ingame.endgame);
        (lang.lbvehicle, end.vehicle) = Pair("Vehicle", ingame.endgame);
        (lang.lbdis, end.dismember) = Pair("Dismember", ingame.endgame);
        end.x2Group = Go("X2", ingame.endgame, 0, 0, false);
        end.moreCoin = Label("MoreCoin", end.x2Group);
        end.x2Button = Add<TweenScale>("Button", end.x2Group);
        end.x2Button.from = Vector3.zero;
        end.x2Button.duration = 0.3f;
        end.highScoreBonus = Label("HighScore", ingame.endgame).gameObject.AddComponent<TweenAlpha>();
        end.replayButton = Button("Replay", ingame.endgame, false);
        end.tomenuButton = Button("ToLevels", ingame.endgame, false);
        lang.lbagain = Caption(end.replayButton);
        lang.lbtolevel = Caption(end.tomenuButton);

        IngameShopUI shop = Add<IngameShopUI>("IngameShop", uis, 0, 0, false);
        shop.dialog = shop.gameObject;
        shop.lbBanner = Label("Banner", shop.gameObject);
        GameObject scroll = Go("ScrollView", shop.gameObject);
        ScrollView(scroll);
        shop.grid = Add<UIGrid>("Grid", scroll);
        shop.shopItemUIPrefab = Prefabs.ShopItemUI;

        PanelMission mission = Add<PanelMission>("PanelMission", uis, 0, 400);
        mission.tweener = mission.gameObject.AddComponent<TweenPosition>();
        mission.tweener.from = new Vector3(0, 400, 0);
        mission.tweener.to = new Vector3(0, 250, 0);
        mission.tweener.duration = 0.3f;
        mission.lbDesc = Label("Desc", mission.gameObject);
        mission.lbReward = Label("Reward", mission.gameObject);
        mission.tickicon = Go("Tick", mission.gameObject, 0, 0, false);

        GameObject rate = Go("RateDialog", uis, 0, 0, false);
        Button("RateNow", rate);
        Button("RateLater", rate);
        Button("NeverRate", rate);
        UILabel count = Label("Count", uis);
        count.gameObject.AddComponent<TweenScale>().from = Vector3.one * 2;
        count.gameObject.SetActive(false);

        CoinShop();
        Add<GOAD>("GOAD", null);
        Add<GOIAP>("GOIAP", null);

        GameObject cameraObject = Go("MainCamera", (Transform)null, 0, 5);
        cameraObject.transform.position = new Vector3(0, 5, -10);
        cameraObject.tag = "MainCamera";
        Camera cam = cameraObject.AddComponent<Camera>();
        cam.orthographicSize = 10;
        IngameCamera iCamera = cameraObject.AddComponent<IngameCamera>();
        iCamera.cam = cam;
        Add<IngameRaycastProp>("IngameRaycastProp", null).propPlacerMask = 1 << PlacerLayer;
        GameParticlesManager particles = Particles();
        RandomHexagon[] hexagons = Enumerable.Range(1, 3).Select(i =>
        {
            RandomHexagon h = Add<RandomHexagon>("Hexa" + i, null);
            for (int k = 0; k < 3; k++) Add<SpriteRenderer>("Hexagon", h.gameObject);
            return h;
        }).ToArray();
        AudioSource explode = Add<AudioSource>("ExplodeAudio", null);

        GameController gc = Add<GameController>("GameController", null);
        gc.propsButton = props;
        gc.useKitButton = useKit;
        gc.ejectButton = eject;
        gc.iCamera = iCamera;
        iCamera.gc = gc;
        gc.gameParticles = particles;
        gc.hexaLevel1 = hexagons[0];
        gc.hexaLevel2 = hexagons[1];
        gc.hexaLevel3 = hexagons[2];
        gc.explodeAudio = explode;
        gc.UIs = uis;
        gc.pMission = mission;
        gc.rateDialog = rate;
        gc.ingameShopUI = shop;
        gc.lbCount = count;
    }

    /// <summary>A title label "&lt;name&gt;Title" and its value label "&lt;name&gt;".</summary>
    static (UILabel, UILabel) Pair(string name, GameObject parent)
    {
        return (Label(name + "Title", parent), Label(name, parent));
    }

    static UILabel Caption(GameObject button) { return button.transform.GetChild(0).GetComponent<UILabel>(); }
}
