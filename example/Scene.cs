// The arena scene of the start: builds in code what the Unity scene, its prefabs and their inspectors would hold.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Static builder whose helpers all share roots: Go adds every parentless object to it while
/// keeping it inactive, and Build switches them all on at the end.
/// </summary>
public static class Scene
{
    // An NGUI button's On Click entry as the inspector sets it: a tap on the button calls method on target.
    public class ClickTo : MonoBehaviour
    {
        /// <summary>
        /// Object whose scripts receive the message when the button is clicked.
        /// </summary>
        public MonoBehaviour target;
        /// <summary>
        /// Name of the method called on target's object.
        /// </summary>
        public string method;
        /// <summary>
        /// SendMessage reaches every script on target's object that has a method of this name, not
        /// only target itself.
        /// </summary>
        void OnClick() { target.SendMessage(method); }
    }

    /// <summary>
    /// Parentless objects made by Go during one Build, in creation order; reassigned on every
    /// Build, so a rebuild collects only its own objects.
    /// </summary>
    static List<GameObject> roots;
    static readonly Vector3 Up = new Vector3(0, 3, 0);   // the arena floor is at y = 3

    // Builds the scene "Main" (also what SceneManager.LoadScene("Main") rebuilds); the scene's objects wake up together at the end.
    public static void Build()
    {
        // Registering Build under "Main" lets Engine call it again for that scene name.
        Engine.RegisterScene("Main", Build);
        // Resources reads its data from the folder that DataFolder finds.
        Resources.DataFolder = DataFolder();
        roots = new List<GameObject>();

        // Prefabs (assets: nothing in them runs until instantiated).
        Controllers();
        // Controllers must run before this: SubAvatars and Character read avatarCtl, energyCtl and
        // attackClips, and Character later reads the subAvatars list filled here.
        SubAvatars();
        // The four candy prefabs in value order 1, 5, 10, 20, so candy[0] is the 1-candy and
        // candy[1] the 5-candy.
        var candy = Candies();
        // Weapon entries in creation order, 0 Gun to 7 YuFaZhang; the sub avatars, the NPC shop,
        // WeaponMP and the floor drops refer to weapons by these indices.
        var items = Weapons();
        var coin = Coin();
        // Pickup puts PickupWeaponStar on the child, while Rotation goes on the root.
        var star = Pickup<PickupWeaponStar>("WeaponStar"); Add<Rotation>(star).RotationAxis = new Vector3(0, 90, 0);
        var hud = Hud();
        // The ghost's CharacterController is centred one unit up and handed to
        // CharacterControllerIgnore through its cc field.
        var ghost = Prefab("Ghost"); var gcc = Add<CharacterController>(ghost); gcc.center = new Vector3(0, 1, 0); Add<CharacterControllerIgnore>(ghost).cc = gcc;
        // The player prefab needs the candy list, the HUD and the ghost built above.
        var player = Player(candy, hud, ghost);

        // The scene, in the order it wakes up: pool, managers, camera, arena, the match, then what starts the program.
        Add<NorriLia.ObjectPool>(Go("ObjectPool"));
        // The skill managers and CommonParam are made right after the pool, so they wake before
        // anything later in roots.
        Managers();
        // Tagged MainCamera so Unity reports it as Camera.main.
        var cam = Go("Main Camera", null, new Vector3(0, 15, -12)); cam.tag = "MainCamera";
        Add<Camera>(cam); Add<ShakeCamera>(cam);
        // The minimap camera sits 60 units above the middle; MiniMapScaler gets the Camera added
        // on the same object.
        var mm = Go("MiniMapCamera", null, new Vector3(0, 60, 0)); Add<MiniMapScaler>(mm).MiniMapCamera = Add<Camera>(mm);
        // NavTestCtrl gets three sign prefabs from Fx, with no lifetime set.
        var nt = Add<NavTestCtrl>(Go("NavTest")); nt.roadSign = Fx("RoadSign"); nt.navRoadSign = Fx("NavRoadSign"); nt.nxtPosSign = Fx("NxtPosSign");
        // BleedBehavior is added to the camera disabled and handed to the orbit as imageEffect;
        // the orbit starts from SphericalVector(14, 0.9, -1.57).
        var orbit = Add<OrbitGameObject>(cam); orbit.Data = new SphericalVector(14, 0.9f, -1.57f); orbit.imageEffect = Off(Add<BleedBehavior>(cam));
        // The arena roots come before GameManager in roots, so its points and managers wake first.
        Arena(candy, items, coin, star);
        var gm = Go("GameManager");
        // Items holds the weapons in Weapons' order, so an index stored in a drop or in WeaponMP
        // selects the same entry.
        var im = Add<ItemManager>(gm); im.Items = items.ToArray();
        Add<LevelEffectConfig>(gm).m_levelEffects = LevelEffects();
        // The player prefab reaches the match through GameManager.PlayerPrefab.
        var g = Add<GameManager>(gm); g.PlayerPrefab = player; g.itemManager = im;
        // The CharacterSpawner and PlayerCharacterController live on the same object as
        // GameManager.
        g.spawner = Add<CharacterSpawner>(gm); Add<PlayerCharacterController>(gm).orbit = orbit;
        // The UI prefab gets the plane prefab and a FlyCandy prefab and is handed to IntoGameStub
        // as uiSetting.
        Add<IntoGameStub>(Go("MainLoop")).uiSetting = UI(Plane(), Prefab("FlyCandy"));
        Spawners(candy, hud, ghost, coin, star);
        // Floor comes last, so its root is the last in roots to activate.
        Floor(items, coin, star);

        // Each root made inactive by Go is switched on in creation order, and each hierarchy wakes
        // as its root activates; children made inactive by Hide stay inactive.
        foreach (var r in roots) r.SetActive(true);
    }

    // The data folder (src/Resources) found above the program's folder or the current one.
    public static string DataFolder()
    {
        // Walks up from the program's base folder, then from the current folder, and returns the
        // first ancestor's src/Resources that exists. For example, from /a/b/bin with
        // /a/src/Resources present it returns /a/src/Resources. If neither walk finds one, it
        // falls back to the relative "Resources".
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return Path.Combine(d.FullName, "src", "Resources");
        return "Resources";
    }


    // ---- prefabs ----
    // Candy of the values CharacterDie drops (1, 5, 10, 20): the pooled root is what moves, its child picks up.
    static List<GameObject> Candies()
    {
        var list = new List<GameObject>();
        // The list order fixes the indices used elsewhere: candyMP and the candy tree take
        // candy[0] (value 1), and the small monster drops candy[1] (value 5).
        foreach (int v in new[] { 1, 5, 10, 20 })
        {
            var p = Prefab("Candy" + v);
            // The child "Pickup" holds CandyPickup and a trigger sphere of radius 0.5 from
            // Trigger's default size 1.
            var c = Go("Pickup", p);
            var cp = Add<CandyPickup>(c); cp.Value = v; cp.bodyCol = Trigger<SphereCollider>(c);
            list.Add(p);
        }
        return list;
    }

    /// <summary>
    /// A blank 64×64 texture that carries only a name, for the fields that expect a texture.
    /// </summary>
    static Texture2D Tex(string name) { return new Texture2D(64, 64) { name = name }; }

    /// <summary>
    /// Builds n level args numbered from 1. Level i gets damage 10 + 5i and attack speed 1 + 0.2i,
    /// so level 3 has damage 25 and attack speed 1.6. Speed, distance and energy point are the same
    /// for every level. Textures are named what+i and what+i+"_fg", and content reads like "gun
    /// Lv.2".
    /// </summary>
    static List<T> Levels<T>(int n, string what, Action<T, int> set = null) where T : WeaponLevelArgs, new()
    {
        var l = new List<T>();
        for (int i = 1; i <= n; i++)
        {
            var a = new T { damage = 10 + 5 * i, speed = 15, attackSpeed = 1 + 0.2f * i, attackDistance = 12, nextEnergyPoint = 3,
                background = Tex(what + i), forground = Tex(what + i + "_fg"), content = what + " Lv." + i };
            // set is optional and runs last, so it can override any of the defaults above with the
            // level number.
            set?.Invoke(a, i);
            l.Add(a);
        }
        return l;
    }

    // A bullet: a trigger that flies; "level1".."level3" models below it when the weapon shows its level on the bullet.
    static GameObject Bullet<T>(string name, bool levels = false) where T : Component
    {
        var p = Prefab(name);
        // Unlike weapon prefabs, all three bullet level models start hidden.
        if (levels) for (int i = 1; i <= 3; i++) Hide(Go("level" + i, p));
        Add<T>(p);
        // The trigger box is 0.5 on each side and sits on the root next to T.
        Trigger<BoxCollider>(p, 0.5f);
        return p;
    }

    // The weapons of ItemManager.Items, by index: a weapon with level args holds its "level1".."level3" models.
    static List<ItemCollector> Weapons()
    {
        var items = new List<ItemCollector>();
        // One hit effect that removes itself after 1 second, shared by every bullet that gets it
        // below.
        var hit = Fx("HitFx", 1);
        // One Blast prefab with AOEAttenuationDamage, shared by the mine levels and the FaJi
        // missile.
        var blast = Prefab("Blast"); Add<AOEAttenuationDamage>(blast);
        // Local factory: each call makes the weapon prefab, its drop prefab and one ItemCollector.
        // The drop's IndexItem is items.Count taken before the add, which is the index this weapon
        // gets in the list.
        T W<T>(string name, WeaponType type, PrimaryWeaponType pw, GameObject missile, bool levels = false) where T : ItemInventory
        {
            var p = Prefab(name);
            // On weapon prefabs level1 stays visible, while level2 and level3 start hidden.
            if (levels) for (int i = 1; i <= 3; i++) { var l = Go("level" + i, p); if (i > 1) Hide(l); }
            var w = Add<T>(p);
            // Defaults shared by every weapon: damage 15 and distance 10; only level args and a
            // few fields differ per weapon below.
            w.Name = name; w.Type = type; w.PrimaryType = pw; w.Missle = missile; w.Damage = 15;
            w.hotCoefficient = 0.25f; w.coolCoefficient = 0.3f; w.Distance = 10;
            w.furyArgs = new FuryArgs { duration = 6, attackSpeed = 2, ignoreHotValue = true, bulletSpeed = 25 };
            // The drop's root gets a Rigidbody and a solid BoxCollider; its "Pickup" child carries
            // the trigger sphere of radius 0.75.
            var drop = Prefab(name + "Drop"); Add<Rigidbody>(drop); Add<BoxCollider>(drop);
            var dc = Go("Pickup", drop); var wp = Add<AliveWeaponPickUp>(dc); wp.IndexItem = items.Count;
            wp.rigi = drop.GetComponent<Rigidbody>(); wp.bodyCol = Trigger<SphereCollider>(dc, 1.5f);
            // The UI child of the drop starts hidden.
            wp.r = Add<MeshRenderer>(Go("Model", drop)); wp.ui = Hide(Go("UI", drop));
            items.Add(new ItemCollector { Name = name, Description = name, Icon = Tex(name), ItemType = ItemType.Weapon, ItemPrefab = p, ItemPrefabDrop = drop, Price = 20 });
            return w;
        }
        var gunBullet = Bullet<BulletGun>("GunBullet", true); gunBullet.GetComponent<BulletGun>().Explosive = hit;
        // Gun level i fires i bullets: bulletNumber is set to the level number.
        W<WeaponGun>("Gun", WeaponType.Gun, PrimaryWeaponType.GUN, gunBullet, true).LevelArgs = Levels<HandGunLevelArgs>(3, "gun", (a, i) => a.bulletNumber = i);
        var duck = Bullet<BulletDuck>("DuckBullet"); duck.GetComponent<BulletDuck>().Explosive = hit;
        // Duck gun level i gets a list holding the duck bullet i times; enemyBullets refers to
        // that same list object.
        W<WeaponDuckGun>("DuckGun", WeaponType.DuckGun, PrimaryWeaponType.GUN, duck, true).LevelArgs =
            Levels<DuckGunLevelArgs>(3, "duck", (a, i) => { a.bullets = new List<GameObject>(); for (int k = 0; k < i; k++) a.bullets.Add(duck); a.enemyBullets = a.bullets; });
        // The mine's three level children start hidden, and each has its own MineBullet and 0.5
        // trigger box; MineBase sits on the root.
        var mine = Prefab("Mine"); var circle = Fx("MineCircle");
        for (int i = 1; i <= 3; i++)
        {
            var lv = Hide(Go("level" + i, mine));
            var mb = Add<MineBullet>(lv); mb.Explosive = blast; mb.AoeCircle = circle; Trigger<BoxCollider>(lv, 0.5f);
        }
        Add<MineBase>(mine);
        var mg = W<WeaponMineGun>("MineGun", WeaponType.MineGun, PrimaryWeaponType.GUN, mine, true);
        // enemyMissle uses the same mine prefab, and explosionRange is 3 + i, so 4, 5 and 6 for
        // levels 1 to 3.
        mg.enemyMissle = mine; mg.ColloderSize = 1; mg.bullet_offset = 1; mg.LevelArgs = Levels<MineGunLevelArgs>(3, "mine", (a, i) => { a.speed = 6; a.lifetime = 5; a.explosionRange = 3 + i; });
        var pellet = Bullet<MissileBase>("Pellet"); pellet.GetComponent<MissileBase>().Explosive = hit;
        W<WeaponShotgun>("Shotgun", WeaponType.Shotgun, PrimaryWeaponType.GUN, pellet);
        var arrow = Bullet<ArrowBullet>("Arrow"); arrow.GetComponent<ArrowBullet>().explosive = hit;
        W<WeaponArrow>("Bow", WeaponType.Arrow, PrimaryWeaponType.BOW, arrow);
        var missile = Bullet<FaJiDaoDanBullet>("FaJiMissile"); missile.GetComponent<FaJiDaoDanBullet>().explosive = blast;
        W<FaJiDaoDan>("FaJiDaoDan", WeaponType.FaJiDaoDan, PrimaryWeaponType.GUN, missile);
        // HuiXuanBiao has no missile: the weapon prefab itself gets a trigger box and a disabled,
        // looping TweenRotation of 360° every 0.3 seconds.
        var biao = W<HuiXuanBiao>("HuiXuanBiao", WeaponType.HuiXuanBiao, PrimaryWeaponType.BOOMERANG, null);
        Trigger<BoxCollider>(biao.gameObject); var spin = Off(Add<TweenRotation>(biao.gameObject)); spin.to = new Vector3(0, 360, 0); spin.style = UITweener.Style.Loop; spin.duration = 0.3f;
        var yu = Bullet<YuQiang>("YuQiang"); yu.GetComponent<YuQiang>().explosive = hit;
        W<YuFaZhang>("YuFaZhang", WeaponType.YuFaZhang, PrimaryWeaponType.STAFF, yu);
        return items;
    }


    // The avatar's Animator controller as the asset holds it: layer 0 moves and dies, the upper body attacks
    // and casts, the total body takes hits. The attack state plays "atk_gun", the clip a weapon overrides.
    static RuntimeAnimatorController avatarCtl, energyCtl;
    /// <summary>
    /// One MapItem per name in CharacterSystemAvatar.animAttackAllNames, filled by Controllers and
    /// shared by every character made afterwards.
    /// </summary>
    static List<AttackAnimMaps.MapItem> attackClips;
    /// <summary>
    /// Fills avatarCtl, energyCtl and attackClips, so it must run before SubAvatars, Character and
    /// the arena's animation rig.
    /// </summary>
    static void Controllers()
    {
        // Adds events from (fraction, function name) pairs, scaling each fraction by the clip
        // length, so 0.4 on a 0.5-second clip lands at 0.2 seconds. The arguments must alternate a
        // float and a string.
        AnimationClip Ev(AnimationClip c, params object[] evs)
        {
            for (int i = 0; i < evs.Length; i += 2) c.AddEvent(new AnimationEvent { time = (float)evs[i] * c.length, functionName = (string)evs[i + 1] });
            return c;
        }
        var a = avatarCtl = new RuntimeAnimatorController();
        a.AddState(0, "Idle", 1f, loop: true);
        // Death lasts 1.5 seconds while the bool Dead is set, so its events fall at 0.15 and 1.35
        // seconds.
        Ev(a.AddState(0, "Death", 1.5f, boolParam: "Dead"), 0.1f, "OnHideBubbleSphere", 0.9f, "OnRemoveCharacter");
        // AddLayer returns the layer index used by the states below.
        int ub = a.AddLayer("UpperBodyLayer");
        a.AddState(ub, "EmptyUB", 1f, loop: true);
        // The 0.5-second attack state plays the clip named atk_gun, with events at 0.2 and 0.4
        // seconds, and returns to EmptyUB.
        Ev(a.AddState(ub, "Attack", 0.5f, "Attack", returnTo: "EmptyUB", clip: "atk_gun", exitTrigger: "AttackInt", speedParam: "AttackMulFactor"), 0.4f, "OnAttackApply", 0.8f, "OnAttackEnd");
        // The 1-second skill state fires OnSkillCast at 0.5 seconds and OnSkillCastEnd at 0.9
        // seconds.
        Ev(a.AddState(ub, "SkillGeneral", 1f, "GeneralSkill", returnTo: "EmptyUB", exitTrigger: "GeneralSkillInt"), 0.5f, "OnSkillCast", 0.9f, "OnSkillCastEnd");
        int tb = a.AddLayer("TotalBodyLayer");
        a.AddState(tb, "EmptyTB", 1f, loop: true);
        // A hit runs Damage for 0.4 seconds, then DamageImmune for 0.3 seconds, then returns to
        // EmptyTB.
        a.AddState(tb, "Damage", 0.4f, "GetHit", returnTo: "DamageImmune");
        a.AddState(tb, "DamageImmune", 0.3f, returnTo: "EmptyTB");
        // The attack clips of AttackAnimMaps, by the names CharacterSystemAvatar gives the weapon kinds.
        attackClips = new List<AttackAnimMaps.MapItem>();
        // atk_bow lasts 0.7 seconds and every other clip 0.5, so the bow's events land at 0.28 and
        // 0.56 seconds instead of 0.2 and 0.4.
        foreach (var n in CharacterSystemAvatar.animAttackAllNames)
            attackClips.Add(new AttackAnimMaps.MapItem { name = n, clip = Ev(new AnimationClip { name = n, length = n == "atk_bow" ? 0.7f : 0.5f }, 0.4f, "OnAttackApply", 0.8f, "OnAttackEnd") });
        // The energy-up model: it walks on "AliveWalk" and spins on "Spin Attack".
        var e = energyCtl = new RuntimeAnimatorController();
        e.AddState(0, "Idle", 1f, loop: true);
        e.AddState(0, "Walk", 1f, boolParam: "AliveWalk", loop: true);
        // SpinAttack lasts 0.8 seconds with events at 0.32 and 0.64 seconds, then returns to Idle.
        Ev(e.AddState(0, "SpinAttack", 0.8f, "Spin Attack", returnTo: "Idle"), 0.4f, "OnAttackApply", 0.8f, "OnAttackEnd");
    }

    /// <summary>
    /// The Animator is added with its controller before the AvatarAnimCtrl script goes onto the
    /// same object.
    /// </summary>
    static T Avatar<T>(GameObject go, RuntimeAnimatorController ctl) where T : AvatarAnimCtrl
    {
        Add<Animator>(go).runtimeAnimatorController = ctl;
        return Add<T>(go);
    }

    // NewSkillManager's skill templates, in this order (CharacterSkillBase.skillId indexes them), each with its data.
    static readonly string[] skillNames = { "ZhiLiaoBo", "ZhiLiaoBoPassive", "AttackPassive", "AttackXixue", "SpeedPassive", "JiaSuXie",
        "JinZhongZhao", "BingXiang", "HuoYanDun", "MoFaDan", "YunXuan", "BianBianFu", "ExitBianFu" };

    // The special avatars AvatarBuild makes: (manager, skill cast on swap-in, castable skill, weapon, melee).
    static List<SubAvatarItem> subAvatars;
    static void SubAvatars()
    {
        subAvatars = new List<SubAvatarItem>();
        // Skill names become indices into skillNames through Array.IndexOf, so a null skill gives
        // -1. A weapon of -1 leaves weaponIdx and archors unset.
        void Sub<T>(string name, string swapInSkill, string skill, int weapon, PrimaryWeaponType pw, bool near = false) where T : SubAvatarManager
        {
            var p = Prefab(name);
            var anchor = Go("WeaponSlot", p, new Vector3(0.4f, 1, 0.3f));
            var m = Add<T>(p);
            m.avatarAnimCtrl = Avatar<AvatarAnimCtrlGeneral>(p, avatarCtl);
            // A null swap-in skill becomes an empty string.
            m.skillName2CastOnSwapIn = swapInSkill ?? "";
            m.skillId = Array.IndexOf(skillNames, skill);
            m.dftPW = pw; m.bNearAttack = near; m.attackSpeed = 1;
            if (weapon >= 0) { m.weaponIdx = new List<int> { weapon }; m.archors = new[] { anchor }; }
            subAvatars.Add(new SubAvatarItem { subAvatar = p, name = name, flag = SubAvatarItem.OverridePrpFlag.OVERRIDE_NAME });
        }
        // castable skill MoFaDan is skill index 9, and weapon 4 is the Bow, which matches
        // PrimaryWeaponType.BOW.
        Sub<SubAvatarManager>("emelieshou", "HuoYanDun", "MoFaDan", 4, PrimaryWeaponType.BOW);
        // Weapon 7 is YuFaZhang, the staff, and ZhiLiaoBo is skill index 0.
        Sub<SubAvatarManager>("meimei", "ZhiLiaoBoPassive", "ZhiLiaoBo", 7, PrimaryWeaponType.STAFF);
        // Weapon 0 is the Gun, and YunXuan is skill index 10.
        Sub<SubAvatarManager>("shangjinlieren", "JiaSuXie", "YunXuan", 0, PrimaryWeaponType.GUN);
        // Melee, with no castable skill (-1) and no weapon.
        Sub<SubAvatarManager>("xiongda", "AttackPassive", null, -1, PrimaryWeaponType.MELEE, true);
        Sub<SubAvatarManager>("xixuegui", "AttackXixue", "BianBianFu", -1, PrimaryWeaponType.MELEE, true);
        // Weapon 1 is the DuckGun, and HuoYanDun is skill index 8.
        Sub<SubAvatarManager>("yangmei", "BingXiang", "HuoYanDun", 1, PrimaryWeaponType.GUN);
        // These last two use their own manager subclasses and have neither a weapon nor a castable
        // skill.
        Sub<BatSubAvatarManager>("bianfu", "ExitBianFu", null, -1, PrimaryWeaponType.NONE);
        Sub<AnimSubAvatarManager>("ji", null, null, -1, PrimaryWeaponType.NONE);
    }

    // The head-up display each character instantiates (CharacterHUD.m_hudPrefab).
    static GameObject Hud()
    {
        var p = Prefab("CharacterHUD");
        // Only the HP sprite gets a width, 120.
        Label(p, "Name"); Sprite(p, "HP").width = 120; Sprite(p, "HP2"); Sprite(p, "HP3");
        Sprite(p, "CD"); Go("CD_Bg", p); Add<UITexture>(p, "Medal");
        Sprite(Go("Combos", p), "Foreground"); Sprite(Go("WeaponHot", p), "Foreground");
        Sprite(p, "Fury"); Label(p, "State");
        // The HP slider's background widget is a sprite child of the slider itself.
        var hp = Add<UISlider>(p, "HPSlider"); hp.backgroundWidget = Sprite(hp.gameObject, "Background");
        Label(Sprite(p, "s_icon").gameObject, "l_amount", "0");
        // The text bubble starts hidden and holds a 200-wide info label.
        var bubble = Hide(Go("text_bubble", p)); Label(bubble, "l_info").width = 200;
        return p;
    }

    // Row i: the EXP that leaves level i, level i's HP, and what leaving it gives (the hints, read by the level left, and the weapon level).
    static List<LevelUpAttr> LevelTable()
    {
        var l = new List<LevelUpAttr>();
        // Row i needs 20·i·(i+1) EXP, so 40 at level 1, 120 at level 2 and 1800 at level 9; row 10
        // uses 999999. HP is 100 + 40(i − 1), so 100 at level 1 and 460 at level 10. hpInfo names
        // the next row's HP (140 on row 1) and is empty on row 10. Even rows carry weaponLevel 1
        // and weaponInfo text; odd rows carry 0 and empty text.
        for (int i = 1; i <= 10; i++)
            l.Add(new LevelUpAttr { exp = i < 10 ? 20 * i * (i + 1) : 999999, Hp = 100 + 40 * (i - 1), camera_length = 0.5f,
                hpInfo = i < 10 ? "HP上限提升到" + (100 + 40 * i) : "", weaponInfo = i % 2 == 0 ? "武器升级" : "", weaponLevel = i % 2 == 0 ? 1 : 0 });
        return l;
    }

    // The character prefab: the components CharacterSystemAvatar requires, its default avatar "player", the
    // energy-up model, the bubble, the HUD, death drops and the special avatars.
    static GameObject Character(string name, string tag, List<GameObject> candy, GameObject hud, GameObject ghost, Type die = null)
    {
        // The tag decides the character's side: "Player" makes it player-driven, and any other tag
        // sets IsAI below.
        var p = Prefab(name); p.tag = tag;
        // The controller is centred one unit up.
        var cc = Add<CharacterController>(p); cc.center = new Vector3(0, 1, 0);
        var model = Go("player", p);
        Avatar<AvatarAnimCtrlGeneral>(model, avatarCtl);
        // A frame model child sits one unit up and 0.4 back inside the default model.
        Go("enemy_bot_gashapon_frame_1", model, new Vector3(0, 1, -0.4f));
        // The weapon slot sits at (0.4, 1, 0.3) and holds ItemEmbedSlot.
        var slot = Go("WeaponSlot", p, new Vector3(0.4f, 1, 0.3f)); Add<ItemEmbedSlot>(slot);
        // The energy-up model starts hidden and is driven by the energy controller.
        var energy = Hide(Go("EnergyUp", p)); Avatar<AvatarAnimCtrl4EgUp>(energy, energyCtl);
        // The bubble and its sphere start hidden, as do the fat and fury effects.
        var bubble = Hide(Go("Bubble", p)); Add<BubbleMove>(bubble);
        Go("BubbleSphere", bubble);
        var fatSfx = Hide(Go("FatSFX", p));
        var fury = Hide(Go("FurySFX", p));
        // LevelLight sits two units up and is later handed to CharacterLevelEffect.
        var light = Add<Light>(p, "LevelLight", new Vector3(0, 2, 0));

        // CharacterStatus and CharacterInventory are read with GetComponent just below without
        // being added here, so they must come with CharacterSystemAvatar.
        var cs = Add<CharacterSystemAvatar>(p);
        cs.furryEffect = fury; cs.TargetTag = new[] { "Player", "Enemy", "Monster" };
        // Every character shares the same attackClips list object.
        Add<AttackAnimMaps>(p).maps = attackClips;
        var st = p.GetComponent<CharacterStatus>();
        st.Name = name; st.HP = 100; st.BaseHPmax = 100; st.BaseDamage = 10; st.levelExps = LevelTable();
        st.CandyPickupSFX = Fx("CandyPickupSFX", 1); st.Ghost = ghost; st.ParticleObject = Fx("HitParticle");
        st.LevelUpFx = Fx("LevelUpFx", 2); st.LevelUpFxRay = Fx("LevelUpFxRay", 2); st.DeadbodyModel = Fx("Deadbody");
        var ft = Fx("FloatingText"); Add<FloatingText>(ft); Add<Floating3D>(ft).PositionDirection = Vector3.up; st.FloatingText = ft;
        // The 1-candy is the inventory's candy prefab.
        p.GetComponent<CharacterInventory>().candyMP = candy[0];
        // IsAI is false only for the "Player" tag.
        Add<CharacterCast>(p).IsAI = tag != "Player";
        var h = Add<CharacterHUD>(p); h.m_hudPrefab = hud;
        // die selects the CharacterDie subclass, defaulting to HeroDie; a type that does not
        // derive from CharacterDie makes the cast throw.
        var d = (CharacterDie)p.AddComponent(die ?? typeof(HeroDie));
        // The death drops use the shared four-value candy list.
        d.candys = candy; d.candyExplodePrefab = Fx("CandyExplode");
        var eu = Add<EnergyUpEffect>(p);
        eu.NormalCharacter = model; eu.EnergyCharacter = energy; eu.BeginSFX = Fx("EnergyUpBegin", 2); eu.characterStatus = st;
        var fat = Add<FatEffect>(p);
        // The fat effect switches between the same normal and energy-up models as the energy-up
        // effect.
        fat.FatSFX = fatSfx; fat.FatHitSFX = Fx("FatHitSFX"); fat.Bubble = bubble; fat.C = model; fat.EC = energy;
        // The same CharacterLevelEffect is stored on the status and linked to the light and the
        // HUD.
        var le = st.m_levelEffect = Add<CharacterLevelEffect>(p); le.m_levelEffectLight = light; le.m_hud = h;
        // Every character's AvatarBuild refers to the one shared subAvatars list.
        Add<AvatarBuild>(p).subAvatarManifest = subAvatars; Add<MiniMapPoint>(p);
        return p;
    }

    // The player: the character to which CharacterSpawner adds PlayerManager (and the PlayerInstance, PlayerCharacterUI
    // and PlayerSave it requires); the keys of AvatarBuild change its form.
    static GameObject Player(List<GameObject> candy, GameObject hud, GameObject ghost)
    {
        // The player gets the default HeroDie.
        var p = Character("Player", "Player", candy, hud, ghost);
        Add<NavMeshAgent>(p).enabled = false; Add<NavCtrl>(p);   // the nav test (NavTestCtrl) walks it
        // canChangeAvatar is set to true here and nowhere else.
        p.GetComponent<AvatarBuild>().canChangeAvatar = true;
        return p;
    }

    // AI characters: a bot ("Enemy") or a monster ("Monster"), each driven by one of the game's AIs.
    enum Brain { StateMachine, Classic, NavAgent, Tree }
    /// <summary>
    /// Every bot gets a NavMeshAgent with speed 6 and an AIBlackBoard. Only Brain.NavAgent keeps
    /// the agent enabled; every other brain disables it and gets NavCtrl instead.
    /// </summary>
    static GameObject Bot(string name, string tag, Brain brain, List<GameObject> candy, GameObject hud, GameObject ghost, Type die = null)
    {
        var p = Character(name, tag, candy, hud, ghost, die);
        var agent = Add<NavMeshAgent>(p); agent.speed = 6;
        Add<AIBlackBoard>(p);
        // Only the "Enemy" tag adds CheatSystem, so monsters have none.
        if (tag == "Enemy") Add<CheatSystem>(p);
        if (brain != Brain.NavAgent) { agent.enabled = false; Add<NavCtrl>(p); }
        switch (brain)
        {
            case Brain.StateMachine:
                // One patrol pipeline, one round, over a 6-unit square: (6,0,0), (6,0,6), (0,0,6)
                // and back to the origin. These waypoints have y 0, unlike V's y 3.
                Add<NewAIStateMachine>(p).mPipeLineData = new List<PipeLineMetaData> { new PipeLineMetaData { tag = "patrol", baseStateTag = "TAG_SM_MOVE_PATROL", round = 1,
                    wps = new List<Vector3> { new Vector3(6, 0, 0), new Vector3(6, 0, 6), new Vector3(0, 0, 6), Vector3.zero } } };
                break;
            case Brain.Classic:
                // The classic AI targets "Player" and "Enemy", and its three predefined positions
                // are the middle and the corners (10,10) and (−10,−10).
                var ai = Add<AICharacterController>(p); ai.TargetTag = new[] { "Player", "Enemy" }; Add<AIInstance>(p);
                ai.preDefinedPosList = new[] { V(0, 0), V(10, 10), V(-10, -10) }; ai.randomTimeGotoCenter = 5;
                break;
            case Brain.NavAgent:
                Add<AINavAgentCharacterController>(p).TargetTag = new[] { "Player", "Enemy" };
                break;
            case Brain.Tree:
                // The tree brain adds only AIRoot.
                Add<AIRoot>(p);
                break;
        }
        return p;
    }


    // Pickups: the pooled root is what moves or is released, the child with the script and trigger picks up.
    static GameObject Pickup<T>(string name, float size = 1f) where T : Component
    {
        // size is the trigger's diameter, so the default 1 gives a radius of 0.5.
        var p = Prefab(name);
        var c = Go("Pickup", p);
        Add<T>(c); Trigger<SphereCollider>(c, size);
        return p;
    }

    // A coin spot: its GoldCreator switches the coin back on once taken.
    static GameObject Coin()
    {
        // The coin's GoldCreator gets EndTime 300 and TickTime 30.
        var p = Prefab("Coin"); var gc = Add<GoldCreator>(p); gc.EndTime = 300; gc.TickTime = 30;
        // The Gold child is worth 10 and has a trigger sphere of radius 0.6.
        var c = Go("Gold", p); Add<GoldMp>(c).m_value = 10; Trigger<SphereCollider>(c, 1.2f);
        Add<Rotation>(p).RotationAxis = new Vector3(0, 90, 0);
        return p;
    }

    // The supply plane PlaneMgr takes from the pool: the "HUD" over it and the "CandyBox" ring the player stands in.
    static GameObject Plane()
    {
        var p = Prefab("Plane");
        var pc = Add<PlaneController>(p);
        // The HUD floats four units above the plane with an amount label "0" and a time label
        // "00:00".
        var hud = Go("HUD", p, new Vector3(0, 4, 0)); Label(hud, "l_amount", "0"); Label(hud, "l_time", "00:00");
        // The candy box ring starts hidden.
        var box = Hide(Go("CandyBox", p));
        var cb = Add<CandyBox_Plane>(box); cb.plane = pc;
        cb.progress = Sprite(box, "progress"); cb.Normal = Go("Normal", box); cb.Candy = Go("Candy", box);
        cb.OccupyBg = Hide(Go("OccupyBg", box)); cb.exitBg = Go("exitBg", box);
        cb.playTween = Add<UIPlayTween>(box);
        // The trigger's diameter is 2 × pc.Radius, giving a sphere of radius pc.Radius as read
        // from the PlaneController just added.
        var ring = Go("Trigger", box); Add<CandyBoxTrigger_Plane>(ring).candyBox = cb; Trigger<SphereCollider>(ring, 2 * pc.Radius);
        return p;
    }

    // ---- the UI (IntoGameStub.uiSetting) ----
    static GameObject UI(GameObject plane, GameObject candy)
    {
        // The whole UI is one prefab with MainUI on its root; the fields set below are MainUI's
        // references into it.
        var root = Prefab("UI Root");
        var ui = Add<MainUI>(root); Add<AudioStart>(root);
        ui.PlanePrefab = plane; ui.candy_prefab = candy;
        var cam = Go("Camera", root); Add<Camera>(cam); Add<UICamera>(cam);

        var top = Go("Top", root, new Vector3(0, 300, 0));
        var time = Go("Time", top);
        var tc = Add<TimeCountdown>(time);
        // TimeCountdown gets the time label and a RedTime object that holds its own label.
        tc.m_label = Label(time, "l_time"); tc.redTime = Go("RedTime", time); Label(tc.redTime, "Label (2)");
        var target = Go("Target", top, new Vector3(0, 150, 0)); Label(target, "l_target", "收集最多的糖果!");
        // The target tween is disabled, lasts 0.5 seconds and runs from the Target's own start
        // (0,150,0) to (0,−80,0).
        ui.targetTween = Tween<TweenPosition>(target, 0.5f); ui.targetTween.from = target.transform.localPosition; ui.targetTween.to = new Vector3(0, -80, 0);
        ui.m_hudTitle = Add<HUDText>(top, "HudTitle");

        var tl = Go("TopLeft", root, new Vector3(-400, 300, 0));
        var exp = Go("LevelExp", tl);
        var ec = Add<ExpController>(exp); ui.levelExp = exp;
        // The slider, the level label and the effect background start at zero or "Lv.1";
        // WeaponLvUP starts hidden with AutoInactive.
        Add<UISlider>(exp, "slider").value = 0; Label(exp, "l_level", "Lv.1"); Sprite(exp, "s_effect_bg").fillAmount = 0; Add<AutoInactive>(Hide(Go("WeaponLvUP", exp)));
        // Hint labels move from 60 below the bar to 100 or 130 below it.
        ec.startPos = Go("StartPos", exp, new Vector3(0, -60, 0)).transform;
        ec.endPos_0 = Go("EndPos0", exp, new Vector3(0, -100, 0)).transform; ec.endPos_1 = Go("EndPos1", exp, new Vector3(0, -130, 0)).transform;
        // lableCache holds the HP hint label first and the weapon hint label second.
        ec.lableCache = new List<UILabel> { Label(exp, "l_hpInfo"), Label(exp, "l_weaponInfo") };
        ui.ExpValue = Sprite(tl, "ExpValue"); ui.m_money = Label(tl, "Money", "0"); ui.m_medal = Add<UITexture>(tl, "Medal"); ui.m_level = Label(tl, "Level", "1");
        // The rank particle object gets both a ParticleSystem and its renderer, and MainUI keeps
        // the renderer.
        ui.RankParticle = Go("RankParticle", tl); Add<ParticleSystem>(ui.RankParticle); ui.RankParticleRenderer = Add<ParticleSystemRenderer>(ui.RankParticle);

        var tr = Go("TopRight", root, new Vector3(400, 300, 0));
        var rank = Go("Rank", tr); var rc = Add<RankCtrl>(rank); ui.m_rank = rank;
        for (int i = 1; i <= 10; i++)
        {
            // Ten rank rows spaced 30 apart, each with four labels, three sprites and an Icon
            // object.
            var row = Go("Rank" + i, rank, new Vector3(0, -30 * i, 0));
            foreach (var n in new[] { "PlayerLabel", "Score", "Lv", "l_rank" }) Label(row, n);
            foreach (var n in new[] { "Bg_total", "Bg_plane", "s_rank" }) Sprite(row, n);
            Go("Icon", row);
        }
        // btn_change calls ChangeRank on the RankCtrl through ClickTo.
        Go("icon", Button(rank, "btn_change", rc, "ChangeRank"));
        var top5 = Go("Top5", tr, new Vector3(0, -360, 0));
        for (int i = 1; i <= 5; i++)
        {
            var row = Go("Row" + i, top5, new Vector3(0, -24 * i, 0));
            // The Top5 fields are filled by reflection from their names: row i sets rName{i},
            // rCount{i} and rBg{i}. MainUI must declare these as public fields, because GetField
            // returns null for a missing one and SetValue then throws.
            typeof(MainUI).GetField("rName" + i).SetValue(ui, Label(row, "Name"));
            typeof(MainUI).GetField("rCount" + i).SetValue(ui, Label(row, "Count"));
            typeof(MainUI).GetField("rBg" + i).SetValue(ui, Go("Bg", row));
        }
        // The player's own line sits below the five rows.
        var me = Go("Me", top5, new Vector3(0, -150, 0)); ui.pName = Label(me, "Name"); ui.pCount = Label(me, "Count");

        var left = Go("Left", root, new Vector3(-400, 0, 0));
        var bp = Go("BtnPlane", left); var bpc = Add<BtnPlaneController>(bp); ui.btnPlane = bpc;
        // The call-plane button calls OnCallPlane on BtnPlaneController and holds the amount
        // label.
        Label(Button(bp, "btn_callPlane", bpc, "OnCallPlane", new Vector3(-374, 0, 0)), "l_amount");
        Label(Go("btn_moving", bp, new Vector3(-374, -80, 0)), "l_moving", "运送中");
        var tip = Go("PlaneTip", left, new Vector3(-300, 100, 0)); Label(tip, "l_tip", "呼叫飞机运走糖果!");
        // The plane tip tween is disabled, lasts 0.5 seconds and runs from (−300,100,0) to
        // (0,100,0).
        ui.planeTween = Tween<TweenPosition>(tip, 0.5f); ui.planeTween.from = tip.transform.localPosition; ui.planeTween.to = new Vector3(0, 100, 0);

        var br = Go("BottomRight", root, new Vector3(400, -300, 0));
        var tb = Go("PrimaryToolbox", br); Go("PT_Bg", tb);
        var sv = Go("PT_SV", tb); Add<UIScrollView>(sv); var grid = Go("PT_Grid", sv); Add<UIGrid>(grid);
        // Four toolbox items inside a scroll view's grid, each with a button, an icon, three
        // labels and a progress slider.
        for (int i = 1; i <= 4; i++)
        {
            var it = Go("PT_Item" + i, grid); Add<UIButton>(it); Add<UITexture>(it, "PT_Item_Icon");
            foreach (var n in new[] { "PT_Item_New", "PT_Item_Name", "PT_Item_Count" }) Label(it, n);
            Add<UISlider>(it, "PT_Item_ProgressBar");
        }
        var pw = Go("PrimaryWeapon", br); ui.m_primaryWeapon = pw; ui.m_weaponButton = Add<UIButton>(pw);
        ui.m_weaponName = Label(pw, "WeaponName"); ui.m_weaponLevel = Label(pw, "WeaponLevel");
        ui.m_weaponIconBg = Sprite(pw, "IconBg"); ui.m_weaponIconFg = Sprite(pw, "IconFg");
        ui.m_weaponProgressBar = Add<UISlider>(pw, "Progress"); ui.m_weaponForbidden = Sprite(pw, "Forbidden");
        ui.m_weaponStars = new List<UISprite>();
        // Star1 to Star5 are added in order and start hidden.
        for (int i = 1; i <= 5; i++) { var star = Sprite(pw, "Star" + i); Hide(star.gameObject); ui.m_weaponStars.Add(star); }
        // The level-up particle system plays once for one second and starts hidden.
        var lvup = Add<ParticleSystem>(Hide(Go("LvUpPS", pw))); lvup.loop = false; lvup.duration = 1; ui.m_weaponLvUpPS = lvup;
        var sk = Go("PrimarySkill", br); ui.m_primarySkill = sk; ui.m_skillButton = Add<UIButton>(sk);
        ui.m_skillCD = Sprite(sk, "SkillCD"); ui.m_skillIcon = Add<UITexture>(sk, "SkillIcon");
        var fu = Go("PrimaryFury", br); ui.m_PrimaryFury = fu; ui.m_furyCD = Sprite(fu, "FuryCD");
        ui.furyBG = Hide(Go("FuryBG", fu)); ui.furyCount = Label(ui.furyBG, "FuryCount"); ui.furrySFX = Hide(Go("FurySFX", fu));
        // The flash button calls OnFlashSkill on BtnFlashSkill; its cooldown sprite starts empty.
        var flash = Go("BtnFlash", br); var bf = Add<BtnFlashSkill>(flash); Click(flash, bf, "OnFlashSkill");
        bf.cd_bg = Sprite(flash, "cd_bg"); bf.cd_bg.fillAmount = 0;
        ui.m_primaryInfo = Go("PrimaryInfo", br);

        var center = Go("Center", root);
        ui.m_hud = Add<HUDText>(center, "Hud");
        // The dead face starts hidden and holds the respawn timer.
        var dead = ui.m_deadFace = Hide(Go("Dead", center)); ui.m_respawnTimer = Label(dead, "RespawnTimer");
        ui.m_deadWeapons = new List<UIButton>(); ui.m_deadSelects = new List<GameObject>();
        var frame = Go("BGFrame", dead);
        for (int i = 1; i <= 2; i++)
        {
            // The two weapon choices sit at x −150 and 150 (300·i − 450), each with a hidden
            // "select" marker.
            var gun = Go("Gun" + i, frame, new Vector3(300 * i - 450, 0, 0));
            ui.m_deadWeapons.Add(Add<UIButton>(gun));
            Label(gun, "name"); Label(gun, "level"); Sprite(gun, "imggun");
            ui.m_deadSelects.Add(Hide(Go("select", gun)));
        }
        // The match's end: the ranking, the reward and the way back to a new match.
        var exit = ui.ExitGame = Hide(Go("ExitGame", center));
        // Ten result rows at y 120 down to −150 (150 − 30i), each with hidden s_me and Bg markers.
        var ri = Go("RankInfo", exit); Add<ShowRankInfo>(ri).myInfoColor = Color.yellow;
        for (int i = 1; i <= 10; i++)
        {
            var row = Go("Rank" + i, ri, new Vector3(0, 150 - 30 * i, 0));
            foreach (var n in new[] { "PlayerLabel", "Score", "Lv", "Icon" }) Label(row, n);
            Hide(Go("s_me", row)); Hide(Go("Bg", row));
        }
        var rw = Go("RewardsInfo", exit, new Vector3(0, -200, 0));
        // Five reward scores from 500 down to 100.
        var sr = Add<ShowRewardsInfo>(rw); sr.scores = new List<int> { 500, 400, 300, 200, 100 };
        Label(rw, "l_rankInfo"); Label(rw, "l_score"); Add<UIProgressBar>(rw, "progress").value = 0;
        // The exit button calls ExitGame on the TimeCountdown, not on MainUI.
        Button(exit, "btn_exit", tc, "ExitGame", new Vector3(0, -260, 0));
        // The shop the NPC opens; a press on it closes it.
        var store = ui.m_storeBg = Hide(Go("StoreBg", center));
        // The store, its touch listener and the UIEventListener sit together on the hidden
        // StoreBg.
        Add<UIEventListener>(store); Add<StoreTouchListener>(store).store = Add<Store>(store);
        // The store's scroll view starts hidden, and its grid is a child of it.
        ui.m_storeSV = Add<UIScrollView>(Hide(Go("StoreSV", center))); ui.m_storeGrid = Add<UIGrid>(ui.m_storeSV.gameObject, "StoreGrid");

        // The hint is a separate prefab that MainUI keeps, not a child of the UI root.
        var hint = ui.m_weaponHintPrefab = Prefab("WeaponHint");
        var wh = Add<WeaponHint>(hint);
        wh.m_background = Sprite(hint, "Background"); wh.m_name = Label(hint, "Name"); wh.m_content = Label(hint, "Content");
        // Two corner arrows, left-up and down-left.
        wh.m_hints = new List<HintCornerArgs> { new HintCornerArgs { arrow = Sprite(hint, "ArrowLeftUp"), azimuth = HintCornerAzimuth.LeftUp },
            new HintCornerArgs { arrow = Sprite(hint, "ArrowDownLeft"), azimuth = HintCornerAzimuth.DownLeft } };
        return root;
    }

    // ---- the scene's managers ----
    static void Managers()
    {
        var skills = Go("NewSkillManager");
        var nsm = Add<NewSkillManager>(skills);
        // Creates a data object of type T, names it after its type and applies set; the results go
        // into a ScriptableObject array.
        T Data<T>(Action<T> set) where T : NewSkillGeneralData, new() { var d = new T(); d.name = typeof(T).Name; set(d); return d; }
        const string cast = "施法前摇";
        // The entries must stay in skillNames' order, because entry i is paired with skillNames[i]
        // below: ZhiLiaoBo gets the cure-wave data, and ExitBianFu the exit-from-bat data.
        var data = new ScriptableObject[]
        {
            Data<NewSkillCureWaveData>(d => { d.prepareEffName = cast; d.applyGameObjectName = "治疗波特效"; d.radio = 0.3f; }),
            Data<NewSkillCurlWavePassiveData>(d => { d.applyGameObjectName = "治疗波持续特效"; d.radio = 0.05f; }),
            Data<NewSkillAttackMulPassiveData>(d => d.applyGameObjectName = "双倍攻击特效"),
            Data<NewSkillAttackAbsorbHpPassiveData>(d => { d.applyGameObjectName = "吸血特效"; d.radio = 0.1f; }),
            Data<NewSkillSpeedPassiveData>(d => { d.applyGameObjectName = "旋风特效"; d.interval = 5; }),
            Data<NewSkillSpeedShoeData>(d => { d.prepareEffName = cast; d.applyGameObjectName = "加速特效"; d.lastingTime = 3; }),
            Data<NewSkillJinZhongZhaoData>(d => { d.applyGameObjectName = "金钟罩特效"; d.lastingTime = 3; }),
            Data<NewSkillIceBoxData>(d => { d.prepareEffName = cast; d.applyObjName = "冰箱模型"; d.applyEffName = "冰箱特效"; d.effLastingTime = 3; }),
            Data<NewSkillFireArmorData>(d => { d.prepareEffName = cast; d.applyGameObjectName = "火焰盾特效"; d.beHitEffPrefabName = "火焰盾受击特效"; d.lastTime = 10; d.damage = 10; d.range = 4; d.beHitEffLasting = 1; }),
            Data<NewSkillShootData>(d => { d.prepareEffName = cast; d.applyGoName = "魔法弹"; d.speed = 8; d.detectRange = 60; d.detectDist = 15; }),
            Data<NewSkillStunData>(d => { d.applyEffName = "晕眩特效"; d.lastingTime = 2; }),
            Data<NewSkillChangeIntoBatData>(d => { d.prepareEffName = cast; d.applyGameObjectName = "变蝙蝠特效"; d.lastingTime = 2; }),
            Data<NewSkillExitFromBatData>(d => d.exitTime = 10),
        };
        // data is indexed by skillNames' length, and both hold 13 entries.
        for (int i = 0; i < skillNames.Length; i++) nsm.skillPrefabTemplate.Add(new SkillDesc { name = skillNames[i], data = data[i] });

        // The effects the skills and avatars name, for CommonParam.GenEff.
        var cp = Add<CommonParam>(Go("CommonParam"));
        // Each effect name gets its own prefab in effList. Only the cast effect gets a one-shot,
        // one-second particle system, and only "魔法弹" gets a trigger sphere of radius 0.3.
        foreach (var n in new[] { cast, "治疗波特效", "治疗波持续特效", "双倍攻击特效", "吸血特效", "旋风特效", "加速特效", "金钟罩特效", "冰箱模型", "冰箱特效",
            "火焰盾特效", "火焰盾受击特效", "魔法弹", "晕眩特效", "变蝙蝠特效", "变身通用", "武器升级角色特效" })
        {
            var fx = Fx(n);
            if (n == cast) { var ps = Add<ParticleSystem>(fx); ps.loop = false; ps.duration = 1; }
            if (n == "魔法弹") Trigger<SphereCollider>(fx, 0.6f);
            cp.effList.Add(new EffDescItem { name = n, eff = fx });
        }

        var m = Go("Managers");
        Add<ComestibleManager>(m); Add<CharacterArray>(m); Add<MonsterArray>(m);
        var fat = Add<FatConfig>(m);
        // Five fat steps with fat 0, 0.1, 0.2, 0.3 and 0.4.
        for (int i = 0; i < 5; i++) fat.m_fats.Add(new FatRate { step = i, fat = 0.1f * i });
        // One passive SpeedUp skill with a single level of value 25.
        Add<SkillManager>(m).Skills.Add(new SkillData { ID = (int)SKLTALENTTYPE.SpeedUp, Name = "SpeedUp", TriggerType = NewSkillTriggerType.Passive,
            Levels = new List<SkillLevel> { new SkillLevel { Level = 1, Value = 25 } } });
        // StyleManager gets a single default GUISkin.
        Add<StyleManager>(m).Skins = new[] { new GUISkin() };
    }

    static LevelEffect[] LevelEffects()
    {
        // Ten entries for levels 1 to 10. i/9 runs from 0 to 1, so level 1 has white light and a
        // green bar, level 10 has red for both, and level 5 is 4/9 of the way.
        var l = new LevelEffect[10];
        for (int i = 0; i < l.Length; i++)
            l[i] = new LevelEffect { m_level = i + 1, m_hpTex = Tex("hp" + (i + 1)), m_medal = Tex("medal" + (i + 1)), m_starTex = Tex("star"),
                m_lightColor = Color.Lerp(Color.white, Color.red, i / 9f), m_hpBarColor = Color.Lerp(Color.green, Color.red, i / 9f), m_modelSize = 2 };
        return l;
    }

    // ---- the arena ----
    static void Arena(List<GameObject> candy, List<ItemCollector> items, GameObject coin, GameObject star)
    {
        // The ground box is centred at 2.5 and is one unit high, so its top is at 3; it spans x
        // and z from −60 to 60.
        var ground = Go("Ground", null, new Vector3(0, 2.5f, 0)); ground.tag = "GroundCol";
        Add<BoxCollider>(ground).size = new Vector3(120, 1, 120);
        // Six revival points 60° apart at radius 20, the first at (20,3,0).
        Points<Resurgent>("Resurgents", Ring(6, 20));
        // Four flee points at radius 35, turned 45°, so the first is near (24.7,3,24.7).
        Add<FleePointMgr>(Points<FleePoint>("FleePoints", Ring(4, 35, Mathf.PI / 4)));
        Add<GoldResurgentManager>(Points<GoldResurgent>("GoldResurgents", Ring(6, 12, 0.5f)));
        // Two energy points, four units north and south of the middle.
        Add<EnergyResurgentManager>(Points<EnergyResurgent>("EnergyResurgents", new[] { V(0, 4), V(0, -4) }));
        Add<MonsterResurgentManager>(Points<MonsterResurgent>("MonsterResurgents", Ring(4, 40)));
        Add<SmallMonsterResurgentManager>(Points<SmallMonsterResurgent>("SmallMonsterResurgents", Ring(4, 30, 0.8f)));

        // Coins and hearts that come back while the match goes on.
        var gc = Go("GoldCreator", null, V(-15, 15)); var gcc = Add<GoldCreator>(gc); gcc.EndTime = 300; gcc.TickTime = 10;
        // Three coins at local x 0, 2 and 4, each with a trigger sphere of radius 0.6.
        for (int i = 0; i < 3; i++) { var c = Go("Coin" + i, gc, new Vector3(2 * i, 0, 0)); Add<GoldMp>(c); Trigger<SphereCollider>(c, 1.2f); }
        // The heal effect removes itself after one second and is shared by both hearts.
        var heal = Fx("HealSFX", 1); Add<PotionHealing>(heal);
        var hc = Go("HeartCreator", null, V(15, -15)); var hcc = Add<HeartCreator>(hc); hcc.EndTime = 300; hcc.TickTime = 15;
        for (int i = 0; i < 2; i++) { var h = Go("Heart" + i, hc, new Vector3(2 * i, 0, 0)); Add<HeartMp>(h).SFX = heal; Trigger<SphereCollider>(h, 1.2f); }

        // The candy tree: standing in its ring fills it, then it drops candy.
        var tree = Go("CandyTree", null, V(-12, -12));
        // The candy tree drops the 1-candy.
        var cb = Add<CandyBox>(tree); cb.ItemDropAfterDead = candy[0];
        cb.progress = Sprite(tree, "progress"); cb.progress.fillAmount = 0;
        cb.Normal = Go("Normal", tree); cb.Candy = Go("Candy", tree); cb.OccupyBg = Hide(Go("OccupyBg", tree));
        cb.center = Go("TreeCenter", tree).transform;
        // The tree's shake tween is disabled and rocks 5° in 0.2 seconds, ping-pong.
        cb.treeTween = Off(Add<TweenRotation>(cb.Normal)); cb.treeTween.to = new Vector3(0, 0, 5); cb.treeTween.style = UITweener.Style.PingPong; cb.treeTween.duration = 0.2f;
        cb.treeShake = Add<UIPlayTween>(cb.Normal);
        // When the play tween finishes, it calls OnAnimFinish on the tree object.
        cb.playTween = Add<UIPlayTween>(tree); cb.playTween.tweenTarget = cb.Candy; cb.playTween.eventReceiver = tree; cb.playTween.callWhenFinished = "OnAnimFinish";
        // The Candy child's tween is disabled and moves to (0,−1,0) in 0.5 seconds.
        Tween<TweenPosition>(cb.Candy, 0.5f).to = new Vector3(0, -1, 0);
        // The ring's trigger has a radius of 2.
        var ring = Go("Ring", tree); Add<CandyBoxTrigger>(ring).candyBox = cb; Trigger<SphereCollider>(ring, 4);

        // A 6-wide trigger box that only "Player" and "Enemy" are set to use.
        var safe = Go("SafeArea", null, V(30, 30)); Add<SafeArea>(safe).AbleTag = new[] { "Player", "Enemy" }; Trigger<BoxCollider>(safe, 6);
        // The jump pad stands on a dock (not GroundCol) past the west edge and throws over a gap onto an island.
        Add<BoxCollider>(Go("Dock", null, new Vector3(-64, 2.5f, 0))).size = new Vector3(8, 1, 12);
        // The dock spans x −68 to −60, meeting the ground's edge; the island spans −86 to −78,
        // leaving a 10-unit gap. Only the island has the GroundCol tag.
        var island = Go("Island", null, new Vector3(-82, 2.5f, 0)); island.tag = "GroundCol"; Add<BoxCollider>(island).size = new Vector3(8, 1, 8);
        var jumps = Go("JumpTriggers");
        // The pad sits at x −65 on the dock, and its target at x −82, the island's middle.
        var jt = Add<JumpTrigger>(jumps, "JumpPad", V(-65, 0)); Trigger<BoxCollider>(jt.gameObject, 2);
        jt.target = Go("JumpTarget", jumps, V(-82, 0)).transform;
        var tp = Go("Teleporter", null, V(-40, 40)); Trigger<BoxCollider>(tp, 2);
        // The exit's local offset (40,0,−35) from the teleporter at (−40,3,40) puts it at (0,3,5)
        // in the world.
        Add<TeleporterHitEnter>(tp).Destination = Go("TeleporterExit", tp, new Vector3(40, 0, -35)).transform;
        // The shop offers weapons 0 to 3: Gun, DuckGun, MineGun and Shotgun.
        var npc = Go("NPC", null, V(40, -40)); npc.tag = "NPC"; Add<NPC>(npc).ItemShop = new[] { 0, 1, 2, 3 }; Trigger<BoxCollider>(npc, 3);

        // Props: a drifting cloud, wind-blown smoke, a flip-book sign, a campfire, a crate that bursts into coins, a flash, a falling
        // leaf, a water surface, the debug overlays (kept across loads), an NGUI viewport, the FPS rig and the animation test rig.
        var props = Go("Props");
        Add<AlwaysForward>(props, "Cloud", new Vector3(0, 20, -50)).Speed = 0.02f;
        var smoke = Go("Smoke", props, V(20, 0)); Add<PigeonCoopToolkit.Effects.Trails.SmokePlume>(smoke); Add<ConstForce>(smoke).speed = 2;
        // The flip book has four atlas frames, frame1 to frame4, ticking every 0.1 seconds.
        var book = Sprite(props, "FlipBook"); book.atlas = Add<UIAtlas>(book.gameObject); Add<SequenceFrame>(book.gameObject).m_TickTime = 0.1f;
        for (int i = 1; i <= 4; i++) book.atlas.spriteList.Add(new UISpriteData { name = "frame" + i });
        var fire = Go("Campfire", props, V(-20, 20));
        Add<ParticleSystem>(Go("Flames", fire)).startSize = 1; Add<ParticleScale>(fire).ScaleSize = 2;
        // The crate is set to drop the coin prefab with Number 3.
        var crate = Add<ItemsDroperPack>(props, "Crate", V(10, 0)); crate.Item = coin; crate.Number = 3;
        Add<AutoInactive>(props, "Flash").delay = 1; Add<AutoDeath>(props, "Leaf").expireTime = 2;
        // Transform.Find picks the Water child just made under Props, and SZUIRenderQueue goes
        // onto it.
        Add<MeshRenderer>(props, "Water").sharedMaterial = new Material(); Add<SZUIRenderQueue>(props.transform.Find("Water").gameObject);
        var dbg = Go("Debug"); Add<DontDestroy>(dbg); Add<FpsCounter>(dbg); Add<Reporter>(dbg); Add<ReporterGUI>(dbg); Add<FPSManager>(dbg); Add<TimerManager>(dbg);
        // The viewport corners are (−5,−5) apart from the middle in each direction, at floor
        // height.
        var vp = Add<UIViewport>(props, "ViewportCamera"); vp.topLeft = Go("ViewTL", props, V(-5, 5)).transform; vp.bottomRight = Go("ViewBR", props, V(5, -5)).transform;
        var fps = Add<FPSController>(props, "FPSRig", V(0, -30)); fps.moveSpeed = 5;
        fps.CamAnimator = Add<Animator>(fps.gameObject); fps.WeaponAnimator = Add<Animator>(Go("Weapon", fps.gameObject));
        // The test rig swaps atk_gun for a 0.25-second clip named atk_fast, with speed 2 and
        // attackTimeValid 0.2.
        var rig = Avatar<AvatarAnimCtrlTest>(Go("AnimTest", props, V(0, -60)), avatarCtl); rig.oldClipName = "atk_gun"; rig.clip = new AnimationClip { name = "atk_fast", length = 0.25f }; rig.speed = 2; rig.attackTimeValid = 0.2f;
    }

    // Things lying on the floor: weapons, an item, weapon stars, a coin and a gold bag. They wake after the match
    // has spawned the player, whom their pickups look up at Start.
    static void Floor(List<ItemCollector> items, GameObject coin, GameObject star)
    {
        // Place puts instances under this inactive root, so they wake only when it activates.
        var floor = Go("Floor");
        // The DuckGun and MineGun drops, two weapon stars and a coin.
        foreach (var (prefab, at) in new[] { (items[1].ItemPrefabDrop, V(6, -6)), (items[2].ItemPrefabDrop, V(-6, 6)), (star, V(8, 8)), (star, V(-8, -8)), (coin, V(4, 10)) })
            Place(prefab, floor, at);
        // The item drop's pickup child has IndexItem 4.
        var item = Prefab("ItemDrop"); var ip = Add<AliveItemPickUp>(Go("Pickup", item)); ip.IndexItem = 4;
        // The solid box and Rigidbody sit on the root; the trigger of radius 0.75 sits on the
        // Pickup child.
        ip.rigi = Add<Rigidbody>(item); ip.parentCol = Add<BoxCollider>(item); ip.bodyCol = Trigger<SphereCollider>(ip.gameObject, 1.5f);
        ip.r = Go("Model", item); ip.ui = Hide(Go("UI", item));
        Place(item, floor, V(12, 12));
        // The gold bag is worth 20 and is built like the item drop, with a renderer on its Model
        // child.
        var bag = Prefab("GoldBag"); var gp = Add<GoldPickup>(Go("Pickup", bag)); gp.Gold = 20;
        gp.rigi = Add<Rigidbody>(bag); gp.parentCol = Add<BoxCollider>(bag); gp.bodyCol = Trigger<SphereCollider>(gp.gameObject, 1.2f);
        gp.r = Add<MeshRenderer>(Go("Model", bag)); gp.ui = Hide(Go("UI", bag));
        Place(bag, floor, V(14, 18));
    }


    // ---- spawners ----
    static void Spawners(List<GameObject> candy, GameObject hud, GameObject ghost, GameObject coin, GameObject star)
    {
        // GetComponentInChildren with true also searches inactive objects; the script sits on the
        // Pickup child.
        var hp = Pickup<EnergyUpPickUp>("HpUp"); hp.GetComponentInChildren<EnergyUpPickUp>(true).energyType = EnergyType.HPMax;
        var dmg = Pickup<EnergyUpPickUp>("DamageUp"); dmg.GetComponentInChildren<EnergyUpPickUp>(true).energyType = EnergyType.DamageMax;
        // The big monster uses the classic AI and EnemyBossDie, and drops a weapon star, an HP-max
        // pickup and a damage-max pickup.
        var monster = Bot("Monster", "Monster", Brain.Classic, candy, hud, ghost, typeof(EnemyBossDie));
        Add<MonsterCast>(monster); monster.GetComponent<EnemyBossDie>().ItemDropAfterDead = new[] { star, hp, dmg };
        // The small monster drops candy[1], the 5-candy.
        var small = Bot("SmallMonster", "Monster", Brain.Classic, candy, hud, ghost, typeof(EnemyDie));
        Add<MonsterCast>(small); small.GetComponent<EnemyDie>().ItemDropAfterDead = new[] { candy[1] };

        // The potions of the centre platform: energy-up, a special avatar, a random weapon.
        GameObject Potion(string name)
        {
            var p = Prefab(name); Add<EnergyItemMove>(p);
            return p;
        }
        var energy = Potion("EnergyPotion"); Add<EnergyUp_MP>(energy).SpecialCharacter = "lieren";
        var morph = Potion("MorphPotion"); Add<EnergyUp_MP>(morph).SpecialCharacter = "xiongda";
        var fly = Prefab("PickUpAnimation"); var pa = Add<PickUpAnimation>(fly); pa.m_MoveObject = Go("Icon", fly);
        // WeaponMP draws from indices 0 to 7, which covers every weapon Weapons made.
        var box = Potion("WeaponBox"); var wm = Add<WeaponMP>(box); wm.WeaponArray = new[] { 0, 1, 2, 3, 4, 5, 6, 7 }; wm.pickUpAnimationPrefab = fly;

        var s = Go("Spawners");
        // The AutoMP list holds one state-machine bot prefab tagged "Enemy", with MaxLimit 9.
        var mp = Add<AutoMP>(s); mp.mps.Add(Bot("Bot", "Enemy", Brain.StateMachine, candy, hud, ghost)); mp.MaxLimit = 9;
        var am = Add<AutoMonster>(s); am.mps.Add(monster); am.MaxLimit = 3;
        var asm = Add<AutoSmallMonster>(s); asm.mps.Add(small); asm.MaxLimit = 4;
        var ag = Add<AutoGold>(s); ag.mps.Add(coin); ag.MaxLimit = 10;
        // The energy spawner cycles the three potions, with MaxLimit 2.
        var ae = Add<AutoEnergy>(s); ae.mps.AddRange(new[] { energy, morph, box }); ae.MaxLimit = 2;
        // Spots that keep one bot of each other AI, and one monster, alive; the nav-agent bots cast their skill.
        var names = new[] { "Bob", "Nav", "Tree", "Medic", "Mage", "Batty" };
        var brains = new[] { Brain.Classic, Brain.NavAgent, Brain.Tree, Brain.NavAgent, Brain.NavAgent, Brain.NavAgent };
        var skills = new[] { null, "YunXuan", null, "ZhiLiaoBo", "MoFaDan", "BianBianFu" };
        // The three arrays line up by index: names[i], brains[i] and skills[i] describe one
        // creator.
        for (int i = 0; i < names.Length; i++)
        {
            // i % 3 − 1 gives x −25, 0 and 25; the first three sit at z −25 and the rest at z 25,
            // so Bob is at (−25,−25) and Batty at (25,25). Respawn times run from 2 to 7.
            var c = Add<AICreator>(s, "AICreator" + names[i], V(25 * (i % 3 - 1), i < 3 ? -25 : 25));
            c.AIName = names[i]; c.RespawnTime = 2 + i; c.Prefab = Bot(names[i] + "Bot", "Enemy", brains[i], candy, hud, ghost);
            // A null skill gives −1; YunXuan gives 10, ZhiLiaoBo 0, MoFaDan 9 and BianBianFu 11.
            c.Prefab.GetComponent<CharacterSkillManager>().skillId = Array.IndexOf(skillNames, skills[i]);
        }
        // The monster creator sits at (0,45) and respawns after 20.
        var mc = Add<MonsterCreator>(s, "MonsterCreator", V(0, 45)); mc.Prefab = monster; mc.RespawnTime = 20;
        Add<EnemySpawner>(s, "EnemySpawner", V(0, -45)).Enemies = new[] { small }; Add<DisableSpawner>(s);   // an old spawner, switched off
    }

    // ---- helpers ----
    // A new object under parent; without one it is a scene root, kept inactive until Build ends.
    static GameObject Go(string name, GameObject parent = null, Vector3 pos = default)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the parent's transform from being compensated, so pos
        // below is relative to the parent.
        if (parent) go.transform.SetParent(parent.transform, false);
        else { go.SetActive(false); roots.Add(go); }
        // For a root this local position is also its world position.
        go.transform.localPosition = pos;
        return go;
    }
    /// <summary>
    /// Prefabs come from Engine.Prefab and never enter roots, so nothing in them wakes until they
    /// are instantiated.
    /// </summary>
    static GameObject Prefab(string name) { return Engine.Prefab(name); }
    static GameObject Hide(GameObject go) { go.SetActive(false); return go; }
    static T Off<T>(T b) where T : Behaviour { b.enabled = false; return b; }
    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    static T Add<T>(GameObject parent, string name, Vector3 pos = default) where T : Component { return Go(name, parent, pos).AddComponent<T>(); }
    static UILabel Label(GameObject parent, string name, string text = "") { var l = Add<UILabel>(parent, name); l.text = text; return l; }
    static UISprite Sprite(GameObject parent, string name) { return Add<UISprite>(parent, name); }
    /// <summary>
    /// Reuses an existing collider of type T or adds one, then makes it a trigger. size is a
    /// sphere's diameter or a cube's edge, so 1.5 gives a radius of 0.75 or a 1.5 box.
    /// </summary>
    static T Trigger<T>(GameObject go, float size = 1f) where T : Collider
    {
        var c = go.GetComponent<T>();
        if (c == null) c = Add<T>(go);
        c.isTrigger = true;
        if (c is SphereCollider s) s.radius = size / 2; else if (c is BoxCollider b) b.size = Vector3.one * size;
        return c;
    }
    /// <summary>
    /// Adds the UIButton and a ClickTo that sends method to target.
    /// </summary>
    static GameObject Click(GameObject b, MonoBehaviour target, string method)
    {
        Add<UIButton>(b);
        var c = Add<ClickTo>(b); c.target = target; c.method = method;
        return b;
    }
    static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method, Vector3 pos = default)
    {
        return Click(Go(name, parent, pos), target, method);
    }
    /// <summary>
    /// Tweens are added disabled, so they do not play on their own.
    /// </summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener { var t = Off(Add<T>(go)); t.duration = duration; return t; }
    // A blank stand-in for missing art or an effect, removing itself after life seconds when life > 0.
    static GameObject Fx(string name, float life = 0f)
    {
        var p = Prefab(name);
        // A life of zero or less adds no DestroyAfterTime.
        if (life > 0) Add<DestroyAfterTime>(p).lifetime = life;
        return p;
    }
    /// <summary>
    /// V(x, z) is (x, 3, z), a point on the floor's top.
    /// </summary>
    static Vector3 V(float x, float z) { return new Vector3(x, 3, z); }
    // Points of the arena on a ring of radius r around the middle.
    static IEnumerable<Vector3> Ring(int n, float r, float phase = 0f)
    {
        // Point i is at angle phase + 2πi/n, so Ring(4, 40) gives (40,3,0), (0,3,40), (−40,3,0)
        // and (0,3,−40), up to float rounding.
        for (int i = 0; i < n; i++) yield return V(r * Mathf.Cos(phase + i * 2 * Mathf.PI / n), r * Mathf.Sin(phase + i * 2 * Mathf.PI / n));
    }
    static GameObject Points<T>(string group, IEnumerable<Vector3> at) where T : Component
    {
        // One group root with one child per point, named with a 1-based suffix such as Resurgents1
        // to Resurgents6, each holding a T.
        var g = Go(group); int i = 0;
        foreach (var p in at) Add<T>(g, group + ++i, p);
        return g;
    }
    // A prefab instance placed in the scene, under parent.
    static GameObject Place(GameObject prefab, GameObject parent, Vector3 pos)
    {
        // The instance is parented on creation, renamed to the prefab's name without "(Clone)",
        // and positioned in world space.
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name; go.transform.position = pos;
        return go;
    }
}
