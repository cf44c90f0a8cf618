/*
 * Builds small scenes by hand inside Engine.Build after Harness.Empty and checks single components
 * against the engine clock: Engine.Step advances one frame, Engine.Run a span of seconds, and
 * Engine.RunUntil a condition within a time limit. Results are read straight from transforms,
 * material colours, particle start colours and log lines. Each assertion pins a timing, a mapping
 * from input to output, or a clamp. Angle compares rotations regardless of quaternion sign, and
 * Mask makes the inactive, material-bearing objects that the fade scripts switch on and off.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 14 to 17: the small scripts on objects built by the test.</summary>
public class ScriptTests
{
    /// <summary>
    /// 2·acos(|dot|) is the angle between two rotations, in degrees. The absolute value treats q
    /// and -q as the same rotation, and Min stops a dot that rounds just above 1 from sending Acos
    /// to NaN. Example: identity against Euler(0, 40, 0) gives a dot of cos 20°, so the result is
    /// 40.
    /// </summary>
    static float Angle(Quaternion a, Quaternion b)
    {
        return Mathf.Acos(Mathf.Min(Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1f)) * 2f * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Masks start inactive with their own material, so the tests can see the fade code switch them
    /// on.
    /// </summary>
    static GameObject Mask(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        go.SetActive(false);
        return go;
    }

    static float Alpha(GameObject mask, string property) { return mask.GetComponent<MeshRenderer>().sharedMaterial.GetColor(property).a; }

    [Fact]
    public void ChangeSceneFadesBothMasksSlowAndFog()
    {
        Harness.Empty();
        ChangeScene cs = null;
        GameObject mask = null, mask2 = null;
        Engine.Build(() =>
        {
            cs = new GameObject("GameObject").AddComponent<ChangeScene>();
            cs.mask = mask = Mask("Mask");
            cs.mask2 = mask2 = Mask("Mask2");
        });
        Engine.Step();

        // fadeIn(1, 0) drives mask 0 to full tint alpha within 2.5 s and leaves mask2 untouched;
        // fadeOut brings the alpha back to about 0 and deactivates the mask.
        cs.fadeIn(1f, 0);
        Engine.Run(2.5f);
        Assert.InRange(Alpha(mask, "_TintColor"), 1f, 1.011f);
        Assert.True(mask.activeSelf);
        Assert.False(mask2.activeSelf);
        cs.fadeOut(1f, 0);
        Engine.Run(2.5f);
        Assert.InRange(Alpha(mask, "_TintColor"), -0.011f, 0f);
        Assert.False(mask.activeSelf);

        // The third argument delays the fog fade: the mask is still off at 9.9 s, and by about 30
        // s its alpha has settled near 0.5 rather than 1.
        cs.fadeInSlowFog(1f, 0, 10f);
        Engine.Run(9.9f);
        Assert.False(mask.activeSelf);
        Engine.Run(20.2f);
        Assert.InRange(Alpha(mask, "_TintColor"), 0.45f, 0.55f);
        // fadeInSlow(0.5) goes on from 0.5 slowly: the alpha is still near 0.5 after 20 s and full
        // after 41 s, with the red channel at 0.5.
        cs.fadeInSlow(0.5f);
        Engine.Run(20f);
        Assert.InRange(Alpha(mask, "_TintColor"), 0.45f, 0.55f);
        Engine.Run(21f);
        Assert.InRange(Alpha(mask, "_TintColor"), 1f, 1.001f);
        Assert.Equal(0.5f, mask.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_TintColor").r);

        // Index 1 fades mask2 through _Color instead of _TintColor and switches mask 0 off; two
        // frames in, the alpha is already 0.2.
        cs.fadeIn(0.5f, 1);
        Engine.Step();
        Engine.Step();
        Assert.Equal(0.2f, Alpha(mask2, "_Color"), 4);
        Assert.False(mask.activeSelf);
        Assert.True(mask2.activeSelf);
        Engine.Run(1f);
        Assert.InRange(Alpha(mask2, "_Color"), 1f, 1.11f);
        cs.fadeOut(0.5f, 1);
        Engine.Run(1f);
        Assert.InRange(Alpha(mask2, "_Color"), -0.11f, 0f);
        Assert.False(mask2.activeSelf);
    }

    [Fact]
    public void FadeScriptsTriggerAndFlashFadeTheirImages()
    {
        Harness.Empty();
        FadeScript fs = null, black = null;
        FadeScript2 fs2 = null;
        Flash flash = null;
        Engine.Build(() =>
        {
            GameObject a = new GameObject("Fade"), b = new GameObject("Fade2"), c = new GameObject("Black");
            fs = a.AddComponent<FadeScript>();
            fs.img = a.AddComponent<Image>();
            fs2 = b.AddComponent<FadeScript2>();
            fs2.img = b.AddComponent<Image>();
            black = c.AddComponent<FadeScript>();
            black.img = c.AddComponent<Image>();
            fs.Delay = fs2.Delay = 1f;
            c.SetActive(false);
            flash = new GameObject("Flash").AddComponent<Flash>();
            flash.mask = Mask("FlashMask");
            GameObject trigger = new GameObject("Trigger");
            trigger.transform.position = new Vector3(0, 0, 5);
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            trigger.AddComponent<TriggerEnterCheck>().fs = black;
            GameObject mover = new GameObject("Mover");
            mover.AddComponent<BoxCollider>();
            Rigidbody body = mover.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.velocity = new Vector3(0, 0, 5);
        });
        flash.flashIt();

        // Both fade images keep full alpha at 0.6 s, before their 1 s Delay. The black fade turns
        // on only when the mover, at 5 units/s, reaches the trigger 5 units ahead.
        Engine.Run(0.6f);
        Assert.Equal(1f, fs.img.color.a);
        Assert.Equal(1f, fs2.img.color.a);
        Assert.False(black.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => black.gameObject.activeSelf, 1f));
        Assert.Equal(Color.black, black.img.color);

        // The flash mask appears about 2 s after flashIt, peaks near 0.1 alpha, and is off again
        // before 3 s with its alpha back at about 0.
        Assert.True(Engine.RunUntil(() => flash.mask.activeSelf, 2f));
        Assert.InRange(Engine.Now, 1.99f, 2.05f);
        float top = 0;
        while (flash.mask.activeSelf && Engine.Now < 3f)
        {
            Engine.Step();
            top = Math.Max(top, Alpha(flash.mask, "_TintColor"));
        }
        Assert.InRange(top, 0.099f, 0.111f);
        Assert.False(flash.mask.activeSelf);
        Assert.InRange(Alpha(flash.mask, "_TintColor"), -0.011f, 0.001f);

        // At 3.2 s in total, both images have faded out and cleared bDoIt.
        Engine.Run(3.2f - Engine.Now);
        Assert.True(fs.img.color.a <= 0f && !fs.bDoIt);
        Assert.True(fs2.img.color.a <= 0f && !fs2.bDoIt);
    }

    [Fact]
    public void FacingScriptsTurnTowardTheViewer()
    {
        Harness.Empty();
        // The gyro attitude is set before building, so the gyro script's later rotation is
        // measured from this 30° start.
        Engine.gyroAttitude = Quaternion.Euler(0, 30, 0);
        GameObject eye = null, label = null, ui = null, glow = null, gyro = null, cube = null;
        Engine.Build(() =>
        {
            eye = new GameObject("CenterEyeAnchor", typeof(Camera));
            eye.transform.SetParent(new GameObject("TrackingSpace").transform);
            eye.transform.parent.SetParent(new GameObject("OVRCameraRig").transform);
            eye.transform.parent.parent.SetParent(new GameObject("User").transform);
            eye.transform.position = new Vector3(0, 1, 0);
            label = new GameObject("Label", typeof(TextLookAtCamera));
            ui = new GameObject("UI");
            UILookAtCamera look = ui.AddComponent<UILookAtCamera>();
            look.cam = eye.GetComponent<Camera>();
            look.autoRotate = true;
            glow = new GameObject("Glow");
            glow.AddComponent<GlowPlaneOrient>().m_Camera = eye.GetComponent<Camera>();
            new GameObject("Plane", typeof(MeshRenderer)).transform.SetParent(glow.transform);
            new GameObject("Text").transform.SetParent(label.transform);
            new GameObject("Panel").transform.SetParent(ui.transform);
            label.transform.position = new Vector3(3, 1, 10);
            ui.transform.position = new Vector3(-4, 20, 6);
            gyro = new GameObject("Gyro", typeof(GyroTest));
            cube = new GameObject("Cube", typeof(CubeRotation));
        });
        // The eye is pitched by quaternion x 0.1, and w √0.99 keeps the quaternion at unit length.
        eye.transform.rotation = new Quaternion(0.1f, 0, 0, Mathf.Sqrt(0.99f));
        Engine.Step();

        Vector3 toEye = (eye.transform.position - label.transform.position).normalized;
        Assert.True((label.transform.forward - toEye).magnitude < 1e-3f);
        Assert.Equal(180f, label.transform.GetChild(0).localEulerAngles.y, 2);
        Assert.Equal(180f, ui.transform.GetChild(0).localEulerAngles.y, 2);
        // The UI height follows 10 + (x + 0.2) · 50 of the eye's quaternion x, so here 10 + 0.3 ·
        // 50 = 25.
        Assert.Equal(25f, ui.transform.localPosition.y, 2);
        eye.transform.rotation = Quaternion.Euler(-10, 40, 0);
        Engine.Step();
        Assert.Equal(10 + (eye.transform.rotation.x + 0.2f) * 50, ui.transform.localPosition.y, 2);
        Assert.True((glow.transform.forward + eye.transform.forward).magnitude < 1e-3f);
        Assert.Equal(0f, glow.transform.GetChild(0).GetComponent<Renderer>().material.color.a);
        float kept = ui.transform.localPosition.y;
        // At x 0.3 the formula would give 35, but the height must stay where it was.
        eye.transform.rotation = new Quaternion(0.3f, 0, 0, Mathf.Sqrt(0.91f));
        Engine.Step();
        Assert.Equal(kept, ui.transform.localPosition.y);

        // The gyro rotation is relative to the start: attitude 30 gives identity, 70 gives 40
        // about y, and one touch resets it to identity.
        Assert.True(gyro.transform.localRotation == Quaternion.identity);
        Engine.gyroAttitude = Quaternion.Euler(0, 70, 0);
        Engine.Step();
        Assert.True(Angle(gyro.transform.localRotation, Quaternion.Euler(0, 40, 0)) < 0.1f);
        Engine.touchCount = 1;
        Engine.Step();
        Assert.True(gyro.transform.localRotation == Quaternion.identity);

        // One second of CubeRotation must turn the cube by about 4√3, roughly 6.93 degrees.
        Quaternion before = cube.transform.rotation;
        Engine.Run(1f);
        Assert.Equal(4f * Mathf.Sqrt(3), Angle(before, cube.transform.rotation), 1);
    }

    [Fact]
    public void ParticlesSpawnFollowTheSpeedAndGravityPushesMovingBodies()
    {
        Harness.Empty();
        GameObject particle = new GameObject("Particle");
        Engine.MakePrefab(particle);
        NavMeshAgent agent = null;
        speedParticles speed = null;
        Rigidbody plain = null, pushed = null, resting = null;
        Engine.Build(() =>
        {
            ParticlesFall fall = new GameObject("Fall").AddComponent<ParticlesFall>();
            fall.transform.position = new Vector3(100, 0, 0);
            fall.particle = particle;
            fall.minX = -5; fall.maxX = 5; fall.minY = 0; fall.maxY = 2; fall.minZ = -1; fall.maxZ = 1;
            fall.maxParticles = 6;
            GameObject user = new GameObject("User");
            agent = user.AddComponent<NavMeshAgent>();
            agent.speed = 1000;
            new GameObject("GameObject").AddComponent<NavigationController>().user = user;
            speed = new GameObject("Speed", typeof(ParticleSystem)).AddComponent<speedParticles>();
            plain = new GameObject("Plain").AddComponent<Rigidbody>();
            pushed = new GameObject("Pushed", typeof(GravityCorrecter)).AddComponent<Rigidbody>();
            resting = new GameObject("Resting", typeof(GravityCorrecter)).AddComponent<Rigidbody>();
            resting.useGravity = false;
        });
        Engine.Step();

        // Spawns are offset from the spawner at x 100, so x falls in 95 to 105, and exactly six,
        // particle0 to particle5, exist.
        for (int i = 0; i < 6; i++)
        {
            Vector3 p = GameObject.Find("particle" + i).transform.position;
            Assert.True(p.x >= 95 && p.x <= 105 && p.y >= 0 && p.y <= 2 && p.z >= -1 && p.z <= 1, p.ToString());
        }
        Assert.Null(GameObject.Find("particle6"));

        ParticleSystem system = speed.GetComponent<ParticleSystem>();
        // While on, start alpha is speed / 2000: 1000 gives 0.5 and 300 gives 0.15. Switching off
        // zeroes it at once, and later speeds leave it at 0.
        speed.setParticles(true);
        Engine.Step();
        Assert.Equal(0.5f, system.startColor.a, 4);
        agent.speed = 300;
        Engine.Step();
        Assert.Equal(0.15f, system.startColor.a, 4);
        speed.setParticles(false);
        Assert.Equal(0f, system.startColor.a);
        agent.speed = 1500;
        Engine.Step();
        Assert.Equal(0f, system.startColor.a);

        // After one second, a body with GravityCorrecter has fallen about twenty times as far as a
        // plain one, and one without gravity stays at 0.
        Engine.Run(1f);
        float ratio = pushed.transform.position.y / plain.transform.position.y;
        Assert.InRange(ratio, 19f, 21f);
        Assert.Equal(0f, resting.transform.position.y);
    }

    [Fact]
    public void DontDestroyScriptsKeepTheirObjectAndOneCopy()
    {
        Harness.Empty();
        // The kept types only need to survive the load; the single types must also end with
        // exactly one instance each.
        Type[] kept = { typeof(DontDestroyClouds), typeof(DontDestroyDoor) };
        Type[] single = { typeof(DontDestroyDebug), typeof(DontDestroyPointers), typeof(DontDestroyReticle), typeof(DontDestroySun), typeof(DontDestroyUser) };
        Action build = () =>
        {
            foreach (Type type in kept.Concat(single)) new GameObject(type.Name, type);
            new GameObject("Scenery");
        };
        // Both scenes build the same objects, so loading the second makes a new copy of every
        // type.
        Engine.AddScene("first", build);
        Engine.AddScene("second", build);
        Engine.Boot();
        GameObject scenery = GameObject.Find("Scenery");
        GameObject[] originals = kept.Concat(single).Select(t => GameObject.Find(t.Name)).ToArray();
        // Two steps after LoadLevel(1) the second scene is active, the unmarked Scenery is gone,
        // and every original object survives.
        Application.LoadLevel(1);
        Engine.Step();
        Engine.Step();

        Assert.Equal("second", Engine.SceneName);
        Assert.False(scenery);
        Assert.All(originals, o => Assert.True(o));
        // Each single type has exactly one instance, and that instance is the original, so the
        // copies from the second scene were removed.
        foreach (Type type in single)
        {
            MonoBehaviour[] copies = Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType() == type).ToArray();
            Assert.Single(copies);
            Assert.Contains(copies[0].gameObject, originals);
        }
    }

    [Fact]
    public void EndScreenAndTweenSequenceRunOnTime()
    {
        Harness.Empty();
        GameObject screen = null, cube = null;
        Engine.Build(() =>
        {
            screen = new GameObject("Screen1");
            screen.SetActive(false);
            new GameObject("End").AddComponent<EndScreen>().screen1 = screen;
            cube = new GameObject("Cube", typeof(MeshRenderer));
            cube.transform.position = new Vector3(2, 0, 0);
            new GameObject("Sequences").AddComponent<Sequences>().cube = cube.transform;
        });
        Material material = cube.GetComponent<Renderer>().material;

        // The end screen turns on between 0.9 and 1.1 s, and the cube stays at x 2 through that
        // time.
        Engine.Run(0.9f);
        Assert.False(screen.activeSelf);
        Assert.Equal(2f, cube.transform.position.x);
        Engine.Run(0.2f);
        Assert.True(screen.activeSelf);
        // At 3 s the cube is at 45° about y and x 5, still blue; at 5 s it is at x 8, back to
        // identity rotation and yellow; at 9 s it is back at x 2 and blue.
        Engine.Run(1.9f);
        Assert.Equal(45f, cube.transform.eulerAngles.y, 0);
        Assert.InRange(cube.transform.position.x, 4.9f, 5.1f);
        Assert.True(material.color.b > 0.98f);
        Engine.Run(2f);
        Assert.Equal(8f, cube.transform.position.x, 1);
        Assert.InRange(Angle(cube.transform.rotation, Quaternion.identity), 0f, 0.5f);
        Assert.Equal(Color.yellow.b, material.color.b, 2);
        Assert.Equal(Color.yellow.g, material.color.g, 2);
        Engine.Run(4f);
        Assert.Equal(2f, cube.transform.position.x, 1);
        Assert.True(material.color.b > 0.98f);
    }

    [Fact]
    public void BloomDemoCameraOrbitsAndCubeGlowsInverted()
    {
        Harness.Empty();
        Transform cam = null;
        GameObject orb = null;
        Engine.Build(() =>
        {
            new GameObject("Main").AddComponent<SENBDLMainCube>().glowColor = new Color(1, 0.2f, 0, 1);
            cam = new GameObject("Camera", typeof(SENBDLCameraAnimation)).transform;
            orb = new GameObject("Orb", typeof(MeshRenderer), typeof(Light), typeof(SENBDLGlowingOrbitingCube));
        });
        // Over 1500 frames the camera stays 15 to 50 units from the origin, reaches both ends and
        // keeps facing it. The orb light keeps fixed red and green ratios to blue, its emission
        // equals the light colour, and blue swings from under 0.05 to over 0.95 within 0.0004 to
        // 1.
        float near = 100, far = 0, dim = 1, bright = 0;
        for (int i = 0; i < 1500; i++)
        {
            Engine.Step();
            float d = cam.position.magnitude;
            near = Math.Min(near, d);
            far = Math.Max(far, d);
            Assert.InRange(d, 14.999f, 50.001f);
            Assert.True(Vector3.Dot(cam.forward, -cam.position.normalized) > 0.9999f);
            Color c = orb.GetComponent<Light>().color;
            Assert.Equal(0.1f, c.r / c.b, 3);
            Assert.Equal(0.82f, c.g / c.b, 3);
            Assert.Equal(c, orb.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
            dim = Math.Min(dim, c.b);
            bright = Math.Max(bright, c.b);
        }
        Assert.True(near < 15.1f && far > 49.9f);
        Assert.True(dim < 0.05f && bright > 0.95f && dim >= 0.0004f && bright <= 1f);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), orb.transform.localScale);
    }

    [Fact]
    public void NodShakeUnderlineAndShieldPreload()
    {
        Harness.Empty();
        InteractionController head = null;
        TextMesh title = null;
        Hologram hologram = null;
        Engine.Build(() =>
        {
            head = new GameObject("Head").AddComponent<InteractionController>();
            title = new GameObject("Title").AddComponent<TextMesh>();
            title.gameObject.AddComponent<Underline>();
            title.text = "Ada Lovelace";
            title.font = new Font();
            title.fontSize = 20;
            title.characterSize = 0.4f;
            new GameObject("GameObject", typeof(Sound));
            new GameObject("SearchObject", typeof(Search));
            hologram = new GameObject("User").AddComponent<Hologram>();
            hologram.shield = new GameObject("Shield", typeof(MeshRenderer), typeof(Playback));
        });
        Engine.Step();

        // The head gestures log Yes and No with their counts as the last two lines.
        head.HeadFullNod(2);
        head.HeadFullShake(3);
        Assert.Equal(new[] { "Yes: 2", "No: 3" }, Engine.logLines.Skip(Engine.logLines.Count - 2));

        Underline underline = title.GetComponent<Underline>();
        // With this font setup, Ada Lovelace measures 5.76 wide.
        Assert.Equal(5.76f, underline.GetWidthTextMesh(title), 4);
        Material fontMaterial = new Material();
        // makeUnderline adds a child TextMesh of 20 underscores that shares the title's font and
        // the very material passed in.
        underline.makeUnderline(fontMaterial, title.font);
        TextMesh line = title.transform.GetChild(0).GetComponent<TextMesh>();
        Assert.Equal(new string('_', 20), line.text);
        Assert.Same(title.font, line.font);
        Assert.Same(fontMaterial, line.GetComponent<MeshRenderer>().sharedMaterial);

        Playback shield = hologram.shield.GetComponent<Playback>();
        Func<string> shown = () => hologram.shield.GetComponent<Renderer>().material.mainTexture.name;
        // Id 5 loads no frames; ids 0 to 4 each load three frames of their named sequence and show
        // its first frame; -1 leaves the last shown texture in place.
        hologram.preloadSequence(5);
        Engine.Run(0.1f);
        Assert.Equal(0, shield.frames);
        string[] names = { "shieldSequence", "startSequence", "321Sequence", "tagSequence", "shield2Sequence" };
        for (int id = 0; id < 5; id++)
        {
            hologram.preloadSequence(id);
            Engine.Run(0.1f);
            Assert.Equal(3, shield.frames);
            Assert.Equal(names[id] + "_000", shown());
        }
        hologram.preloadSequence(-1);
        Engine.Run(0.1f);
        Assert.Equal("shield2Sequence_000", shown());
    }
}
