/*
 * Drives the whole app through a Player from Harness.Start, sending it command strings such as
 * "letter", "keyboard", "tap", "alert" and "key". Time advances with Wait and WaitFor, and results
 * are read from scene objects found by path and from lines captured in Engine.logLines. Several
 * tests pair a rule with the input that must not trigger it: blank names, taps on the border, taps
 * during a reset, repeated level messages and a timed fallback racing a gaze. The Sound and gauge
 * tests instead build a bare scene after Harness.Empty and call one component directly. Logged
 * counts exact log lines, so changing a message's wording breaks those counts.
 */
using System;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and branches the jobs rest on, each with the cases that take another way.</summary>
public class RuleTests
{
    static InputField Field() { return Harness.Get<InputField>("User/Hologram Canvas/Panel/Screen1/Input/InputField"); }

    static AudioSource Source(string name) { return Harness.Get<AudioSource>("User/Audio Source - " + name); }

    static NavigationController Nav() { return Harness.Get<NavigationController>("GameObject"); }

    /// <summary>
    /// Counts exact matches only; a line that contains the text among other words is not counted.
    /// </summary>
    static int Logged(string line) { return Engine.logLines.Count(l => l == line); }

    [Fact]
    public void VirtualKeyboardSendsNoBlankNameAndIgnoresKeysAfterGo()
    {
        // Supprimer on an empty field leaves it empty rather than failing, and SPACE then makes
        // the field a single blank.
        Player player = Harness.Start();
        player.Execute("letter Supprimer");
        Assert.Equal("", Field().text);
        player.Execute("letter SPACE");
        Assert.Equal(" ", Field().text);
        // A name made only of a blank must start no search: a second later no result page exists
        // and no voice clip has been set.
        player.Execute("letter Valider");
        player.Wait(1f);
        Assert.Null(Harness.Find("SearchObject/Page0"));
        Assert.Null(Source("Voice").clip);

        // After Go, every key tried here, including deletion and the page switches, must leave the
        // field exactly as it was.
        player.Execute("letter Go");
        foreach (string key in new[] { "A", "SPACE", "Supprimer", "page1", "page2", "Valider" }) player.Execute("letter " + key);
        Assert.Equal(" ", Field().text);
    }

    [Fact]
    public void SecondKeyboardShiftsOneKeyDeletesNothingOnEmptyAndEnterSubmits()
    {
        Player player = Harness.Start();
        // Delete on an empty field does nothing; shift then capitalises only the next letter, so
        // shift l o i s gives Lois, not LOIS.
        player.Execute("keyboard delete");
        Assert.Equal("", Field().text);
        foreach (string key in new[] { "shift", "l", "o", "i", "s" }) player.Execute("keyboard " + key);
        Assert.Equal("Lois", Field().text);
        // Enter submits like Valider: within a second the first result page shows the typed name,
        // and the keyboard renderer is hidden.
        player.Execute("keyboard enter");
        player.Wait(1f);
        Assert.Equal("Lois", Harness.Get<TextMesh>("SearchObject/Page0/Name").text);
        Assert.False(Harness.Get<MeshRenderer>("User/Keyboard").enabled);
    }

    [Fact]
    public void TapOpensThePauseOnlyStrictlyInsideTheCentre()
    {
        Player player = Harness.Start();
        // These four points lie exactly on the bounds of the centre region (x 192 and 1728, y 108
        // and 972) and must open nothing, so the bounds are exclusive.
        foreach (string edge in new[] { "192 540", "1728 540", "960 108", "960 972" })
        {
            player.Execute("tap " + edge);
            Assert.Null(EtceteraAndroid.openAlert);
        }
        // One pixel inside opposite corners opens the PAUSE alert; answering Oui dismisses it
        // before the next point is tried.
        foreach (string inside in new[] { "193 109", "1727 971" })
        {
            player.Execute("tap " + inside);
            Assert.Equal("PAUSE", EtceteraAndroid.openAlert[0]);
            player.Execute("alert Oui");
        }
    }

    [Fact]
    public void TapsRearmOnlyOnceTheResetAfterNonIsDone()
    {
        Player player = Harness.Start();
        // Answering Non to the pause starts the reset, marked by the All over... line, and a tap
        // straight after it must open no alert.
        player.Execute("tap 960 540");
        player.Execute("alert Non");
        Assert.Contains("All over...", Engine.logLines);
        player.Execute("tap 960 540");
        Assert.Null(EtceteraAndroid.openAlert);
        // The second Delaying here?... line marks the reload; taps are still ignored 0.3 s after
        // it and work again by 0.6 s.
        Assert.True(Harness.WaitFor(player, () => Logged("Delaying here?...") == 2, 3f));
        player.Wait(0.3f);
        player.Execute("tap 960 540");
        Assert.Null(EtceteraAndroid.openAlert);
        player.Wait(0.3f);
        player.Execute("tap 960 540");
        Assert.Equal("PAUSE", EtceteraAndroid.openAlert[0]);
    }

    [Fact]
    public void RestartMutesAtOnceThenReloadsTheNameScreenOnce()
    {
        Player player = Harness.Start();
        Init init = Harness.Get<Init>("GameObject");
        GameObject events = GameObject.Find("EventSystem");
        Transform canvas = Harness.Find("User/Hologram Canvas").transform;
        player.Execute("letter A");
        Nav().step = 1;
        // restart(2f) silences the ambiance at once, but step and the EventSystem remain until the
        // delay is up: both still there at 1.9 s, both gone by 2.1 s, with the end analytics event
        // logged.
        init.restart(2f);
        Assert.Equal(0f, Source("Ambiance").volume);
        player.Wait(1.9f);
        Assert.Equal(1, Nav().step);
        // Unity's bool conversion of an object turns false once it is destroyed, which is how the
        // EventSystem's removal shows.
        Assert.True(events);
        player.Wait(0.2f);
        Assert.Equal(0, Nav().step);
        Assert.False(events);
        Assert.Contains("Analytics event: UI_action / Experience_ended / Experience_VR_Ended", Engine.logLines);

        // Two level messages in a row must start only one reload: the count is still 1 right after
        // both, and reaches 2 only when an EventSystem exists again.
        Engine.Send(init, "OnLevelWasLoaded", 3);
        Engine.Send(init, "OnLevelWasLoaded", 4);
        Assert.Equal(1, Logged("Delaying here?..."));
        Assert.True(Harness.WaitFor(player, () => GameObject.Find("EventSystem"), 2f));
        Assert.Equal(2, Logged("Delaying here?..."));
        // The name screen comes back by collapsing the canvas to near zero height and growing it
        // to about 0.012, after which Screen1 is active, the field is empty and the first ambiance
        // clip plays at 0.3.
        Assert.True(Harness.WaitFor(player, () => canvas.localScale.y < 0.001f, 2f));
        Assert.True(Harness.WaitFor(player, () => canvas.localScale.y > 0.0119f, 4f));
        Assert.True(Harness.Find("User/Hologram Canvas/Panel/Screen1").activeInHierarchy);
        Assert.Equal("", Field().text);
        Assert.Equal("00 sound", Source("Ambiance").clip.name);
        Assert.Equal(0.3f, Source("Ambiance").volume, 3);
        // A later level 2 message must not run the reload a second time.
        Engine.Send(init, "OnLevelWasLoaded", 2);
        player.Wait(1f);
        Assert.Equal(2, Logged("Delaying here?..."));
    }

    [Fact]
    public void SceneIndexPicksTheZoneAndSearchResetsOnlyOnTheMainScene()
    {
        Player player = Harness.Start();
        Search search = Harness.Get<Search>("SearchObject");
        // After typing Ada, level messages for 2, 3 and 4, and for 1 while step is 1, must keep
        // the name; only level 1 with step 0 clears it.
        foreach (string key in new[] { "A", "d", "a" }) player.Execute("letter " + key);
        foreach (int index in new[] { 2, 3, 4 }) Engine.Send(search, "OnLevelWasLoaded", index);
        Nav().step = 1;
        Engine.Send(search, "OnLevelWasLoaded", 1);
        Assert.Equal("Ada", Field().text);
        Nav().step = 0;
        Engine.Send(search, "OnLevelWasLoaded", 1);
        Assert.Equal("", Field().text);

        Transform user = GameObject.Find("User").transform;
        // Loading level 2 moves the user three path spacings past pathStart, plays the 05 ambiance
        // and shows the door.
        Nav().step = 1;
        Application.LoadLevel(2);
        player.Wait(0.1f);
        Assert.Equal("05 sound", Source("Ambiance").clip.name);
        Assert.Equal(Scenes.pathStart.x + 3 * Scenes.pathSpacing, user.position.x, 0);
        Assert.True(Nav().door.activeSelf);

        // Level 3 puts the user at z -100 within one step, swaps in the 07 ambiance and the 06
        // capsule clip and hides the door; level 4 returns the user to the origin with those two
        // clips exchanged.
        Application.LoadLevel(3);
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, -100), user.position);
        player.Wait(0.1f);
        Assert.Equal("07 sound", Source("Ambiance").clip.name);
        Assert.Equal("06 sound", Source("Capsule").clip.name);
        Assert.False(Nav().door.activeSelf);

        Application.LoadLevel(4);
        Engine.Step();
        Assert.Equal(Vector3.zero, user.position);
        player.Wait(0.1f);
        Assert.Equal("06 sound", Source("Ambiance").clip.name);
        Assert.Equal("07 sound", Source("Capsule").clip.name);
        // Zone loads must not run the reset, so the delay line is still logged only once.
        Assert.Equal(1, Logged("Delaying here?..."));
    }

    [Fact]
    public void GazedPostStepIsNotRepeatedByTheTimedFallback()
    {
        // postSteps is private, so reflection reads it to count how far the post sequence has
        // advanced.
        FieldInfo steps = typeof(Zone2).GetField("postSteps", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<int> postSteps = () => (int)steps.GetValue(Harness.Get<Zone2>("GameObject"));
        Player player = Harness.Start();
        // After F4 the test waits up to 70 s for the walls to sink below y -12 and up to 15 s more
        // for the reticle, and only then checks that no post step has run.
        player.Execute("key F4");
        Assert.True(Harness.WaitFor(player, () => GameObject.Find("Walls") && GameObject.Find("Walls").transform.position.y < -12f, 70f));
        GameObject reticle = Harness.Find("User/OVRCameraRig/TrackingSpace/CenterEyeAnchor/Reticle");
        Assert.True(Harness.WaitFor(player, () => reticle.activeSelf, 15f));
        Assert.Equal(0, postSteps());

        // What the gaze hands over when it lands on the newest post.
        Action gaze = () => Harness.Get<Zone2>("GameObject").lookAtResult(Harness.Get<ClonePosts>("ClonePosts").getLastPost());
        // A gaze advances the sequence to step 1 and sets the 25 voice within 0.1 s; four seconds
        // later the timed fallback has still added no step.
        gaze();
        Assert.Equal(1, postSteps());
        player.Wait(0.1f);
        Assert.Equal("25 voice", Source("Voice").clip.name);
        player.Wait(4f);
        Assert.Equal(1, postSteps());
        player.Wait(1.4f);
        // A second gaze about 5.5 s in gives step 2, not 3, so the fallback from step 1 never
        // fired on its own. With no further gaze, the fallback adds step 3 between 3 s and 7 s
        // later and moves to the 27 voice.
        gaze();
        Assert.Equal(2, postSteps());
        player.Wait(3f);
        Assert.Equal(2, postSteps());
        Assert.Equal("26 voice", Source("Voice").clip.name);
        player.Wait(4f);
        Assert.Equal(3, postSteps());
        Assert.Equal("27 voice", Source("Voice").clip.name);
    }

    /// <summary>
    /// Builds a bare scene with one Sound whose five slots come from the caller's array, in the
    /// order effect, ambiance, capsule, effect2, effect3, so sources[i] is the slot the tests
    /// expect type i to reach. The 19 clips are named 00 sound to 18 sound, so a clip's name shows
    /// its id.
    /// </summary>
    static Sound SoundWithSources(AudioSource[] sources)
    {
        Harness.Empty();
        Sound sound = null;
        Engine.Build(() =>
        {
            sound = new GameObject("GameObject").AddComponent<Sound>();
            for (int i = 0; i < sources.Length; i++) sources[i] = new GameObject("Source" + i).AddComponent<AudioSource>();
            sound.audioClipEffect = sources[0];
            sound.audioClipAmbiance = sources[1];
            sound.audioClipCapsule = sources[2];
            sound.audioClipEffect2 = sources[3];
            sound.audioClipEffect3 = sources[4];
            sound.sounds = Enumerable.Range(0, 19).Select(i => (Object)new AudioClip { name = i.ToString("00") + " sound" }).ToArray();
        });
        Engine.Step();
        return sound;
    }

    [Fact]
    public void SoundPicksTheSourceByTypeAndTheVolumeById()
    {
        AudioSource[] sources = new AudioSource[5];
        Sound sound = SoundWithSources(sources);
        // Expected outcome: id 6 on type 0 plays at 0.1, ids 9 and 17 on types 1 and 2 play at 1,
        // an explicit last argument of 0.4 is used as given, and type 4 with no volume given plays
        // at 0.3, looped, with pitch 0.8.
        sound.playSoundById(6, 0);
        sound.playSoundById(9, 1);
        sound.playSoundById(17, 2);
        sound.playSoundById(6, 3, 0f, false, 1f, 0.4f);
        sound.playSoundById(12, 4, 0f, true, 0.8f);
        Engine.Run(0.1f);
        Assert.Equal(new[] { "06 sound", "09 sound", "17 sound", "06 sound", "12 sound" }, sources.Select(s => s.clip.name));
        Assert.Equal(new[] { 0.1f, 1f, 1f, 0.4f, 0.3f }, sources.Select(s => (float)Math.Round(s.volume, 4)));
        Assert.All(sources, s => Assert.True(s.isPlaying));
        Assert.True(sources[4].loop && sources[4].pitch == 0.8f && !sources[0].loop);

        // A 1 s delay keeps the old clip on the ambiance at 0.9 s; by 1.1 s the new clip is in
        // place at 0.3.
        sound.playSoundById(5, 1, 1f);
        Engine.Run(0.9f);
        Assert.Equal("09 sound", sources[1].clip.name);
        Engine.Run(0.2f);
        Assert.Equal("05 sound", sources[1].clip.name);
        Assert.Equal(0.3f, sources[1].volume, 4);
    }

    [Fact]
    public void SoundStopFadesToSilenceThenStops()
    {
        AudioSource[] sources = new AudioSource[5];
        Sound sound = SoundWithSources(sources);
        sound.playSoundById(0, 2);
        sound.playSoundById(0, 1);
        Engine.Run(0.1f);
        // stop fades rather than cuts: one second in, the volume is part way down and the source
        // still plays; by 2.1 s it is 0 and stopped, while the ambiance started alongside keeps
        // playing at 0.3.
        sound.stop(2);
        Engine.Run(1f);
        Assert.InRange(sources[2].volume, 0.01f, 0.29f);
        Assert.True(sources[2].isPlaying);
        Engine.Run(1.1f);
        Assert.Equal(0f, sources[2].volume);
        Assert.False(sources[2].isPlaying);
        Assert.True(sources[1].isPlaying && sources[1].volume == 0.3f);
    }

    [Fact]
    public void GaugesMapSpeedAndRollToClampedBars()
    {
        Harness.Empty();
        Interface hud = null;
        NavMeshAgent agent = null;
        Engine.Build(() =>
        {
            GameObject user = new GameObject("User");
            hud = user.AddComponent<Interface>();
            agent = user.AddComponent<NavMeshAgent>();
            hud.rangeLeft = new GameObject("RangeLeft", typeof(RectTransform));
            hud.rangeLeftText = new GameObject("RangeLeftText", typeof(RectTransform), typeof(Text));
            hud.rangeRight = new GameObject("RangeRight", typeof(RectTransform));
            hud.rangeRightText = new GameObject("RangeRightText", typeof(RectTransform), typeof(Text));
        });
        hud.Init();
        Func<GameObject, float> bar = go => go.GetComponent<RectTransform>().sizeDelta.y;
        Func<GameObject, string> text = go => go.GetComponent<Text>().text;

        // At speed 0 the right bar is empty, and at roll 0 the left bar sits at the middle height
        // of 210.
        agent.speed = 0;
        Engine.Step();
        Assert.Equal("0%", text(hud.rangeRightText));
        Assert.Equal(0f, bar(hud.rangeRight));
        Assert.Equal("0°", text(hud.rangeLeftText));
        Assert.Equal(210f, bar(hud.rangeLeft), 2);
        // Speed 750 reads 50% and fills 210, half of 420, so 1500 is the top of the scale; a roll
        // of 30 lifts the left bar by 70, to 280.
        agent.speed = 750;
        hud.transform.rotation = Quaternion.Euler(0, 0, 30);
        Engine.Step();
        Assert.Equal("50%", text(hud.rangeRightText));
        Assert.Equal(210f, bar(hud.rangeRight), 2);
        Assert.Equal("30°", text(hud.rangeLeftText));
        Assert.Equal(280f, bar(hud.rangeLeft), 1);
        agent.speed = 1500;
        Engine.Step();
        Assert.Equal("100%", text(hud.rangeRightText));
        Assert.Equal(420f, bar(hud.rangeRight), 2);
        // Speed 3000, twice the top, still fills only 420; roll -20 keeps its sign in the label,
        // and roll -170 empties the left bar to 0 instead of going below it.
        agent.speed = 3000;
        hud.transform.rotation = Quaternion.Euler(0, 0, -20);
        Engine.Step();
        Assert.Equal("-20°", text(hud.rangeLeftText));
        hud.transform.rotation = Quaternion.Euler(0, 0, -170);
        Engine.Step();
        Assert.Equal(420f, bar(hud.rangeRight));
        Assert.Equal(0f, bar(hud.rangeLeft));
    }
    [Fact]
    public void MachineGoesDarkOnEveryResetAndLightsUpAgainOnGo()
    {
        Player player = Harness.Start();
        Func<float> holo = () => Harness.Get<Renderer>("User/Miscs/ScreenRight/Holo0").material.GetFloat("_EmissionGain");
        Light[] lights = Harness.Get<Illumination>("GameObject").lights;
        // Before any run, the hologram screen's emission and every light are off.
        Assert.Equal(0f, holo());
        Assert.All(lights, l => Assert.Equal(0f, l.intensity));
        // A full reset through Non and a new Go bring the emission to 1 and the neon on within 3
        // s; eleven seconds later the white light is at 1 and the blue one at 2.
        player.Execute("tap 960 540");
        player.Execute("alert Non");
        player.Wait(5f);
        player.Execute("letter A");
        player.Execute("letter Go");
        player.Wait(3f);
        Assert.Equal(1f, holo());
        Assert.True(Harness.Find("User/Miscs/NeonLights").activeSelf);
        player.Wait(11f);
        Assert.Equal(1f, lights[0].intensity, 3);
        Assert.Equal(Color.white, lights[0].color);
        Assert.Equal(2f, lights[1].intensity, 3);
        Assert.Equal(new Color(0, 0.6f, 1f), lights[1].color);
    }

    [Fact]
    public void ServerErrorIsLoggedAndBuildsNoPages()
    {
        // Statics are cleared and the Player uses a server path that answers 400, so the search
        // must fail with a logged line and build no result page.
        Harness.ResetStatics();
        Player player = new Player(Harness.Url + "missing", false);
        player.Wait(5f);
        player.Execute("letter A");
        player.Execute("letter Valider");
        player.Wait(1f);
        Assert.Contains("Search failed: 400 Bad Request", Engine.logLines);
        Assert.Null(Harness.Find("SearchObject/Page0"));
    }
}
