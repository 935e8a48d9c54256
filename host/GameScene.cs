// The game's scenes, built as the Unity editor's scene files would hold them: every object the
// scripts find by name, path or tag, with its scripts attached and their inspector fields set.
// Scene 0 is the game scene with the intro menu; scene 1 is the game scene alone. Objects kept by
// DontDestroyOnLoad (the web view, the database access and the game data) are not built again.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>
/// Builds each game scene from code. Register gives the engine one builder per scene index. Build
/// then creates every object in a fixed order, using small helpers that place an object in world
/// coordinates, add or reuse components, and make clips, spline paths and waypoint sets. Build
/// first makes an active Prefabs root, then the controller and the objects kept across loads
/// (reused when Kept finds them at the root), then the player, the level-zero arena, the paths, the
/// signs and each stage, and last deactivates the Prefabs root. Stage builders share objects
/// through arguments (HUD, player, sparkle prefab) or by name, so later lookups depend on the names
/// and parenting set here.
/// </summary>
public static class GameScene
{
    // Registers both scenes; webView puts the game on the WebViewObject back-end.
    public static void Register(bool webView)
    {
        // Only scene 0 passes introMenu true, so only it gets the Intro Menu object; both builders
        // use the same webView choice.
        Engine.RegisterScene(0, () => Build(webView, true));
        Engine.RegisterScene(1, () => Build(webView, false));
    }

    /// <summary>
    /// Takes ground coordinates first and height last: At(0, -5, 2) gives the vector (0, 2, -5), so
    /// every position in this file reads as (x, z, height).
    /// </summary>
    static Vector3 At(float x, float z, float y = 0) => new Vector3(x, y, z);

    static GameObject Obj(string name, Vector3 at, GameObject parent = null, string tag = null, float turn = 0)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        // The parent is set before the position, and position and rotation are then written in
        // world space, so at and turn are world values whatever the parent's placement.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.position = at;
        g.transform.rotation = Quaternion.Euler(0, turn, 0);
        return g;
    }

    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
    {
        // Reuses a component of type T if the object already has one, so a second Add of the same
        // type configures that same component instead of adding another; set runs on whichever one
        // is returned.
        T c = g.GetComponent<T>() ?? g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static GameObject Trigger(string name, Vector3 at, GameObject parent = null, string tag = null)
    {
        GameObject g = Obj(name, at, parent, tag);
        // The same collider-adding path as Solid, except that the box is made a trigger.
        Add<BoxCollider>(g, c => c.isTrigger = true);
        return g;
    }

    static GameObject Solid(string name, Vector3 at, GameObject parent = null, string tag = null)
    {
        GameObject g = Obj(name, at, parent, tag);
        Add<BoxCollider>(g);
        return g;
    }

    static AudioClip Sound(string name) => new AudioClip { name = name };
    static Texture Picture(string name) => new Texture { name = name };

    // A clip loops unless it plays once or ends in an event.
    static AnimationClip Clip(string name, float length = 1, float speed = 0, string atEnd = null, bool once = false)
    {
        // The speed goes only into the z part of averageSpeed: Clip("gallop", 1, 6) gives (0, 0,
        // 6), and the default of 0 gives a zero vector.
        var clip = new AnimationClip { name = name, length = length, averageSpeed = new Vector3(0, 0, speed) };
        // Once when once is set or an end event is given, otherwise Loop. For example,
        // Clip("Fade_Out", 2, atEnd: "OpenGate") plays once and calls OpenGate at 2 seconds.
        clip.wrapMode = once || atEnd != null ? WrapMode.Once : WrapMode.Loop;
        if (atEnd != null) clip.AddEvent(new AnimationEvent { time = length, functionName = atEnd });
        return clip;
    }

    static Animation Animated(GameObject g, params AnimationClip[] clips)
    {
        Animation a = Add<Animation>(g);
        // Each clip is stored under its own name, so later code can read it back by that name, as
        // the grazing deer setup does.
        foreach (AnimationClip c in clips) a[c.name].clip = c;
        return a;
    }

    static Spline Path(string name, params Vector3[] points)
    {
        // The spline object stands on the first point, and each node is a child named "<name> Node
        // <i>" at its own point.
        GameObject g = Obj(name, points[0]);
        Spline s = Add<Spline>(g);
        for (int i = 0; i < points.Length; i++)
        {
            GameObject node = Obj(name + " Node " + i, points[i], g, turn: 0);
            // Node i gets i/(n-1), from 0 at the first node to 1 at the last: three points give 0,
            // 0.5 and 1. A single point gets 0, which avoids dividing by zero.
            Add<SplineNode>(node, n => n.customValue = points.Length > 1 ? (float)i / (points.Length - 1) : 0);
            // Each node faces from its previous point toward its next one, clamped at the ends.
            // With three points, node 0 looks along p1-p0, node 1 along p2-p0 and node 2 along
            // p2-p1. This rotation replaces the turn of 0 given to Obj.
            Vector3 ahead = points[Math.Min(i + 1, points.Length - 1)] - points[Math.Max(i - 1, 0)];
            node.transform.rotation = Quaternion.LookRotation(ahead);
        }
        return s;
    }

    static Transform[] Waypoints(string name, params Vector3[] points)
    {
        // The root stands on the first point, and only its children are returned, named "<name>
        // 0", "<name> 1" and so on.
        GameObject root = Obj(name, points[0]);
        return points.Select((p, i) => Obj(name + " " + i, p, root).transform).ToArray();
    }

    /// <summary>
    /// Root that Prefab parents to. Build replaces it at the start of every scene build and
    /// deactivates it at the end, so Prefab can only be used between those two steps.
    /// </summary>
    static GameObject prefabs;

    // Prefabs live under an inactive root, as assets: they run nothing, and their copies do.
    static GameObject Prefab(string name) => Obj(name, At(0, -50), prefabs);

    /// <summary>
    /// Only root objects are searched. The result is null when no live root object has that name,
    /// and Build takes null to mean the object must be created.
    /// </summary>
    static GameObject Kept(string name) =>
        Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.transform.parent == null);

    static void Build(bool webView, bool introMenu)
    {
        // Must come before any Prefab call, because Prefab parents to this field.
        prefabs = Obj("Prefabs", At(0, -50));
        // This one prefab transform is the sparkle effect for the weapon handler, the flower and
        // berry pickers and the thrown knife.
        Transform sparkles = Prefab("Sparkles").transform;

        // The controller comes first so that its Start runs before the scripts that read it.
        GameObject controllerObj = Obj("GameController", At(0, 0));
        // The controller uses the embedded browser unless the WebViewObject back-end was asked
        // for; the same choice is written into Gen7WebView below.
        GameController controller = Add<GameController>(controllerObj, c => c.useZFBrowser = !webView);
        Add<AudioListener>(controllerObj);
        GameObject webCamera = Obj("Web Camera", At(0, -5, 2));
        // The web camera starts disabled and is only handed to the controller.
        Add<Camera>(webCamera, c => c.enabled = false);

        // On a later load the messages object is still live and reused with its children, so its
        // URL and browser setup stay as they were first built.
        GameObject messagesObj = Kept("CoherentMessages");
        if (messagesObj == null)
        {
            messagesObj = Obj("CoherentMessages", At(0, 0));
            Add<CoherentMessages>(messagesObj);
            Add<Gen7WebView>(messagesObj, v => { v.Url = "html/index.html"; v.useZFBrowser = !webView; });
            // Only the embedded-browser back-end gets a canvas holding a Browser and its raw
            // image; with webView set, no Browser object is built here.
            if (!webView)
            {
                GameObject canvas = Obj("Browser Canvas", At(0, 0), messagesObj);
                Add<Canvas>(canvas);
                Add<AudioListener>(canvas);
                GameObject browser = Obj("Browser", At(0, 0), canvas);
                Add<Browser>(browser);
                Add<UnityEngine.UI.RawImage>(browser);
            }
        }
        // Wiring happens after the if, so the controller points at a kept or a new object alike.
        // GetComponentInChildren with true also searches inactive children, and finds no Browser
        // when the object was built for WebView.
        controller.coherentMessages = messagesObj.GetComponent<CoherentMessages>();
        controller.zfBrowser = messagesObj.GetComponentInChildren<Browser>(true);
        controller.webCameraObj = webCamera;

        // DatabaseAccess and Game Data are created only on the first load, while GameState is
        // created on every build. Game Data, not the GameState object, carries the "GameState"
        // tag.
        if (Kept("DatabaseAccess") == null) Add<DatabaseAccess>(Obj("DatabaseAccess", At(0, 0)));
        if (Kept("Game Data") == null) Add<JSONGameData>(Obj("Game Data", At(0, 0), tag: "GameState"));
        Add<GameState>(Obj("GameState", At(0, 0)));

        GameObject hudObj = Obj("GameHUD", At(0, 0));
        GameHUD hud = Add<GameHUD>(hudObj, h =>
        {
            h.lanceInventoryImage = Picture("lance");
            h.knifeInventoryImage = Picture("knife");
            h.tomahawkInventoryImage = Picture("tomahawk");
            h.arrowInventoryImage = Picture("arrows");
        });
        controller.gameHUD = hud;
        GameObject deadScreen = Obj("Dead Screen", At(0, 0));
        // The dead screen starts with its canvas disabled and its Passed image disabled, while
        // Dead Image stays enabled.
        Add<Canvas>(deadScreen, c => c.enabled = false);
        Add<UnityEngine.UI.Image>(Obj("Dead Image", At(0, 0), deadScreen));
        Add<UnityEngine.UI.Image>(Obj("Passed", At(0, 0), deadScreen), i => i.enabled = false);

        Add<Terrain>(Obj("Terrain", At(0, 0)));

        // The player is built before the stages because BuildStageTwo parents the thrown knife to
        // it and BuildOtherBehaviours makes a spline follower track it. Its start at z -150
        // matches StartHere and the first point of Start Path To Tipi.
        GameObject player = BuildPlayer(controller, sparkles);
        Add<StartScript>(Trigger("StartHere", At(0, -150)));
        Add<StartingColliderScript>(Trigger("Starting Collider", At(0, -140)));
        BuildLevelZero();

        GameObject entrance = Trigger("Entrance Trigger", At(0, 0));
        AudioSource forest = Add<AudioSource>(entrance, a => { a.clip = Sound("forest ambience"); a.volume = 0.6f; });
        // AddComponent is called directly here, because Add would return the forest source already
        // on this object and overwrite its clip and volume.
        AudioSource camp = entrance.AddComponent<AudioSource>();
        camp.clip = Sound("camp ambience");
        camp.volume = 0.4f;
        controller.backgroundSound = Add<BackgroundSound>(entrance, b =>
        {
            b.backgroundForest = forest;
            b.backgroundCamp = camp;
            b.stageFourBackgroundClip = Sound("berry patch ambience");
            b.stageFiveBackgroundClip = Sound("corral ambience");
        });
        // The Wolf Manager is a separate root object at z 90, created inside the setter and handed
        // to TipiEntrance.
        Add<TipiEntrance>(entrance, t => t.wolfManager = Add<WolfManager>(Obj("Wolf Manager", At(0, 90))));

        // Each level marker stands on the first point of that level's outgoing path.
        // SecondLevelStartMarker at (30, 0) starts Path To Pits, Level3StartMarker at (-30, 0)
        // starts Path To Buffalos, and the Level4 and Level5 markers at (-20, -20) and (20, -20)
        // start the berry and corral paths.
        Obj("Level1StartMarker", At(0, 20));
        Obj("SecondLevelStartMarker", At(30, 0), turn: 90);
        Obj("Level3StartMarker", At(-30, 0), turn: -90);
        Obj("Level4StartMarker", At(-20, -20), turn: -135);
        Obj("Level5StartMarker", At(20, -20), turn: 135);
        BuildPaths();
        BuildSigns();
        Add<LakeCollider>(Trigger("Lake", At(100, -15)));

        BuildHerbHunt(hud, sparkles);
        BuildStageTwo(sparkles, player);
        BuildStageThree();
        BuildStageFour(hud, sparkles);
        BuildStageFive();
        // This runs after BuildHerbHunt and before the Prefabs root is deactivated, because it
        // looks up Source Flower and Animated Flower by name.
        BuildOtherBehaviours(hud, player, sparkles);

        if (introMenu) Add<GUIScript>(Obj("Intro Menu", At(0, 0)), g => g.texture = Picture("intro background"));
        // Done last so that name lookups made during the build can still see the prefabs.
        prefabs.SetActive(false);
    }

    static GameObject BuildPlayer(GameController controller, Transform sparkles)
    {
        // The Player tag is the first tag Session.Other tries when a trigger event names no other
        // object.
        GameObject player = Obj("First Person Controller", At(0, -150), tag: "Player");
        Add<CharacterController>(player);
        Add<CharacterMotor>(player);
        Add<FPSKeyboardController>(player, f => f.rotationSpeed = 90);
        Add<CharacterMotorModifier>(player);
        // The controller keeps the message script from this player object.
        controller.webPlayerMessage = Add<WebPlayerMessageScript>(player);
        Add<ConstrainToPath>(player);
        Add<PollingHandlers>(player);
        Add<WeaponHandler>(player, w => { w.sparkleEffect = sparkles; w.yBias = 1; });
        Add<MovePlayer>(player);
        Add<SaveFirstPersonControllerState>(player);
        Add<LaunchWeaponAtTarget>(player);

        // The camera is a child 1.6 units above the player's feet and draws up to 300 units away.
        GameObject camera = Obj("Main Camera", At(0, -150, 1.6f), player);
        controller.firstPersonCamera = Add<Camera>(camera, c => c.farClipPlane = 300);
        controller.characterListener = Add<AudioListener>(camera);
        Add<ZoomPeriod>(camera);
        // The knife, spear and tomahawk models share one spot beside the camera, and each is
        // tagged with its weapon name.
        Obj("Knife", At(0.3f, -149, 1.2f), player, "knife").AddComponent<MeshRenderer>();
        Obj("Spear", At(0.3f, -149, 1.2f), player, "spear").AddComponent<MeshRenderer>();
        Obj("Tomahawk", At(0.3f, -149, 1.2f), player, "tomahawk").AddComponent<MeshRenderer>();
        // The main player's bow does not auto-target; the level-zero bow does.
        Bow(player, At(0.2f, -149.5f, 1.4f), false);
        return player;
    }

    // A bow with its arrow, as a child of the player; the arrow flies along its -forward.
    static Arrow Bow(GameObject owner, Vector3 at, bool autoTarget)
    {
        // The bow carries the two clips, both set to play once, and the "bow-and-arrow" tag.
        GameObject bow = Obj("Bow and Arrow", at, owner, "bow-and-arrow");
        Animated(bow, Clip("LongBowFullPull", once: true), Clip("LongBowFire", 0.5f, once: true));
        // The arrow is turned 180 degrees in world space, so its -forward is world +z whatever the
        // owner faces when it is built.
        GameObject arrowObj = Obj("Arrow", at, bow, "arrow", 180);
        // The arrow body starts kinematic and without gravity.
        Add<Rigidbody>(arrowObj, r => { r.isKinematic = true; r.useGravity = false; });
        Add<TrailRenderer>(arrowObj, t => t.enabled = false);
        Add<AudioSource>(arrowObj, a => a.clip = Sound("bow twang"));
        Add<BoxCollider>(arrowObj);
        Obj("Arrow01", at, arrowObj).AddComponent<MeshRenderer>();
        // The Arrow script is linked back to its bow and returned, so the level-zero player can
        // hold a reference to it.
        return Add<Arrow>(arrowObj, a => { a.initialVelocity = 40; a.bow = bow.transform; a.autoTarget = autoTarget; a.mouseSensitivity = 60; });
    }

    static void BuildLevelZero()
    {
        // The arena sits around x 1000, far from the main map, and the deer, obstacles and exits
        // are its children.
        GameObject arena = Trigger("Level Zero Arena", At(1000, 50));
        Add<Level0ArenaCollider>(arena);
        Obj("Level Zero Start", At(1000, 0), arena);

        // The level0player tag is the second tag Session.Other tries.
        GameObject lz = Obj("Level 0 First Person Controller", At(1000, 0), tag: "level0player");
        Add<CharacterController>(lz);
        Add<CharacterMotor>(lz);
        Add<FPSKeyboardController>(lz, f => f.rotationSpeed = 90);
        Add<CharacterMotorModifier>(lz);
        Add<WeaponHandler>(lz);
        // The music source starts disabled and the camera's listener below starts disabled, unlike
        // the main player's.
        Add<AudioSource>(lz, a => { a.enabled = false; a.clip = Sound("level zero music"); });
        GameObject camera = Obj("Level 0 Camera", At(1000, 0, 1.6f), lz);
        Add<Camera>(camera);
        Add<AudioListener>(camera, l => l.enabled = false);
        // This bow auto-targets, unlike the main player's.
        Arrow arrow = Bow(lz, At(1000.2f, 0.5f, 1.4f), true);
        Add<LevelZeroPlayer>(lz, p => p.arrow = arrow);

        for (int i = 1; i <= 3; i++)
        {
            // Deer 1, 2 and 3 get x 980, 1000 and 1020. Each path is a closed diamond that starts
            // and ends at (x, 40), with side corners 10 units out at z 60 and a far corner at z
            // 80. Each deer starts on that first point.
            float x = 980 + 20 * (i - 1);
            Spline path = Path("Deer Path " + i, At(x, 40), At(x + 10, 60), At(x, 80), At(x - 10, 60), At(x, 40));
            GameObject deer = Trigger("Deer " + i, At(x, 40), arena);
            Animated(deer, Clip("Trot", 1));
            Obj("Deer " + i + " Body", At(x, 40, 1), deer).AddComponent<SkinnedMeshRenderer>();
            Add<DeerLevelZero>(deer, d => { d.deerPath = path; d.trotSpeed = 0.05f; d.impactSound = Sound("deer hit"); });
        }
        foreach (var (name, x, z) in new[] { ("a boulder", 990f, 25f), ("a fallen tree", 1012f, 30f) })
        {
            // The object name drops the article and capitalises the next letter: "a boulder"
            // becomes "Boulder" and "a fallen tree" becomes "Fallen tree", while objectName keeps
            // the full phrase.
            GameObject obstacle = Obj(char.ToUpper(name[2]) + name.Substring(3), At(x, z), arena);
            Add<LevelZeroCollisionObject>(obstacle, o => o.objectName = name);
            // The trigger child is a separate object, so it gets its own LevelZeroCollisionObject
            // with the same objectName.
            Add<LevelZeroCollisionObject>(Trigger(obstacle.name + " Trigger", At(x, z), obstacle), o => o.objectName = name);
        }
        Add<LevelZeroProblemCollider>(Trigger("Level Zero Problem", At(1000, 10), arena));
        // Both exits give the total 12, and only the 5 + 7 exit at x 990 sets isRightAnswer; the 4
        // + 6 exit is at x 1010.
        Add<LevelZeroExitCollider>(Trigger("Exit 5 + 7", At(990, 100), arena), e => { e.isRightAnswer = true; e.problem = "5 + 7"; e.correctTotal = "12"; });
        Add<LevelZeroExitCollider>(Trigger("Exit 4 + 6", At(1010, 100), arena), e => { e.problem = "4 + 6"; e.correctTotal = "12"; });
    }

    static void BuildPaths()
    {
        // Outgoing and return paths meet the markers and stations. For example, Wolves To Flowers
        // starts at HerbPathStart (0, 105), and Return From Flowers starts at the Flower Pick FP
        // Position (60, 175).
        Path("Start Path To Tipi", At(0, -150), At(0, -75), At(0, -10));
        Path("Wolves To Flowers Path", At(0, 105), At(40, 140), At(60, 175));
        Path("Return From Flowers Path", At(60, 175), At(30, 90), At(0, 10));
        Path("Path To Pits", At(30, 0), At(100, 0), At(145, 0));
        // Only Path Over Pits gets PathProperties, with the single property "MoveToNearestNode".
        // It starts at x 145, where Path To Pits ends and BeginPitsMarker stands.
        GameObject pits = Path("Path Over Pits", At(145, 0), At(200, 0), At(260, 0)).gameObject;
        Add<PathProperties>(pits, p => p.properties = new[] { "MoveToNearestNode" });
        // Starts at (260, 20), the same place as PitReturnMarker.
        Path("Return Path From Pits", At(260, 20), At(130, 20), At(10, 10));
        Path("Path To Buffalos", At(-30, 0), At(-100, 0), At(-150, 0));
        Path("Return Path From Buffalos", At(-150, 10), At(-80, 10), At(-10, 5));
        Path("Path To Berries", At(-20, -20), At(-80, -80), At(-120, -120));
        Path("Return Path From Berries", At(-115, -110), At(-60, -50), At(-10, -10));
        Path("Path To Horse Corral", At(20, -20), At(80, -80), At(150, -150));
        Path("Return Path From Horse Corral", At(150, -140), At(80, -70), At(10, -10));
    }

    static void BuildSigns()
    {
        GameObject signs = Obj("Wooden Signs", At(0, 0));
        var groups = new[]
        {
            ("Main Path Signs", At(5, -60)), ("Level 1 Signs", At(5, 60)), ("Level 2 Signs", At(60, 5)),
            ("Level 3 Signs", At(-60, 5)), ("Level 4 Signs", At(-50, -45)), ("Level 5 Signs", At(50, -45)),
            ("Level 1 and 3 Signs", At(-5, 30)),
        };
        foreach (var (name, at) in groups)
        {
            GameObject group = Obj(name, at, signs);
            // The post is named after its group with "Signs" replaced: "Main Path Signs" gives
            // "Main Path Sign Post". signName takes that post name, and every post is set to point
            // to the tipi.
            GameObject post = Obj(name.Replace("Signs", "Sign Post"), at, group);
            Add<SignManager>(post, s => { s.signName = post.name; s.pointsToTipi = true; });
            // The sign board is 2 units above its post.
            Obj("Sign", at + At(0, 0, 2), post).AddComponent<MeshRenderer>();
        }
    }

    static void BuildHerbHunt(GameHUD hud, Transform sparkles)
    {
        // Named and tagged WolfTreeEmpty, 4 units high and turned 180 degrees.
        GameObject tree = Obj("WolfTreeEmpty", At(0, 100, 4), tag: "WolfTreeEmpty", turn: 180);
        Add<WolfScene>(tree);
        Add<HuntingStation>(Trigger("Wolf Tree Hunting Station", At(0, 100)));
        Obj("HerbPathStart", At(0, 105), tag: "HerbPathStart");
        // A four-point loop around (0, 100), 15 units out on each side.
        Transform[] circle = Waypoints("Wolf Circle", At(-15, 100), At(0, 115), At(15, 100), At(0, 85));
        for (int i = 1; i <= 8; i++)
        {
            // Wolf i starts at (-15 + i, 85 + i), so wolf 1 is at (-14, 86) and wolf 8 at (-7,
            // 93). All are solid and tagged "wolf".
            GameObject wolf = Solid("Wolf " + i, At(-15 + i, 85 + i), tag: "wolf");
            Animated(wolf, Clip("WalkInPlace"), Clip("sitidle"), Clip("idle"), Clip("WolfDies 2", 1, once: true));
            Add<AudioSource>(wolf, a => a.clip = Sound("wolf yelp"));
            Obj("Hips", At(-15 + i, 85 + i, 0.5f), wolf).AddComponent<SkinnedMeshRenderer>();
            Add<SetWolfVisibility>(wolf);
            Add<WolfKill>(wolf);
            // Each wolf gets its own list, with one new event for each circle waypoint.
            var moveEvents = circle.Select(_ => new UnityEvent()).ToList();
            // All wolves loop the same circle at speed 2 + 0.2i, from 2.2 for wolf 1 to 3.6 for
            // wolf 8.
            Add<SWS.splineMove>(wolf, m => { m.waypoints = circle; m.loop = true; m.speed = 2 + i * 0.2f; m.events = moveEvents; });
            hoMoveWolf move = Add<hoMoveWolf>(wolf, h => { h.howlSound = Sound("howl"); h.idleTime = 10; });
            // The first entry, for circle[0], calls this wolf's own hoMoveWolf.DelegateStart.
            moveEvents[0].AddListener(move.DelegateStart);
        }

        GameObject station = Trigger("Flower Pick Station", At(60, 180));
        Add<AudioSource>(station);
        GameObject basket = Obj("Basket", At(60, 177, 1), station);
        Renderer basketRenderer = Add<MeshRenderer>(basket);
        Add<AudioSource>(basket, a => a.clip = Sound("ding"));
        for (int i = 1; i <= 6; i++)
        {
            // Six slots at x 59.7 to 60.9, 1.2 high, each holding an Herb.
            GameObject slot = Obj("Slot " + i, At(59.5f + 0.2f * i, 177, 1.2f), basket);
            Obj("Herb", slot.transform.position, slot).AddComponent<MeshRenderer>();
        }
        GameObject animatedFlower = Prefab("Animated Flower");
        Add<AnimateFlowerMotion>(animatedFlower);
        GameObject source = Obj("Source Flower", At(62, 182));
        // PickFlowers sits on the basket and gets the source flower, the animated flower prefab
        // and the sparkle prefab.
        Add<PickFlowers>(basket, p => { p.sourceFlower = source; p.animatedFlowerPrefab = animatedFlower; p.duration = 2; p.yBias = 1; p.sparkleEffect = sparkles; });
        Add<FlowerPickStation>(station, f =>
        {
            f.basket = basket.transform;
            f.basketRenderer = basketRenderer;
            f.gameHUD = hud;
            f.basketCounterImage = Picture("herb basket");
            f.rightFlowerSound = Sound("right flower");
            f.wrongFlowerSound = Sound("wrong flower");
        });
        // Stands at (60, 175), the first point of Return From Flowers Path.
        Obj("Flower Pick FP Position", At(60, 175));
        // Three bunches at x 58, 60 and 62, each solid and tagged with its flower, and all
        // pointing at the same station.
        foreach (var (name, tag, x) in new[] { ("Coneflower Bunch", "purple_coneflower", 58f), ("Yarrow Bunch", "yarrow", 60f), ("Sage Bunch", "sage", 62f) })
            Add<ClickOnFlowerBunch>(Solid(name, At(x, 183), tag: tag), c => c.flowerPickStation = station.transform);
    }

    static void BuildStageTwo(Transform sparkles, GameObject player)
    {
        GameObject wolf = Obj("Attack Wolf", At(110, 5));
        Animated(wolf, Clip("idleNormal"), Clip("death", 1, once: true), Clip("dead"), Clip("run"));
        Add<AudioSource>(wolf, a => { a.enabled = false; a.clip = Sound("growl"); });
        // The knife is nested as Attack Wolf/STANDARD_WOLF_/Knife. The lookup for destinationKnife
        // below uses that exact relative path, so it depends on both names.
        Obj("Knife", At(110, 5, 1), Obj("STANDARD_WOLF_", At(110, 5), wolf)).AddComponent<MeshRenderer>();
        // The wolf runs from (110, 5) to (92, 0) at speed 6, toward the attack trigger at x 80.
        Add<SWS.splineMove>(wolf, m => { m.waypoints = Waypoints("Attack Wolf Path", At(110, 5), At(92, 0)); m.speed = 6; });
        Add<KillWolfWithKnife>(wolf, k => { k.knifeSound = Sound("knife hit"); k.deathSound = Sound("wolf death"); });
        Add<InitiateWolfAttack>(Trigger("wolf-attack-collider", At(80, 0)), w => w.wolf = wolf);
        Trigger("WolfParalyzeBox", At(90, 0));

        // The thrown knife starts as a child of the player, at the same spot as the player's
        // Knife.
        GameObject thrown = Obj("Thrown Knife", At(0.3f, -149, 1.2f), player);
        thrown.AddComponent<MeshRenderer>();
        Add<ThrowKnifeAtWolf>(thrown, t => { t.wolf = wolf; t.destinationKnife = wolf.transform.Find("STANDARD_WOLF_/Knife"); t.sparkleEffect = sparkles; t.yBias = 1; });

        Add<BeginPits>(Trigger("BeginPits", At(140, 0)));
        Obj("BeginPitsMarker", At(145, 0), turn: 90);
        // A plain object with a trigger box, handed to PitGateEntrance as its barrier.
        Collider barrier = Add<BoxCollider>(Obj("Pit Gate Barrier", At(148, 0)), b => b.isTrigger = true);
        Add<PitGateEntrance>(Trigger("PitGateCollider", At(150, 0)), p => p.barrier = barrier);
        Add<FirstPitEntrance>(Trigger("First Pit", At(165, 0)));
        for (int i = 1; i <= 3; i++)
        {
            // Pits stand at x 195, 220 and 245. Each has a jump trigger child 2 units before it,
            // at 193, 218 and 243.
            GameObject pit = Trigger("Pit " + i, At(170 + 25 * i, 0));
            Add<FallInPit>(pit);
            Add<PitJumpEnter>(Trigger("Pit " + i + " Jump", At(168 + 25 * i, 0), pit));
        }
        // At x 260, where Path Over Pits ends.
        Add<PitGateExit>(Trigger("PitGateExit", At(260, 0)));
        Obj("PitReturnMarker", At(260, 20), turn: -90);
    }

    static void BuildStageThree()
    {
        // The plain hunting station is at x -150, where Path To Buffalos ends; the buffalo station
        // is 20 units further.
        Add<HuntingStation>(Trigger("HuntingStation", At(-150, 0)));
        Add<BuffaloHuntingStation>(Trigger("BuffaloHuntingStation", At(-170, 0)));
        for (int i = 1; i <= 5; i++)
        {
            // Bison i stands at (-190 - 5i, -10 + 5i): bison 1 at (-195, -5) and bison 5 at (-215,
            // 15).
            GameObject bison = Solid("Bison " + i, At(-190 - 5 * i, -10 + 5 * i));
            Add<Animator>(bison);
            Add<AudioSource>(bison, a => a.clip = Sound("bison grunt"));
            Add<Bison>(bison, b => b.deathSound = Sound("bison death"));
            // A solid hit box one unit up, as a child that passes collisions to its parent bison.
            Add<PassCollisionToParent>(Solid("Bison " + i + " Hit Box", At(-190 - 5 * i, -10 + 5 * i, 1), bison));
        }
        Obj("Buffalo FP Return Position", At(-150, 10), turn: 90);

        GameObject eagleObj = Obj("Eagle", At(-100, 30));
        Add<AudioSource>(eagleObj, a => a.clip = Sound("eagle call"));
        GameObject frame = Obj("Eagle Frame", At(-100, 30, 20), eagleObj);
        GameObject flap = Obj("Eagle_Flap", At(-100, 30, 20), frame);
        Add<SkinnedMeshRenderer>(flap);
        Add<Animator>(flap);
        // A solid collider under the frame and a trigger under the eagle, each wrapped in a
        // ColliderProxy.
        Add<ColliderProxy>(Solid("Eagle Collider", At(-100, 30, 20), frame));
        Add<ColliderProxy>(Trigger("Eagle Trigger Collider", At(-100, 20), eagleObj));
        Spline glide = Path("Eagle Glide Path", At(-160, 80, 40), At(-130, 50, 25), At(-105, 35, 2));
        // worldPositionStays true keeps the glide nodes where Path placed them, ending 2 units
        // above (-105, 35), while they now move with the eagle.
        glide.transform.SetParent(eagleObj.transform, true);
        Obj("FP Position", At(-100, 20), eagleObj, turn: 0);
        Eagle eagle = Add<Eagle>(eagleObj, e => { e.glideSpeed = 10; e.eagleScreech = Sound("eagle screech"); });
        // Root animation is driven from the flap model, which is linked to the Eagle script and
        // offset half a unit up.
        Add<EagleAnimateRoot>(flap, r => { r.eagle = eagle; r.offset = At(0, 0, 0.5f); });
    }

    static void BuildStageFour(GameHUD hud, Transform sparkles)
    {
        GameObject bear = Obj("Bear", At(-150, -150));
        Animated(bear, Clip("B_Stand_Taunt", 1), Clip("B_Attack_1", 1), Clip("B_Idle"), Clip("B_Run"), Clip("B_Walk"));
        Add<AudioSource>(bear, a => a.clip = Sound("bear roar"));
        // The body renderer starts disabled.
        Obj("Bear Body", At(-150, -150, 1), bear).AddComponent<SkinnedMeshRenderer>().enabled = false;
        // The spear is nested as Bear/armature/root/spear/spear, and its mesh starts hidden.
        GameObject spear = Obj("spear", At(-150, -150, 1.5f), Obj("root", At(-150, -150), Obj("armature", At(-150, -150), bear)));
        Obj("spear", At(-150, -150, 1.5f), spear).AddComponent<MeshRenderer>().enabled = false;
        // A solid barrier at (-130, -130), near the end of the bear's path at (-128, -128).
        Collider barrier = Add<BoxCollider>(Obj("Bear Barrier", At(-130, -130)));
        // Two events to match the two bear waypoints; the second one, for the last waypoint, calls
        // DelegateLastWaypoint.
        var pathEvents = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
        Add<SWS.splineMove>(bear, m => { m.waypoints = Waypoints("Bear Path", At(-150, -150), At(-128, -128)); m.speed = 5; m.events = pathEvents; });
        BearLevel4 bearScript = Add<BearLevel4>(bear, b => { b.runawaySound = Sound("bear whimper"); b.bearBarrier = barrier; });
        pathEvents[1].AddListener(bearScript.DelegateLastWaypoint);

        GameObject bearTrigger = Obj("Level4BearCollider", At(-125, -125));
        // The trigger and its warning box both start disabled. BerryPickStation receives this
        // object as bearCollider.
        Add<BoxCollider>(bearTrigger, c => { c.isTrigger = true; c.enabled = false; });
        Add<BoxCollider>(Obj("Bear Warning Box", At(-125, -125), bearTrigger), c => c.enabled = false);
        Add<Level4BearTrigger>(bearTrigger, t => t.bear = bear);

        GameObject bush = Trigger("Berry Bush", At(-120, -120));
        GameObject basket = Obj("Berry Basket", At(-119, -119, 1), bush);
        // The basket renderer starts disabled, unlike the flower basket's.
        Renderer basketRenderer = Add<MeshRenderer>(basket, r => r.enabled = false);
        Add<AudioSource>(basket, a => a.clip = Sound("plop"));
        // Six berries in the basket, at x -119.2 to -118.7.
        for (int i = 1; i <= 6; i++) Obj("Berry", At(-119.3f + 0.1f * i, -119, 1.2f), basket).AddComponent<MeshRenderer>();
        // The three pick sources are root objects tagged "berry-pick", not children of the bush.
        for (int i = 1; i <= 3; i++) Obj("Berry Pick Source " + i, At(-121 + i, -122, 0.5f), tag: "berry-pick");
        GameObject animatedBerry = Prefab("Animated Berry");
        Add<AnimateBerryMotion>(animatedBerry);
        Add<PickBerries>(basket, p => { p.animatedBerryPrefab = animatedBerry; p.duration = 2; p.yBias = 1; p.sparkleEffect = sparkles; });
        Add<BerryPickStation>(bush, b =>
        {
            b.basket = basket.transform;
            b.basketRenderer = basketRenderer;
            b.gameHUD = hud;
            b.basketCounterImage = Picture("berry basket");
            b.bearCollider = bearTrigger;
        });
        Obj("Berry Pick FP Position", At(-118, -118), turn: -135);
        Obj("Level4ReturnMarker", At(-110, -105), turn: 45);
    }

    static void BuildStageFive()
    {
        Add<Level5TreePageCollider>(Trigger("Level5TreePageCollider", At(60, -60)));
        Add<Level5HorsePageCollider>(Trigger("Level5HorsePageCollider", At(100, -100)));

        GameObject gate = Obj("Corral Gate", At(148, -148));
        Animated(gate, Clip("Open_Gate", 2));
        GameObject rope = Obj("rope_low_poly_truncated", At(147, -147, 1));
        rope.AddComponent<MeshRenderer>();
        // The rope fades for 2 seconds, then calls OpenGate once; DissolveRope is given the gate.
        Animated(rope, Clip("Fade_Out", 2, atEnd: "OpenGate"));
        Add<DissolveRope>(rope, d => d.gate = gate);
        GameObject warrior = Obj("Tomahawk Warrior", At(146, -146));
        warrior.AddComponent<MeshRenderer>();
        // Both warriors' clips call CutRope after 1.5 seconds, and both scripts point at the same
        // rope.
        Animated(warrior, Clip("Cut_Rope_With_Tomahawk", 1.5f, atEnd: "CutRope"));
        Add<CutRopeWithTomahawk>(warrior, c => c.rope = rope);
        // Only the tomahawk warrior is handed to EnableRopeCutting.
        Add<EnableRopeCutting>(Trigger("Rope Cutting Trigger", At(140, -140)), e => e.tomahawk = warrior);
        GameObject knifeWarrior = Obj("Knife Warrior", At(149, -146));
        Animated(knifeWarrior, Clip("Cut_Rope", 1.5f, atEnd: "CutRope"));
        Add<CutRopeWithKnife>(knifeWarrior, c => c.rope = rope);

        // The horse tag is the third tag Session.Other tries.
        GameObject horse = Obj("Horse", At(160, -160), tag: "horse", turn: -45);
        Add<AudioListener>(horse);
        Add<CharacterController>(horse);
        Add<RootMotionComputer>(horse);
        // Walk and gallop carry average speeds of 2 and 6 along z; the other clips have speed 0.
        Animated(horse, Clip("idle"), Clip("walk", 1, 2), Clip("gallop", 1, 6), Clip("grazing"), Clip("kick"), Clip("rearing"), Clip("jump"), Clip("bucking"));
        Add<RootMotionCharacterControlOyateHorse>(horse);
        Add<ConstrainToPath>(horse);
        GameObject horseCamera = Obj("Horse Camera", At(160, -163, 2.5f), horse, turn: -45);
        // The horse camera starts disabled.
        Add<Camera>(horseCamera, c => c.enabled = false);
        Add<MountHorse>(Trigger("Mount Trigger", At(160, -160), horse));
        Add<HorseEasterEgg>(Solid("Painted Horse", At(170, -150)));
    }

    static void BuildOtherBehaviours(GameHUD hud, GameObject player, Transform sparkles)
    {
        foreach (var (name, url, at) in new[] { ("Winter Time", "wintertime_easteregg.html", At(255, 25)), ("Tracking Ability", "tracking_easteregg.html", At(90, -20)) })
        {
            GameObject egg = Trigger(name + " Easter Egg", at);
            // The click target sits at at + (0, 1, 5): 5 units further along z and 1 unit up, as a
            // solid child wrapped in a ColliderProxy.
            ColliderProxy click = Add<ColliderProxy>(Solid(name + " Click", at + At(0, 5, 1), egg));
            Add<EasterEggMovie>(egg, m => { m.movieURL = url; m.mouseClickProxy = click; m.triggerMessage = "Something is hidden here. Click on it!"; });
            // The name picks the second script: Winter Time gets WinterTimeEasterEgg, and every
            // other egg gets TrackingAbilityEasterEgg.
            if (name == "Winter Time") Add<WinterTimeEasterEgg>(egg); else Add<TrackingAbilityEasterEgg>(egg);
        }

        // Builds the same eight clips as the Oyate horse, far off at (300, 300), with
        // respondToInput set.
        GameObject mixamo = Obj("Mixamo Horse", At(300, 300));
        Add<CharacterController>(mixamo);
        Add<RootMotionComputer>(mixamo);
        Animated(mixamo, Clip("idle"), Clip("walk", 1, 2), Clip("gallop", 1, 6), Clip("grazing"), Clip("kick"), Clip("rearing"), Clip("jump"), Clip("bucking"));
        Add<Mixamo.RootMotionCharacterControlHORSE>(mixamo, h => h.respondToInput = true);
        GameObject customWolf = Obj("Custom Wolf", At(310, 300));
        Add<CharacterController>(customWolf);
        Add<RootMotionComputer>(customWolf);
        Animated(customWolf, Clip("idle"), Clip("walk", 1, 1.5f), Clip("trot", 1, 4), Clip("run", 1, 6), Clip("barking"), Clip("eating"), Clip("howl"), Clip("sitidle"), Clip("sniff"));
        Add<RootMotionCharacterControlWOLFCustom>(customWolf);

        GameObject panel = Obj("Button Panel", At(0, 0));
        foreach (string b in new[] { "Left", "Right", "Forward", "Fire", "Jump" })
            Add<UnityEngine.UI.Image>(Obj(b + " Button", At(0, 0), panel));
        Add<ButtonControls>(panel);
        Add<KeyHandler>(Obj("Key Handler", At(0, 0)));

        // The Projectile prefab's Rigidbody is what the launcher near the start is given to shoot.
        Rigidbody body = Add<Rigidbody>(Prefab("Projectile"));
        Add<ShootProjectile>(Obj("Projectile Launcher", At(5, -140, 1)), s => s.projectile = body);

        GameObject fire = Obj("Camp Fire", At(8, 8));
        // The Light is added inside the setter, on the fire object itself.
        Add<Ambiance_Fire>(fire, f => f.firelight = Add<Light>(fire));
        GameObject barrel = Obj("Dissolving Barrel", At(-8, 8));
        Add<MeshRenderer>(barrel);
        Add<DissolveOnSceneLoad>(barrel);
        Add<DissolveRandomPattern>(barrel);

        // A closed loop that starts and ends at (-30, 30).
        Spline demo = Path("Demo Spline", At(-30, 30), At(-20, 40), At(-30, 50), At(-40, 40), At(-30, 30));
        // Three riders share the demo spline. One moves at a fixed speed, one follows the spline
        // point closest to the player, and the last uses PingPong.
        Add<SplineAnimator>(Obj("Spline Rider", At(-30, 30)), s => { s.spline = demo; s.speed = 0.1f; });
        Add<SplineAnimatorClosestPoint>(Obj("Closest Point Follower", At(-30, 30)), s => { s.spline = demo; s.target = player.transform; });
        Add<SplineAnimatorCustomValue>(Obj("Colour Rider", At(-30, 30)), s => { s.spline = demo; s.speed = 0.1f; s.wrapMode = WrapMode.PingPong; });

        Add<DeerGoofingOff>(Obj("Grazing Deer", At(2, -100), turn: 90), d =>
        {
            // Animated runs inside the setter, and the three clips are then read back by the names
            // Animated stored them under.
            Animated(d.gameObject, Clip("deer idle"), Clip("deer eat"), Clip("deer run"));
            d.idleAnimation = d.GetComponent<Animation>()["deer idle"].clip;
            d.eatingAnimation = d.GetComponent<Animation>()["deer eat"].clip;
            d.runningAnimation = d.GetComponent<Animation>()["deer run"].clip;
        });

        // The older flower dialog shows while its basket is in the player's view, behind the start.
        GameObject oldBasket = Obj("Old Flower Basket", At(0, -250, 1));
        // The old basket is at z -250, behind the player's start at -150.
        Add<MeshRenderer>(oldBasket);
        Add<AudioSource>(oldBasket, a => a.clip = Sound("ding"));
        // Three old slots at x 0.2, 0.4 and 0.6, each holding an Herb.
        for (int i = 1; i <= 3; i++) Obj("Herb", At(0.2f * i, -250, 1.2f), Obj("Old Slot " + i, At(0.2f * i, -250, 1.2f), oldBasket)).AddComponent<MeshRenderer>();
        // GameObject.Find sees only active objects. Source Flower comes from BuildHerbHunt, and
        // Animated Flower is found while the Prefabs root is still active. Unlike the stage
        // basket, no yBias is set here.
        Add<PickFlowers>(oldBasket, p => { p.sourceFlower = GameObject.Find("Source Flower"); p.animatedFlowerPrefab = GameObject.Find("Animated Flower"); p.duration = 2; p.sparkleEffect = sparkles; });
        Add<FlowerDialogGUI>(oldBasket, f => { f.gameHUD = hud; f.counterImage = Picture("old basket"); });
    }
}
