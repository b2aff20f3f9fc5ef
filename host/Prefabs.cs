using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The prefabs, built once as assets (Unity would load them from its asset files). Art is blank.
/// </summary>
public static class Prefabs
{
    public static Doll[] Dolls;
    public static Vehicle[] Vehicles;
    public static Kit[] Kits;
    public static Prop[] Props;
    public static Level[] Levels;
    public static LevelItemUI LevelItem;
    public static AchievementItem AchievementItem;
    public static ShopItemMenu ShopItemMenu;
    public static ShopItemUI ShopItemUI;
    public static GameObject Particle, DollAudio, VehicleAudio, Meteor;
    public static Arrow Arrow;
    public static ExplodingBlade Blade;

    public static void BuildAll()
    {
        Engine.BuildAsset(() =>
        {
            Particle = Go("Particle");
            DollAudio = Go("DollAudio");
            Add<AudioSource>("Hit", DollAudio);
            Add<AudioSource>("BoneBreak", DollAudio);
            VehicleAudio = Go("VehicleAudio");
            Add<AudioSource>("Hit", VehicleAudio);
            Add<AudioSource>("Crash", VehicleAudio);
            Dolls = new[] { MakeDoll(0, 0, "Dummy", new Color(1, 0.8f, 0.6f), new Color(0.9f, 0.7f, 0.5f)),
                MakeDoll(1, 500, "Crash Test", new Color(1, 0.9f, 0.2f), new Color(0.2f, 0.2f, 0.2f)) };
            Vehicles = new Vehicle[] { MakeBicycle(), MakeCanon(), MakeBall(), MakeUFO(), MakeFirework() };
            Kits = new Kit[] { MakeBomb(), MakeMissile(), MakePinWheel() };
            MakeProjectiles();
            Props = new Prop[] { MakeArrowTurret(), MakeBladeTurret(), MakeBoxing(), MakeSteam(), MakeSawProp(), MakeExplosiveProp(), MakeBouncer() };
            Levels = new[] { MakeLevel(0, 0, "Playground", l => { TrapArrowShower(l, 22); TrapSaw(l, 42); }, null),
                MakeLevel(1, 0, "Factory", l => { TrapPiston(l, 38); TrapExplosive(l, 33); },
                    new UnlockMission { missionType = MissionType.Score, amount = 1000, requireTime = 2, unlockType = SHOP_TYPE.KIT, unlockSID = 2 }),
                MakeLevel(2, 0, "Meteor Field", l => TrapMeteors(l), null),
                MakeLevel(3, 2000, "Danger Zone", l => { TrapArrowShower(l, 22); TrapExplosive(l, 33); TrapPiston(l, 38); TrapSaw(l, 45); }, null) };
            MakeItems();
            return Particle;
        });
    }

    static void Item(InstantiateObject item, int id, int price, string name)
    {
        item.id = id;
        item.price = price;
        item.itemName = name;
    }

    // ---- dolls ----
    static Doll MakeDoll(int id, int price, string itemName, Color main, Color alter)
    {
        GameObject root = Go("Doll");
        Doll doll = root.AddComponent<Doll>();
        root.AddComponent<Animator>();
        root.AddComponent<DollAnima>();
        Item(doll, id, price, itemName);
        GameObject hip = Part(root, "Hip", null, 0, 0, 1f, 0.8f);
        GameObject spine = Part(root, "Spine", hip, 0, 0.8f, 0.9f, 0.8f);
        GameObject chest = Part(root, "Chest", spine, 0, 1.65f, 1f, 0.9f);
        GameObject head = Part(root, "Head", chest, 0, 2.6f, 0.8f, 0.8f);
        GameObject leftHand = Part(root, "LeftHand", Part(root, "LeftArm", chest, 0.25f, 1.35f, 0.35f, 1f), 0.25f, 0.45f, 0.3f, 0.8f);
        GameObject rightHand = Part(root, "RightHand", Part(root, "RightArm", chest, -0.25f, 1.35f, 0.35f, 1f), -0.25f, 0.45f, 0.3f, 0.8f);
        Part(root, "LeftFoot", Part(root, "LeftKnee", Part(root, "LeftLeg", hip, 0.2f, -0.85f, 0.4f, 0.9f), 0.2f, -1.8f, 0.35f, 1f), 0.35f, -2.45f, 0.6f, 0.3f);
        Part(root, "RightFoot", Part(root, "RightKnee", Part(root, "RightLeg", hip, -0.2f, -0.85f, 0.4f, 0.9f), -0.2f, -1.8f, 0.35f, 1f), -0.05f, -2.45f, 0.6f, 0.3f);
        doll.mainColor = main;
        doll.alterColor = alter;
        doll.partBreakForce = 20;
        doll.partJointBreakForce = 3000;
        doll.minDamage = 3;
        doll.pushForce = 80;
        doll.pushStart = Go("PushStart", root, -0.6f, 0.2f).transform;
        doll.pushEnd = Go("PushEnd", root, 1.4f, 1.2f).transform;
        doll.Holders = new[] { Go("Holder", leftHand, 0, -0.35f).transform, Go("Holder", rightHand, 0, -0.35f).transform };
        doll.scream = Add<AudioSource>("Scream", root);
        doll.ouch = Add<AudioSource>("Ouch", root);
        doll.screamClip = Clip("scream");
        doll.ouchClip = Clip("ouch");
        doll.flyDownPhaseTime = 0.6f;
        doll.springForce = 100;
        doll.groundLayer = 1 << GroundLayer;
        doll.holderBreakForce = 4000;
        GameObject face = Go("CustomFace", head, 0, 0, false);
        SetField(doll, "dollFace", face.AddComponent<RawImage>());
        face.AddComponent<AspectRatioFitter>();
        doll.dollCustomFace = face;
        doll.bloodPrefab = Particle;
        doll.bloodTearPrefab = Particle;
        doll.dollAudioPrefab = DollAudio;
        return doll;
    }
    /// <summary>A part at (x, y) from the hip: body, box, hinge to its parent part, then its sprite, bone sprite and tear point.</summary>
    static GameObject Part(GameObject root, string name, GameObject parent, float x, float y, float w, float h)
    {
        GameObject go = Go(name, parent ?? root);
        go.transform.position = new Vector3(x, y, 0);
        Body(go, true, 2);
        Box(go, w, h);
        if (parent != null) go.AddComponent<HingeJoint>().connectedBody = parent.GetComponent<Rigidbody>();
        Add<SpriteRenderer>("sprite", go);
        Add<SpriteRenderer>("bone", go, 0, 0, false);
        Go("tear", go, 0, h * 0.5f);
        return go;
    }

    // ---- vehicles ----
    static T NewVehicle<T>(int id, int price, string name, string prefix) where T : Vehicle
    {
        T v = Go(name.Replace(" ", "")).AddComponent<T>();
        Item(v, id, price, name);
        v.prefix = prefix;
        v.breakForce = 20000;
        v.breakTorque = 20000;
        v.vehicleEngine = Clip("engine");
        v.vehicleAudioPrefab = VehicleAudio;
        return v;
    }
    static GameObject VehiclePart(Vehicle v, string name, Transform parent, float x, float y, float w, float h, float mass)
    {
        GameObject go = Go(name, parent ?? v.transform, x, y);
        Body(go, true, mass);
        Box(go, w, h);
        Add<SpriteRenderer>("sprite", go);
        return go;
    }
    static Vehicle MakeBicycle()
    {
        Vehicle v = NewVehicle<Vehicle>(0, 0, "Bicycle", "Bicycle");
        GameObject body = VehiclePart(v, "Body", null, 0, -1.2f, 3.5f, 0.8f, 5);
        body.AddComponent<AudioSource>();
        foreach (float x in new[] { -1.3f, 1.3f })
        {
            GameObject wheel = VehiclePart(v, "Wheel", body.transform, x, -1f, 1.2f, 1.2f, 1);
            wheel.AddComponent<HingeJoint>().connectedBody = body.GetComponent<Rigidbody>();
        }
        v.targetVelocity = -1000;
        v.force = 800;
        return v;
    }
    static Vehicle MakeCanon()
    {
        Canon v = NewVehicle<Canon>(1, 300, "Cannon", "Cannon");
        GameObject barrel = VehiclePart(v, "Barrel", null, -3.5f, -1.8f, 1.5f, 2f, 10);
        v.shootAudio = barrel.AddComponent<AudioSource>();
        v.shootForce = 400;
        return v;
    }
    static Vehicle MakeBall()
    {
        BouncyBall v = NewVehicle<BouncyBall>(2, 400, "Bouncy Ball", "Ball");
        VehiclePart(v, "Ball", null, 0, -1.7f, 2f, 2f, 3);
        return v;
    }
    static Vehicle MakeUFO()
    {
        UFO v = NewVehicle<UFO>(3, 600, "UFO", "UFO");
        VehiclePart(v, "Saucer", null, 0, -1.5f, 4f, 1.5f, 5).AddComponent<AudioSource>();
        v.flyForce = 50000;
        v.flyTime = 3;
        return v;
    }
    static Vehicle MakeFirework()
    {
        FireworkMissile v = NewVehicle<FireworkMissile>(4, 800, "Firework", "FireworksMissile");
        GameObject rocket = VehiclePart(v, "Rocket", null, 0, -1.5f, 3f, 0.8f, 3);
        v.explo = ExplosiveOn(rocket, 15, 60, 6);
        v.startpush = Go("StartPush", rocket, 1.5f, 0.3f).transform;
        v.endpush = Go("EndPush", rocket, -1.5f, 0).transform;
        v.launchDuration = 1.5f;
        v.launchForce = 250;
        return v;
    }
    static Explosive ExplosiveOn(GameObject go, float trigger, float force, float radius)
    {
        Explosive e = go.AddComponent<Explosive>();
        e.triggerForce = trigger;
        e.blowForce = force;
        e.blowRadius = radius;
        e.shakeDuration = 0.5f;
        e.explosionClip = Clip("explosion");
        return e;
    }

    // ---- kits ----
    static T NewKit<T>(int id, int price, string name, int uses) where T : Kit
    {
        GameObject go = Go(name.Replace(" ", ""));
        T kit = go.AddComponent<T>();
        Item(kit, id, price, name);
        Body(go, true);
        Box(go, 0.6f, 0.6f);
        kit.partToAttach = "Head";
        kit.localAttachPosition = new Vector3(0, 1, 0);
        kit.useCount = uses;
        kit.canUse = true;
        return kit;
    }
    static Kit MakeBomb()
    {
        Bomb bomb = NewKit<Bomb>(0, 200, "Bomb", 1);
        bomb.triggerForce = 12;
        bomb.blowForce = 40;
        bomb.blowRadius = 5;
        bomb.shakeDuration = 0.5f;
        bomb.explosionClip = Clip("explosion");
        return bomb;
    }
    static Kit MakeMissile()
    {
        Missile missile = NewKit<Missile>(1, 400, "Missile", 1);
        missile.trailRenderer = Add<TrailRenderer>("Trail", missile.gameObject, 0, 0, false);
        missile.launchDuration = 1;
        missile.launchForce = 600;
        missile.blowForce = 30;
        missile.blowRadius = 5;
        missile.shakeDuration = 0.5f;
        return missile;
    }
    static Kit MakePinWheel()
    {
        PinWheel pin = NewKit<PinWheel>(2, 300, "Pinwheel", 3);
        pin.fan = Go("Fan", pin.gameObject, 0, 0, false);
        pin.launchDuration = 1.5f;
        pin.launchForce = 500;
        return pin;
    }

    // ---- props and traps ----
    static void MakeProjectiles()
    {
        GameObject arrow = Go("Arrow");
        Arrow = arrow.AddComponent<Arrow>();
        Body(arrow, true, 0.5f).useGravity = false;
        Box(arrow, 0.8f, 0.15f, true);
        Arrow.speed = 40;
        Arrow.shootClip = Clip("shoot");
        Arrow.hitClip = Clip("hit");
        GameObject blade = Go("Blade");
        Blade = blade.AddComponent<ExplodingBlade>();
        Body(blade, true, 0.5f).useGravity = false;
        Box(blade, 0.6f, 0.6f, true);
        Blade.speed = 30;
        Blade.triggerForce = 1000;
        Blade.blowForce = 40;
        Blade.blowRadius = 4;
        Blade.shakeDuration = 0.3f;
        Blade.explosionClip = Clip("explosion");
        Meteor = Go("Meteor");
        Meteor m = Meteor.AddComponent<Meteor>();
        m.blowForce = 40;
        m.blowRadius = 6;
        m.shakeDuration = 0.5f;
        m.explosionClip = Clip("explosion");
        Body(Meteor, false, 2);
        Box(Meteor, 1.5f, 1.5f);
    }
    static T NewProp<T>(int id, int price, string name) where T : Prop
    {
        T prop = Go(name.Replace(" ", "")).AddComponent<T>();
        Item(prop, id, price, name);
        return prop;
    }
    /// <summary>A turret: a wide trigger, an aimer turning its barrel, and what it shoots.</summary>
    static T Turret<T>(int id, int price, string name, Object projectile, float delay) where T : Prop
    {
        T turret = NewProp<T>(id, price, name);
        Box(turret.gameObject, 16, 16, true);
        Transform aimer = Go("Aimer", turret.gameObject).transform;
        SetField(turret, "aimer", aimer);
        SetField(turret, "barrel", Go("Barrel", aimer, 1, 0).transform);
        SetField(turret, "arrowPrefab", projectile);
        SetField(turret, "delayShoot", delay);
        return turret;
    }
    static Prop MakeArrowTurret() { return Turret<ArrowTurret>(0, 100, "Arrow Turret", Arrow, 0.15f); }
    static Prop MakeBladeTurret()
    {
        BladeTurret turret = Turret<BladeTurret>(1, 300, "Blade Turret", Blade, 0.3f);
        turret.arrowCount = 3;
        return turret;
    }
    static Prop MakeBoxing()
    {
        Boxing boxing = NewProp<Boxing>(2, 200, "Boxing Glove");
        Box(boxing.gameObject, 2, 2);
        boxing.glove = Add<TweenPosition>("Glove", boxing.gameObject);
        boxing.glove.to = new Vector3(1.5f, 0, 0);
        boxing.glove.duration = 0.2f;
        boxing.punchForce = 60;
        return boxing;
    }
    static Prop MakeSteam()
    {
        Steam steam = NewProp<Steam>(3, 150, "Steam");
        Box(steam.gameObject, 3, 10, true, 0, 5);
        steam.windForce = 40;
        return steam;
    }
    static Prop MakeSawProp()
    {
        Prop prop = NewProp<Prop>(4, 250, "Saw");
        SawOn(prop.gameObject);
        return prop;
    }
    static Prop MakeExplosiveProp()
    {
        Prop prop = NewProp<Prop>(5, 200, "Explosive Barrel");
        Box(prop.gameObject, 1, 1.6f);
        ExplosiveOn(prop.gameObject, 8, 50, 6);
        return prop;
    }
    static Prop MakeBouncer()
    {
        Prop prop = NewProp<Prop>(6, 100, "Bouncer");
        Box(prop.gameObject, 2, 1);
        prop.gameObject.AddComponent<BounceWhenHit>().force = 40;
        return prop;
    }
    static void SawOn(GameObject go)
    {
        Box(go, 2.5f, 2.5f);
        Saw saw = go.AddComponent<Saw>();
        saw.rotator = Add<SpriteRenderer>("Blade", go).transform;
        saw.rotateSpeed = 360;
        saw.torqueHit = 50;
    }

    static void TrapArrowShower(GameObject level, float x)
    {
        GameObject go = Go("ArrowShower", level, x, 16);
        go.transform.localEulerAngles = new Vector3(0, 0, 180);
        Box(go, 8, 30, true);
        ArrowShower shower = go.AddComponent<ArrowShower>();
        shower.arrowPrefab = Arrow;
        shower.arrowCount = 3;
        shower.delayShoot = 0.3f;
        shower.shootRange = 4;
    }
    static void TrapSaw(GameObject level, float x) { SawOn(Go("Saw", level, x, 1.25f)); }
    static void TrapExplosive(GameObject level, float x)
    {
        GameObject go = Go("Barrel", level, x, 0.8f);
        Box(go, 1, 1.6f);
        ExplosiveOn(go, 8, 50, 6);
    }
    static void TrapPiston(GameObject level, float x)
    {
        Piston piston = Add<Piston>("Piston", level, x, 9);
        GameObject mover = Go("Mover", piston.gameObject);
        Body(mover, true, 10);
        Box(mover, 3, 1);
        piston.mover = mover.GetComponent<Rigidbody>();
        piston.amount = 4;
        piston.time = 0.5f;
        piston.delay = 0.3f;
    }
    static void TrapMeteors(GameObject level)
    {
        MeteorShower shower = Add<MeteorShower>("MeteorShower", level, 30, 40);
        shower.meteorPrefab = Meteor;
        shower.boundLeft = -15;
        shower.boundRight = 15;
        shower.numSpawn = 2;
    }

    // ---- levels ----
    static Level MakeLevel(int id, int price, string name, System.Action<GameObject> traps, UnlockMission mission)
    {
        GameObject root = Go("Level" + id);
        Level level = root.AddComponent<Level>();
        level.levelID = id;
        level.price = price;
        level.levelName = name;
        level.xBound = new Vector2(-30, 250);
        level.yBound = new Vector2(-2, 200);
        level.noVehicleSpawn = Go("NoVehicleSpawn", root, 0, 2.8f).transform;
        level.vehicleSpawn = Go("VehicleSpawn", root, 0, 2.8f).transform;
        if (mission != null) level.specialUnlock = mission;
        Ground(root, 110, -2.5f, 300, 5);
        // A wall at each end of the playing area, as high as it.
        foreach (float x in new[] { level.xBound.x - 5, level.xBound.y + 5 })
            Ground(root, x, level.yBound.y / 2, 10, level.yBound.y).name = "Wall";
        foreach (float x in new[] { 14f, 30f })
        {
            GameObject placer = Go("PropPlacer", root, x, 3);
            placer.layer = PlacerLayer;
            placer.AddComponent<PropPlacer>();
            Box(placer, 3, 3, true);
        }
        traps(root);
        return level;
    }

    // ---- list items ----
    /// <summary>A level or shop tile: name and price labels, icon and price-button sprites, a lock.</summary>
    static T ListItem<T>(string name) where T : MonoBehaviour
    {
        GameObject go = Go(name);
        T item = go.AddComponent<T>();
        SetField(item, "labelName", Label("Name", go));
        SetField(item, "labelPrice", Label("Price", go));
        SetField(item, "sprItem", Add<UISprite>("Icon", go));
        SetField(item, "sprPrice", Add<UISprite>("PriceButton", go));
        SetField(item, "locker", Go("Locker", go));
        return item;
    }

    static void MakeItems()
    {
        LevelItem = ListItem<LevelItemUI>("LevelItem");
        ShopItemMenu = ListItem<ShopItemMenu>("ShopItem");
        ShopItemUI = ListItem<ShopItemUI>("ShopItem");

        GameObject go = Go("AchievementItem");
        AchievementItem = go.AddComponent<AchievementItem>();
        AchievementItem.lbDesc = Label("Desc", go);
        AchievementItem.lbPrize = Label("Prize", go);
        AchievementItem.sprIcon = Add<UISprite>("Icon", go);
        AchievementItem.prog = Add<UI2DSprite>("Progress", go);
        AchievementItem.achiButton = Add<UISprite>("Button", go);
        AchievementItem.lbButton = Label("Label", AchievementItem.achiButton.gameObject);
        AchievementItem.buttonCol = Box(AchievementItem.achiButton.gameObject, 2, 1);
    }
}
