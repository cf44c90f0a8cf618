/*
 * Register records one builder per scene with the engine and keeps the server url and cardboard
 * flag in static fields. It must run before the engine boots, as Player does, because the builders
 * read those fields. Obj, Mat, Renderer and Clips are factories that every builder shares.
 * MainScene builds the user rig and the controller, sound, light, canvas and search objects, and
 * hands each script its references. Scene0 to Scene2 add the path, the checkpoints and the walls.
 */
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The experience's scenes in build order, built in code with the objects, names and inspector
/// values that the scripts find or are handed. Art is blank; clips are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>Where the capsule waits: zone 0's first waypoint, below the user's start.</summary>
    public static readonly Vector3 pathStart = new Vector3(-12622.4f, 5638f, 425.985f);
    /// <summary>
    /// Waypoint i sits at pathStart plus (3000·i, 0, 0), so waypoint 8 is 24000 along x. The
    /// checkpoints at 2.5 and 4.5 spacings fall halfway between waypoints 2 and 3 and between
    /// waypoints 4 and 5.
    /// </summary>
    public const float pathSpacing = 3000f;

    static string serverUrl;
    static bool cardboard;

    /// <summary>
    /// The order of the AddScene calls is the build order, counted from 0. PlayerLookingAt treats
    /// level 3 as Zone1 and level 4 as Zone2, so scene1 and scene2 must stay fourth and fifth.
    /// </summary>
    public static void Register(string url, bool isCardboard)
    {
        serverUrl = url;
        cardboard = isCardboard;
        Engine.AddScene("startup", Startup);
        Engine.AddScene("main", MainScene);
        Engine.AddScene("scene0", Scene0);
        Engine.AddScene("scene1", Scene1);
        Engine.AddScene("scene2", Scene2);
    }

    /// <summary>
    /// When rect is set, the object is created with a RectTransform. SetParent with
    /// worldPositionStays false keeps the local transform, so position is an offset from the
    /// parent, or the world position when there is no parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, Vector3 position = default(Vector3), bool rect = false)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    static Material Mat(string name, string property = null, float value = 0)
    {
        Material m = new Material { name = name };
        if (property != null) m.SetFloat(property, value);
        return m;
    }

    static T Renderer<T>(GameObject go, Material material) where T : Renderer
    {
        T r = go.AddComponent<T>();
        r.sharedMaterial = material;
        return r;
    }

    /// <summary>
    /// Each name starts with a two-digit index, as in "07 voice", because Voice finds a clip by
    /// parsing the first two characters. With a count above 100, "100" would read as 10.
    /// </summary>
    static Object[] Clips(string kind, int count)
    {
        return Enumerable.Range(0, count).Select(i => (Object)new AudioClip { name = i.ToString("00") + " " + kind }).ToArray();
    }

    static void Startup()
    {
        StartupSample startup = Obj("Startup").AddComponent<StartupSample>();
        startup.delayBeforeLoad = 0.5f;
        startup.sceneToLoad = "main";
    }

    static void MainScene()
    {
        // All the controllers share this one object named "GameObject". PlayerLookingAt gets
        // NavigationController, Zone1 and Zone2 from its own object, and WebServiceBing finds
        // Zone1 by this exact name.
        GameObject go = Obj("GameObject");
        Init init = go.AddComponent<Init>();
        ChangeScene changeScene = go.AddComponent<ChangeScene>();
        NavigationController nc = go.AddComponent<NavigationController>();
        Sound sound = go.AddComponent<Sound>();
        Voice voice = go.AddComponent<Voice>();
        Illumination illumination = go.AddComponent<Illumination>();
        PlayerLookingAt looking = go.AddComponent<PlayerLookingAt>();
        Zone1 zone1 = go.AddComponent<Zone1>();
        Zone2 zone2 = go.AddComponent<Zone2>();
        go.AddComponent<VRController>();

        // The user has the same x and z as pathStart and is 28.7 higher, so the waiting capsule is
        // right below. A yaw of 90° faces +x, the direction in which the waypoints advance.
        GameObject user = Obj("User", null, new Vector3(-12622.4f, 5666.7f, 425.985f));
        user.transform.eulerAngles = new Vector3(0, 90, 0);
        Hologram hologram = user.AddComponent<Hologram>();
        Interface hud = user.AddComponent<Interface>();
        user.AddComponent<NavMeshAgent>().enabled = false;
        user.AddComponent<navMove>();
        user.AddComponent<DontDestroyUser>();

        // Unity sends trigger messages only when one of the two colliders has a Rigidbody. The
        // Scene0 checkpoints have none, so this kinematic, gravity-free body is what lets the
        // user's box set them off.
        GameObject collider = Obj("Collider", user);
        collider.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        Rigidbody body = collider.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;

        GameObject miscs = Obj("Miscs", user);
        GameObject screen = Obj("ScreenRight", miscs, new Vector3(2, 0, 1));
        screen.AddComponent<CubeHolo>();
        for (int i = 0; i < 3; i++) Renderer<MeshRenderer>(Obj("Holo" + i, screen), Mat("Holo", "_EmissionGain", 1f));
        Renderer<MeshRenderer>(Obj("CircleLight", miscs, new Vector3(0, 3, 0)), Mat("CircleLight"));
        Light pointLight = Obj("PointLight", miscs, new Vector3(0, 2, 0)).AddComponent<Light>();
        pointLight.intensity = 0;
        GameObject neon = Obj("NeonLights", miscs);
        Light light1 = Obj("Light1", miscs, new Vector3(0, 4, 2)).AddComponent<Light>();
        Light light2 = Obj("Light2", miscs, new Vector3(0, 4, -2)).AddComponent<Light>();

        GameObject rig = Obj("OVRCameraRig", user);
        GameObject space = Obj("TrackingSpace", rig);
        // Player.Step finds this object by name to turn the head toward the look target. It is
        // also the look camera that PlayerLookingAt casts its ray from, so renaming it breaks
        // both.
        GameObject eye = Obj("CenterEyeAnchor", space, new Vector3(0, 1.2f, 0));
        eye.AddComponent<Camera>();
        Obj("RightEyeAnchor", space, new Vector3(0.03f, 1.2f, 0)).AddComponent<Camera>();
        GameObject mask = Obj("Mask", eye, new Vector3(0, 0, 0.5f));
        Renderer<MeshRenderer>(mask, Mat("FadeMask"));
        mask.SetActive(false);
        GameObject mask2 = Obj("Mask2", eye, new Vector3(0, 0, 0.5f));
        Renderer<MeshRenderer>(mask2, Mat("FadeMask2"));
        mask2.SetActive(false);
        GameObject reticle = Obj("Reticle", eye, new Vector3(0, 0, 2));
        reticle.AddComponent<MeshRenderer>();
        reticle.AddComponent<DontDestroyReticle>();
        reticle.SetActive(false);

        GameObject canvas = Obj("Hologram Canvas", user, new Vector3(0, 1.2f, 3));
        canvas.transform.localScale = new Vector3(0.012f, 0, 0.012f);
        GameObject panel = Obj("Panel", canvas);
        GameObject field = null;
        // The eight screens all start inactive. Screen1 holds the search input at
        // Input/InputField, and Screen3 and Screen4 each hold a Name text.
        for (int i = 0; i < 8; i++)
        {
            GameObject s = Obj("Screen" + i, panel, default(Vector3), true);
            if (i == 1)
            {
                field = Obj("InputField", Obj("Input", s, default(Vector3), true), default(Vector3), true);
                field.AddComponent<InputField>();
                field.AddComponent<Image>();
            }
            if (i == 3 || i == 4) Obj("Name", s, default(Vector3), true).AddComponent<Text>();
            s.SetActive(false);
        }

        GameObject shield = Obj("Shield", user, new Vector3(0, 1.2f, 1));
        shield.AddComponent<MeshRenderer>();
        shield.AddComponent<Playback>();
        shield.SetActive(false);

        GameObject gauges = Obj("HUD", user, new Vector3(0, 1.2f, 2));
        hud.rangeLeft = Obj("RangeLeft", gauges, new Vector3(-1, 0, 0), true);
        hud.rangeLeftText = Obj("RangeLeftText", gauges, new Vector3(-1.2f, 0, 0), true);
        hud.rangeLeftText.AddComponent<Text>();
        hud.rangeRight = Obj("RangeRight", gauges, new Vector3(1, 0, 0), true);
        hud.rangeRightText = Obj("RangeRightText", gauges, new Vector3(1.2f, 0, 0), true);
        hud.rangeRightText.AddComponent<Text>();

        GameObject keyboard = Obj("Keyboard", user, new Vector3(0, 0.6f, 1));
        keyboard.AddComponent<MeshRenderer>().enabled = false;

        GameObject webcam = Obj("Webcam", user, new Vector3(-1, 1.2f, 2));
        webcam.AddComponent<MeshRenderer>();
        webcam.AddComponent<WebCamPhotoCamera>();
        webcam.SetActive(false);

        GameObject particles = Obj("SpeedParticles", user, new Vector3(0, 1, 10));
        particles.AddComponent<ParticleSystem>();
        speedParticles speed = particles.AddComponent<speedParticles>();
        speed.cam1 = speed.cam2 = eye.GetComponent<Camera>();

        // The six sources are made in this order and read back by index just below, so inserting a
        // name shifts every assignment.
        AudioSource[] sources = new[] { "Effect", "Effect2", "Effect3", "Ambiance", "Capsule", "Voice" }
            .Select(n => Obj("Audio Source - " + n, user).AddComponent<AudioSource>()).ToArray();
        sound.audioClipEffect = sources[0];
        sound.audioClipEffect2 = sources[1];
        sound.audioClipEffect3 = sources[2];
        sound.audioClipAmbiance = sources[3];
        sound.audioClipCapsule = sources[4];
        // The clips run from "00 sound" to "18 sound" and from "00 voice" to "34 voice". A Voice
        // id outside 0 to 34 leaves the source with a null clip.
        sound.sounds = Clips("sound", 19);
        voice.audioClipVoice = sources[5];
        voice.sounds = Clips("voice", 35);

        // With this list, setIllumination(1, 2, …) turns Light1 to (0, 0.6, 1), and light 0
        // changes both lights.
        illumination.lights = new[] { light1, light2 };
        illumination.colors = new[] { Color.black, Color.white, new Color(0, 0.6f, 1f) };
        looking.reticle = reticle;

        // Door and Clouds are root objects, not children of User. The door stands 159.7 ahead of
        // the user's start along +x and 7 lower.
        GameObject door = Obj("Door", null, new Vector3(-12462.7f, 5659.7f, 427.36f));
        door.AddComponent<MeshRenderer>();
        door.AddComponent<DontDestroyDoor>();
        GameObject clouds = Obj("Clouds", null, new Vector3(-12000, 5500, 425));
        clouds.AddComponent<DontDestroyClouds>();

        GameObject debug = Obj("Debug Canvas");
        FPSDisplay fps = debug.AddComponent<FPSDisplay>();
        fps.textGO1 = Obj("FPS Left", debug);
        fps.textGO2 = Obj("FPS Right", debug);
        Obj("Text", fps.textGO1).AddComponent<Text>();
        Obj("Text", fps.textGO2).AddComponent<Text>();
        debug.AddComponent<DontDestroyDebug>();
        Obj("Sun").AddComponent<Light>().gameObject.AddComponent<DontDestroySun>();
        Obj("Pointers").AddComponent<DontDestroyPointers>();
        Obj("GAv3").AddComponent<GoogleAnalyticsV3>();
        GameObject fade = Obj("FadeCanvas");
        fade.AddComponent<Image>();

        // WebServiceBing gets Search from its own object, and GooglePage puts its pages under its
        // own transform, so all three components must stay on this object. Player finds it by the
        // name SearchObject.
        GameObject searchObject = Obj("SearchObject");
        Search search = searchObject.AddComponent<Search>();
        searchObject.AddComponent<WebServiceBing>();
        GooglePage pages = searchObject.AddComponent<GooglePage>();
        pages.font = new Font { name = "Arial" };
        pages.fontMaterial = Mat("Font Material");
        search.KeyboardObject = keyboard;
        search.input = field;
        search.webcam = webcam;
        search.init = init;
        search.OVRCameraRig = rig;
        search.url = serverUrl;

        nc.user = user;
        nc.lookCamera = nc.cam1 = nc.cam2 = eye;
        nc.door = door;
        nc.clouds = clouds;
        nc.neonLights = neon;
        nc.SP = speed;
        changeScene.mask = mask;
        changeScene.mask2 = mask2;
        hologram.canvas = canvas;
        hologram.shield = shield;
        zone1.user = zone2.user = user;
        zone1.eye = Prefab(Eye());
        zone2.BallsObject = Prefab(Balls()).transform;
        init.FadeCanvas = fade;
        init.isCardboard = cardboard;
        init.CardboardCanvas = Prefab(CardboardCanvas());
        if (cardboard)
        {
            GameObject viewer = Obj("GvrViewerMain", user);
            viewer.AddComponent<GvrViewer>();
            Obj("Head", viewer).AddComponent<GvrHead>();
        }
    }

    static GameObject Prefab(GameObject go)
    {
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Eye()
    {
        GameObject eye = Obj("Eye");
        eye.AddComponent<SpriteRenderer>();
        return eye;
    }

    static GameObject Balls()
    {
        // The seven balls start inactive, 12 apart in x from -36 to 36, with odd indices raised by
        // 8. For example, Ball3 is at local (0, 8, 0) and Ball6 at (36, 0, 0). Only Ball6 gets a
        // Rigidbody. BallsList keeps the balls in index order.
        GameObject balls = Obj("Balls", null, new Vector3(0, 5, 160));
        BallsList list = balls.AddComponent<BallsList>();
        for (int i = 0; i < 7; i++)
        {
            GameObject ball = Obj("Ball" + i, balls, new Vector3(-36 + i * 12, (i % 2) * 8, 0));
            ball.transform.localScale = new Vector3(6, 6, 6);
            Renderer<MeshRenderer>(ball, Mat("Ball"));
            ball.AddComponent<BoxCollider>();
            GameObject glow = Obj("Glow", ball);
            glow.transform.localScale = Vector3.zero;
            glow.AddComponent<MeshRenderer>();
            if (i == 6) ball.AddComponent<Rigidbody>().useGravity = false;
            ball.SetActive(false);
            list.balls.Add(ball);
        }
        return balls;
    }

    static GameObject CardboardCanvas()
    {
        // Player's start command finds this HomeScript by type, writes the name into NameInput and
        // calls startExperience.
        GameObject canvas = Obj("Cardboard Canvas", null, default(Vector3), true);
        HomeScript home = canvas.AddComponent<HomeScript>();
        home.nameInput = Obj("NameInput", canvas, default(Vector3), true).AddComponent<InputField>();
        return canvas;
    }

    /// <summary>
    /// Each post's Icon material takes the post's own name, for example "PostFb", with an emission
    /// gain of 0.54.
    /// </summary>
    static GameObject Post(string name)
    {
        GameObject post = Obj(name);
        post.AddComponent<Rigidbody>().useGravity = false;
        post.AddComponent<BoxCollider>().size = new Vector3(800, 800, 100);
        Renderer<MeshRenderer>(Obj("Icon", post), Mat(name, "_EmissionGain", 0.54f));
        return Prefab(post);
    }

    static GameObject Checkpoints(params Vector3[] points)
    {
        GameObject checkpoints = Obj("Checkpoints");
        for (int i = 0; i < points.Length; i++) Obj("Checkpoint" + i, checkpoints, points[i]);
        return checkpoints;
    }

    static void Scene0()
    {
        GameObject path = Obj("path", Obj("Waypoint Manager"));
        path.AddComponent<PathManager>();
        for (int i = 0; i < 9; i++) Obj("Waypoint " + i, path, pathStart + new Vector3(pathSpacing * i, 0, 0));

        // CheckPoint3 is 7500 along x from pathStart, and CheckPoint9 is 13500 along. Each trigger
        // is 40 thick along the path and 400 by 400 across it.
        GameObject checkPoint3 = Obj("CheckPoint3", null, pathStart + new Vector3(pathSpacing * 2.5f, 0, 0));
        checkPoint3.AddComponent<BoxCollider>().size = new Vector3(40, 400, 400);
        checkPoint3.GetComponent<BoxCollider>().isTrigger = true;
        checkPoint3.AddComponent<CheckPoint3>();
        GameObject checkPoint9 = Obj("CheckPoint9", null, pathStart + new Vector3(pathSpacing * 4.5f, 0, 0));
        checkPoint9.AddComponent<BoxCollider>().size = new Vector3(40, 400, 400);
        checkPoint9.GetComponent<BoxCollider>().isTrigger = true;
        checkPoint9.AddComponent<CheckPoint9>();

        Obj("EventSystem").AddComponent<LookInputModule>();
    }

    static void Scene1()
    {
        Checkpoints(new Vector3(0, 0, -100), new Vector3(0, 0, 0), new Vector3(0, 0, 20), new Vector3(0, 0, -40), new Vector3(0, 200, -40));
        Obj("Door", null, new Vector3(0, 0, -20)).AddComponent<MeshRenderer>();
    }

    static void Scene2()
    {
        // The page wall is at z 200 and ClonePosts at z 190, 10 in front of it, beyond the last
        // checkpoint at z 150.
        Checkpoints(new Vector3(0, 0, 0), new Vector3(0, 0, 50), new Vector3(0, 0, 100), new Vector3(0, 0, 150));

        GameObject walls = Obj("Walls");
        PageWall wall = walls.AddComponent<PageWall>();
        wall.photoArea = Obj("PhotoArea", walls, new Vector3(-20, 10, 200));
        GameObject page = Obj("Page", walls, new Vector3(0, 10, 200));
        wall.usernameMesh = Obj("Username", page);
        wall.usernameMesh.AddComponent<TextMesh>();

        ClonePosts posts = Obj("ClonePosts", null, new Vector3(0, 0, 190)).AddComponent<ClonePosts>();
        posts.particleFb = Post("PostFb");
        posts.particleTw = Post("PostTw");
        posts.particleIn = Post("PostIn");
    }
}
