/*
 * Starts the app through the harness and checks its opening state: scene name, visible first
 * panel, ambiance clip, active reticle and camera far clip.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheNameScreenWithAmbiance()
    {
        Player player = Harness.Start();
        Assert.Equal("scene0", Engine.SceneName);
        Assert.True(Harness.Find("User/Hologram Canvas/Panel/Screen1").activeInHierarchy);
        Assert.Equal("00 sound", Harness.Get<AudioSource>("User/Audio Source - Ambiance").clip.name);
        // activeSelf checks only the reticle's own flag, while the panel check above also requires
        // its parents to be active.
        Assert.True(Harness.Find("User/OVRCameraRig/TrackingSpace/CenterEyeAnchor/Reticle").activeSelf);
        Assert.Equal(400f, Harness.Get<Camera>("User/OVRCameraRig/TrackingSpace/CenterEyeAnchor").farClipPlane);
    }
}
