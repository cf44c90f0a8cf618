/*
 * End-to-end xUnit tests that start the experience through Harness, drive it with player commands
 * ("letter", "key", "keyboard", "look", "tap", "alert", "start"), and advance simulated time with
 * Wait or Harness.WaitFor. After each step they read scene objects by hierarchy path: text meshes,
 * audio clip names, positions, HUD texts and the current scene name. Submit and Ride are the
 * shared openings. Submit types and confirms a name on the on-screen keyboard, and Ride then waits
 * and presses Go. Every test begins with Harness.Start, directly or through these helpers, which
 * clears the scripts' static fields before building a new player.
 */
using System;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Tests append a screen number, so Screens + "2" names "User/Hologram Canvas/Panel/Screen2".
    /// </summary>
    const string Screens = "User/Hologram Canvas/Panel/Screen";

    static InputField Field() { return Harness.Get<InputField>(Screens + "1/Input/InputField"); }

    static string Mesh(string path) { return Harness.Get<TextMesh>(path).text; }

    /// <summary>
    /// Audio sources are named by role, so Clip("Voice") reads the clip on "User/Audio Source -
    /// Voice", and voice lines are checked by clip names such as "01 voice".
    /// </summary>
    static string Clip(string source) { return Harness.Get<AudioSource>("User/Audio Source - " + source).clip.name; }

    /// <summary>
    /// False both when no object is at the path and when the object or a parent is inactive,
    /// because a Unity object's implicit bool covers the null case.
    /// </summary>
    static bool Shown(string path) { GameObject go = Harness.Find(path); return go && go.activeInHierarchy; }

    /// <summary>
    /// The zone tests compare this controller's step: 1 after zone one, 2 after zone two, 0 after
    /// the restart.
    /// </summary>
    static NavigationController Nav() { return Harness.Get<NavigationController>("GameObject"); }

    static Player Submit(string name)
    {
        Player player = Harness.Start();
        // A space goes out as the SPACE key and every other character as its own letter key, so
        // "Ada" sends "letter A", "letter d", "letter a".
        foreach (char c in name) player.Execute(c == ' ' ? "letter SPACE" : "letter " + c);
        player.Execute("letter Valider");
        player.Wait(1f);
        return player;
    }

    static Player Ride()
    {
        Player player = Submit("Ada");
        // This 9 s, added to Submit's 1 s, goes past the point where the first test already sees
        // screen 2 (1 s plus 8 s), so Go is pressed on that screen.
        player.Wait(9f);
        player.Execute("letter Go");
        return player;
    }

    [Fact]
    public void VirtualKeyboardSearchesTheTypedName()
    {
        Player player = Harness.Start();
        player.Execute("letter Valider");
        player.Wait(1f);
        // Confirming an empty name must not start a search, so no Page0 exists yet.
        Assert.Null(Harness.Find("SearchObject/Page0"));
        // The "x" is removed by Supprimer, so these keys spell "Ada L".
        foreach (string key in new[] { "A", "d", "x", "Supprimer", "a", "SPACE", "L", "Valider" }) player.Execute("letter " + key);
        player.Wait(1f);
        Assert.Equal("Ada L", Mesh("SearchObject/Page0/Name"));
        Assert.Equal("Ada L - Vidéos", Mesh("SearchObject/Page1/Title3"));
        // The child under the title mesh is an underline made only of underscores.
        Assert.Matches("^_+$", Harness.Find("SearchObject/Page1/Title3").transform.GetChild(0).GetComponent<TextMesh>().text);
        Assert.Equal("01 voice", Clip("Voice"));
        Assert.True(Shown("User/Shield"));
        player.Wait(8f);
        Assert.Equal("02 voice", Clip("Voice"));
        Assert.True(Shown(Screens + "2"));
        // Once screen 2 and the second voice are up, Valider and Return must not move the voice
        // on.
        player.Execute("letter Valider");
        player.Execute("key Return");
        player.Wait(1f);
        Assert.Equal("02 voice", Clip("Voice"));
    }

    [Fact]
    public void HardwareKeyboardReturnAndF5Submit()
    {
        Player player = Harness.Start();
        player.Execute("key Return");
        // Return first only focuses the field, and the stub's InputField takes focus on its next
        // Update, hence this short wait.
        player.Wait(0.1f);
        Assert.True(Field().isFocused);
        // That first Return, with the field empty, must not search.
        Assert.Null(Harness.Find("SearchObject/Page0"));
        Field().text = "Lois";
        player.Execute("key Return");
        player.Wait(1f);
        Assert.Equal("Lois", Mesh("SearchObject/Page0/Name"));

        player = Harness.Start();
        // F5 submits without typing, and the name falls back to "Clark Kent".
        player.Execute("key F5");
        player.Wait(1f);
        Assert.Equal("Clark Kent", Mesh("SearchObject/Page0/Name"));
    }

    [Fact]
    public void SecondKeyboardShiftsAndEnterTypesTheDefaultName()
    {
        Player player = Harness.Start();
        // Each shift applies to the next key only. "," gives "!", "." gives "?", ":" gives "/" and
        // "a" gives "A". "b", space and "c" are typed as is, and delete removes the "c", leaving
        // "!?/Ab ".
        foreach (string key in new[] { "shift", ",", "shift", ".", "shift", ":", "shift", "a", "b", "space", "c", "delete" })
            player.Execute("keyboard " + key);
        Assert.Equal("!?/Ab ", Field().text);
        // Six deletes empty the six characters, so enter submits an empty field, which then shows
        // the default name.
        for (int i = 0; i < 6; i++) player.Execute("keyboard delete");
        player.Execute("keyboard enter");
        player.Wait(2f);
        Assert.Equal("Clark Kent", Field().text);
        Assert.Equal("Clark Kent", Mesh("SearchObject/Page0/Name"));
    }

    [Fact]
    public void GoLowersTheCapsuleOpensTheDoorAndRides()
    {
        Player player = Ride();
        player.Wait(2f);
        // Two seconds after Go, the capsule should be lowered to y ≈ 5638 (checked to one decimal
        // place).
        Assert.Equal(5638f, GameObject.Find("User").transform.position.y, 1);
        player.Wait(10.5f);
        // 10.5 s later, the door should be at y ≈ 5883 and the user more than 50 units along x
        // past Scenes.pathStart.
        Assert.Equal(5883f, GameObject.Find("Door").transform.position.y, 1);
        Assert.True(GameObject.Find("User").transform.position.x > Scenes.pathStart.x + 50);
        Assert.Equal("20%", Harness.Get<Text>("User/HUD/RangeRightText").text);
        // The speed particles' colour alpha should be 0.15.
        Assert.Equal(0.15f, Harness.Get<ParticleSystem>("User/SpeedParticles").startColor.a, 3);
        Assert.Equal("04 voice", Clip("Voice"));
    }

    [Fact]
    public void ZoneOneBringsTheLookedPageForwardThenReturnsWithStepOne()
    {
        Player player = Ride();
        // WaitFor polls in 0.1 s steps, so the switch to scene1 gets up to 40 simulated seconds.
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene1", 40f));
        player.Wait(12f);
        Assert.True(Harness.Get<AudioSource>("User/Audio Source - Capsule").isPlaying);
        Vector3 rest = GameObject.Find("0").transform.position;
        // Gazing at page 0 should bring it forward and show page 1's eye marker at scale 0.3.
        player.Execute("look 0");
        player.Wait(2f);
        Assert.NotEqual(rest, GameObject.Find("0").transform.position);
        Assert.True(Shown("1/eye"));
        Assert.Equal(0.3f, Harness.Find("1/eye").transform.localScale.x, 2);
        Vector3 forward = GameObject.Find("0").transform.position;
        // Looking at result20 leaves page 0 where it was and must log no exception.
        player.Execute("look result20");
        player.Wait(2f);
        Assert.Equal(forward, GameObject.Find("0").transform.position);
        Assert.DoesNotContain(Engine.logLines, l => l.Contains("Exception"));
        // Looking at page 1 sends page 0 back to its rest position and shows page 0's eye.
        player.Execute("look 1");
        player.Wait(2f);
        Assert.Equal(rest, GameObject.Find("0").transform.position);
        Assert.True(Shown("0/eye"));
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene0", 45f));
        Assert.Equal(1, Nav().step);
    }

    [Fact]
    public void StepOneRidesFromPointThreeIntoHyperDrive()
    {
        Player player = Ride();
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene1", 40f));
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene0", 60f));
        player.Wait(0.1f);
        // On arrival the user should be near path point 3: between 10 units before and 60 units
        // past 3 × Scenes.pathSpacing along x from Scenes.pathStart.
        Assert.InRange(GameObject.Find("User").transform.position.x - Scenes.pathStart.x, 3 * Scenes.pathSpacing - 10, 3 * Scenes.pathSpacing + 60);
        // The "11 sound" effect marks hyper-drive. 1.5 s later the user should be rolled over 10°
        // about z, the left HUD no longer at 0° and the shield on a tagSequence texture. Two
        // seconds after that, the right HUD reads 67%.
        Assert.True(Harness.WaitFor(player, () => Clip("Effect") == "11 sound", 20f));
        player.Wait(1.5f);
        Assert.True(GameObject.Find("User").transform.eulerAngles.z > 10f);
        Assert.NotEqual("0°", Harness.Get<Text>("User/HUD/RangeLeftText").text);
        Assert.StartsWith("tagSequence", Harness.Get<Renderer>("User/Shield").material.mainTexture.name);
        player.Wait(2f);
        Assert.Equal("67%", Harness.Get<Text>("User/HUD/RangeRightText").text);
    }

    [Fact]
    public void ZoneTwoShowsBallsPhotoWallsAndPostsThenStepTwo()
    {
        Player player = Submit("Ada");
        // F4 moves the run on to zone two, checked here by scene2 appearing with its third ball
        // shown.
        player.Execute("key F4");
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene2" && Shown("Balls(Clone)/Ball3"), 20f));
        player.Execute("look Balls(Clone)/Ball3");
        player.Wait(1f);
        // Looking at Ball3 grows its glow to full scale.
        Assert.Equal(Vector3.one, Harness.Find("Balls(Clone)/Ball3/Glow").transform.localScale);
        Assert.True(Harness.WaitFor(player, () => Mesh("Walls/Page/Username") == "Ada a partagé une photo.", 40f));
        // The webcam renderer's texture is 640 wide, the size of the stub camera's frames.
        Assert.Equal(640, Harness.Get<Renderer>("User/Webcam").material.mainTexture.width);
        player.Wait(5f);
        // Five seconds later the walls should have sunk to y ≈ −13.
        Assert.Equal(-13f, GameObject.Find("Walls").transform.position.y, 1);
        Assert.True(Harness.WaitFor(player, () => Clip("Voice") == "27 voice", 40f));
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene0", 60f));
        Assert.Equal(2, Nav().step);
    }

    [Fact]
    public void StepTwoEndsAndRestartsToTheNameScreen()
    {
        Player player = Harness.Start();
        player.Execute("key F4");
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene2", 5f));
        Assert.True(Harness.WaitFor(player, () => Engine.SceneName == "scene0", 120f));
        // After the return to scene0, expect screen 7, the experience-ended analytics line, no
        // EventSystem object, then screen 1 again with the step back at 0.
        Assert.True(Harness.WaitFor(player, () => Shown(Screens + "7"), 25f));
        Assert.True(Harness.WaitFor(player, () => Engine.logLines.Contains("Analytics event: UI_action / Experience_ended / Experience_VR_Ended"), 10f));
        Assert.Null(GameObject.Find("EventSystem"));
        Assert.True(Harness.WaitFor(player, () => Shown(Screens + "1"), 10f));
        Assert.Equal(0, Nav().step);
    }

    [Fact]
    public void TapPausesAndNonRestarts()
    {
        Player player = Submit("Ada");
        player.Wait(9f);
        // A tap at (50, 500) opens no alert, while one at (960, 540) opens an alert whose first
        // entry is "PAUSE".
        player.Execute("tap 50 500");
        Assert.Null(EtceteraAndroid.openAlert);
        player.Execute("tap 960 540");
        Assert.Equal("PAUSE", EtceteraAndroid.openAlert[0]);
        // Oui resumes: no "All over..." line is logged and screen 2 stays shown.
        player.Execute("alert Oui");
        player.Wait(1f);
        Assert.DoesNotContain("All over...", Engine.logLines);
        Assert.True(Shown(Screens + "2"));
        player.Execute("tap 960 540");
        // Non ends the run at once ("All over..." is logged before any wait), and the name screen
        // returns with an empty field.
        player.Execute("alert Non");
        Assert.Contains("All over...", Engine.logLines);
        Assert.True(Harness.WaitFor(player, () => Shown(Screens + "1"), 10f));
        Assert.Equal("", Field().text);
    }

    [Fact]
    public void CardboardHomeStartsWithTheNameAndRestartTurnsTheViewerOff()
    {
        // In cardboard mode the home canvas is a clone holding HomeScript, and the name arrives
        // through the start command instead of a keyboard.
        Player player = Harness.Start(cardboard: true);
        Assert.NotNull(Harness.Get<HomeScript>("Cardboard Canvas(Clone)"));
        player.Execute("start Lois Lane");
        player.Wait(6f);
        Assert.Equal("Lois Lane", Mesh("SearchObject/Page0/Name"));
        // Answering Non to the pause alert should switch off the viewer and its head's rotation
        // tracking.
        player.Execute("tap 960 540");
        player.Execute("alert Non");
        player.Wait(0.5f);
        Assert.False(GvrViewer.Instance.enabled);
        Assert.False(GvrViewer.Instance.GetComponentInChildren<GvrHead>().trackRotation);
    }

    [Fact]
    public void F8TakesAPhotoThenStopsTheCamera()
    {
        Player player = Harness.Start();
        // F8 shows the webcam view. After 2.1 s its renderer holds a 640 by 480 photo, and a
        // second F8 hides the view.
        player.Execute("key F8");
        Assert.True(Shown("User/Webcam"));
        player.Wait(2.1f);
        Texture photo = Harness.Get<Renderer>("User/Webcam").material.mainTexture;
        Assert.Equal(640, photo.width);
        Assert.Equal(480, photo.height);
        player.Execute("key F8");
        Assert.False(Shown("User/Webcam"));
    }

    [Fact]
    public void F2ShowsAndHidesTheFrameTime()
    {
        Player player = Harness.Start();
        player.Execute("key F2");
        player.Wait(0.1f);
        Assert.True(Shown("Debug Canvas/FPS Left/Text"));
        // The frame time reads like "16.7 ms (60 fps)": milliseconds to one decimal, then whole
        // frames per second.
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", Harness.Get<Text>("Debug Canvas/FPS Left/Text").text);
        player.Execute("key F2");
        player.Wait(0.1f);
        Assert.False(Shown("Debug Canvas/FPS Left/Text"));
    }
}
