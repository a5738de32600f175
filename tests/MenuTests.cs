/*
 * Drives the Menu scene through Play.Script lines (click, hover, tap, wait) and checks the panels,
 * the menu camera and its dolly cart, and the scene change to the Lobby. It also covers the sound
 * and graphics options with what they store in PlayerPrefs, the arrow-key secret code, and the
 * path tools and bouncing chicken that run in the scene. Each test starts from a deleted prefs
 * file through Play.Start. The graphics test then simulates a second launch with Play.NewProcess
 * and Runner.Start while keeping the saved prefs, so it checks what is read back at start-up and
 * not only what the controls set live.
 */
using System.Linq;
using Example;
using PathCreation;
using PathCreation.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class MenuTests : Checked
    {
        [Fact]
        public void MainMenuOpensPanelsGoesBackAndQuits()
        {
            Play.Start("Menu");
            // Opening Options hides the main menu and moves vCamMenu to the local position (6, 2,
            // -8).
            Play.Script("wait 1", "click Options", "wait 0.5");
            Assert.True(Play.Find("OptionsPanel").activeInHierarchy);
            Assert.False(Play.Find("MainMenu").activeInHierarchy);
            Assert.Equal(new Vector3(6f, 2f, -8f), Play.Find("vCamMenu").transform.localPosition);

            // Escape returns from Options to the main menu, where Credits is clicked; Options is
            // then hidden and Credits shown.
            Play.Script("tap Keyboard/escape", "wait 0.5", "click Credits", "wait 0.5");
            Assert.False(Play.Find("OptionsPanel").activeInHierarchy);
            Assert.True(Play.Find("CreditsPanel").activeInHierarchy);

            // Hovering a button makes it the EventSystem's selected object. After a short wait the
            // frame's sprite changes to FrameSettings.
            Play.Script("tap Keyboard/escape", "wait 0.5", "hover Options");
            Assert.True(Play.Find("MainMenu").activeInHierarchy);
            Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
            Play.Script("wait 0.1");
            Assert.Equal("FrameSettings", Play.Find("Frame").GetComponent<UnityEngine.UI.Image>().sprite.name);

            // Quit sets Engine.Quit and logs Application.Quit within a second.
            Play.Script("click Quit", "wait 1");
            Assert.True(Engine.Quit);
            Assert.True(Play.Logged("Application.Quit"));
        }

        [Fact]
        public void FormatButtonTravelsToTheLobby()
        {
            Play.Start("Menu");
            Play.Script("wait 1", "click PlayLocal", "wait 0.5");
            Assert.True(Play.Find("LobbyPanel").activeInHierarchy);

            // The 3v3 button sets the format at once and starts a fade over the screen. Two
            // seconds later the Lobby scene is active and the format has survived the scene
            // change.
            Play.Script("click 3v3", "wait 0.3");
            Assert.Equal(MatchFormat.ThreeVThree, GameManager.instance.matchFormat);
            Assert.True(GameManager.instance.fadeScreen.GetComponent<UnityEngine.UI.Image>().color.a > 0f);

            Play.Script("wait 2");
            Assert.Equal("Lobby", Engine.ActiveScene);
            Assert.Equal(MatchFormat.ThreeVThree, GameManager.instance.matchFormat);
        }

        [Fact]
        public void EscapeFromTheLobbyPanelRunsTheCameraBack()
        {
            Play.Start("Menu");
            // The cart is looked up before any click so its position can be followed across panel
            // changes.
            Transform cart = Play.Find("DollyCart").transform;
            Play.Script("wait 1", "click PlayLocal", "wait 0.5");
            // Opening the lobby panel moves the cart to the local position (0, 2, 4). Escape hides
            // the panel, stays in the Menu scene, and brings both the cart and vCamMenu to (0, 2,
            // -10).
            Assert.Equal(new Vector3(0f, 2f, 4f), cart.localPosition);
            Play.Script("tap Keyboard/escape", "wait 0.5");
            Assert.False(Play.Find("LobbyPanel").activeInHierarchy);
            Assert.True(Play.Find("MainMenu").activeInHierarchy);
            Assert.Equal("Menu", Engine.ActiveScene);
            Assert.Equal(new Vector3(0f, 2f, -10f), cart.localPosition);
            Assert.Equal(new Vector3(0f, 2f, -10f), Play.Find("vCamMenu").transform.localPosition);
        }

        [Fact]
        public void SoundSlidersDriveMainMusicAndEffects()
        {
            Play.Start("Menu");
            // Every slider starts at 5, the value Play.NewProcess sets. Two right presses on Main
            // give 7, one left press on Music gives 4 and one right press on FX gives 6, so each
            // arrow press moves a slider by one step.
            Play.Script("wait 1", "click Options", "click SoundTab", "wait 0.2",
                "click MainSlider", "tap Keyboard/rightArrow", "tap Keyboard/rightArrow",
                "click MusicSlider", "tap Keyboard/leftArrow",
                "click FxSlider", "tap Keyboard/rightArrow", "wait 0.2");
            // The three values reach the RTPCs. Main also lands in AudioSettings.main, while music
            // and FX are stored in PlayerPrefs under the same names as their RTPCs.
            Assert.Equal(7f, SoundHost.Rtpc["Main"]);
            Assert.Equal(4f, SoundHost.Rtpc["VolumeMusic"]);
            Assert.Equal(6f, SoundHost.Rtpc["VolumeFX"]);
            Assert.Equal(7f, AudioSettings.main);
            Assert.Equal(4f, PlayerPrefs.GetFloat("VolumeMusic"));
            Assert.Equal(6f, PlayerPrefs.GetFloat("VolumeFX"));
            // The Sound tab shows the sound group and hides the controls group.
            Assert.True(Play.Find("Sound").activeInHierarchy);
            Assert.False(Play.Find("Controls").activeInHierarchy);
        }

        [Fact]
        public void ControlsViewSwitchesBetweenGamepadAndKeyboard()
        {
            Play.Start("Menu");
            Play.Script("wait 1", "click Options", "wait 0.2");
            // Options opens on the gamepad controls, and each click of SwitchControls toggles
            // between the gamepad and keyboard views.
            Assert.True(Play.Find("GamepadControls").activeInHierarchy);
            Play.Script("click SwitchControls");
            Assert.True(Play.Find("KeyboardControls").activeInHierarchy);
            Assert.False(Play.Find("GamepadControls").activeInHierarchy);
            Play.Script("click SwitchControls");
            Assert.True(Play.Find("GamepadControls").activeInHierarchy);
        }

        [Fact]
        public void GraphicsSettingsAreSavedAndAppliedAtTheNextStart()
        {
            Play.Start("Menu");
            Play.Script("wait 1", "click Options", "click GeneralTab", "wait 0.2");
            // The Volume profile is read from the first Volume component in the scene.
            UnityEngine.Rendering.VolumeProfile profile = Play.One<UnityEngine.Rendering.Volume>().profile;
            profile.TryGet(out MotionBlur blur);
            // A first launch shows the profile's own quality, Low, last in the list.
            Assert.Equal(2, Play.Find("MotionBlurQualityDropdown").GetComponent<TMPro.TMP_Dropdown>().value);
            Assert.Equal(UnityEngine.Rendering.Universal.MotionBlurQuality.Low, blur.quality.value);
            // These clicks turn bloom off, pick 1280x720, pick Medium motion blur and turn vsync
            // off. Resolution and vsync apply at once, and Save writes the prefs to the file at
            // Engine.PrefsPath.
            Play.Script("click BloomToggle", "click ResolutionDropdown", "click Item 2: 1280x720",
                "click MotionBlurQualityDropdown", "click Item 1: Medium", "click VsyncToggle", "wait 0.2");
            Assert.Equal(1280, Screen.width);
            Assert.Equal(0, QualitySettings.vSyncCount);
            PlayerPrefs.Save();

            // NewProcess resets the static state but does not delete the prefs file, since
            // Play.Start is not called. Screen and vsync are then set to other values, so the
            // checks below can only pass if the menu reapplies the saved settings at start.
            Play.NewProcess();
            Screen.SetResolution(1920, 1080, true);
            QualitySettings.vSyncCount = 1;
            Runner.Start("Menu");
            Runner.Wait(0.5f);
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.Equal(0, QualitySettings.vSyncCount);
            // The profile is looked up again because the scene was started anew.
            profile = Play.One<UnityEngine.Rendering.Volume>().profile;
            profile.TryGet(out Bloom bloom);
            profile.TryGet(out blur);
            Assert.False(bloom.active);
            Assert.Equal(UnityEngine.Rendering.Universal.MotionBlurQuality.Medium, blur.quality.value);
        }

        [Fact]
        public void SecretCodeShowsTheCubesForTenSeconds()
        {
            Play.Start("Menu");
            string[] code = { "left", "down", "right", "down", "right", "up", "down", "right", "up", "right", "up", "left" };
            Play.Script("wait 1");
            Assert.False(Play.Find("SecretCube1").activeSelf);
            // The twelve presses show the cubes and log the Misc cue three times. At 10.2 seconds,
            // just past ten, the cubes are hidden again.
            Play.Script(code.Select(d => "tap Keyboard/" + d + "Arrow").ToArray());
            Assert.True(Play.Find("SecretCube1").activeSelf);
            Assert.Equal(3, Play.Count("Wwise: Misc"));
            Play.Script("wait 10.2");
            Assert.False(Play.Find("SecretCube1").activeSelf);
        }

        [Fact]
        public void SecretCodeResetsOnAWrongPressOrAPause()
        {
            Play.Start("Menu");
            string[] code = { "left", "down", "right", "down", "right", "up", "down", "right", "up", "right", "up", "left" };
            // The code begins with left, so the leading up press is a stray one.
            Play.Script("wait 1", "tap Keyboard/upArrow");
            Play.Script(code.Take(6).Select(d => "tap Keyboard/" + d + "Arrow").ToArray());
            // The seventh press of the code is down, so this left breaks the first attempt before
            // the last six presses arrive.
            Play.Script("tap Keyboard/leftArrow");
            Play.Script(code.Skip(6).Select(d => "tap Keyboard/" + d + "Arrow").ToArray());
            Play.Script(code.Take(6).Select(d => "tap Keyboard/" + d + "Arrow").ToArray());
            // The second attempt is split by a 1.2-second wait. Neither attempt shows the cubes,
            // and no Misc cue is logged at all during this run.
            Play.Script("wait 1.2");
            Play.Script(code.Skip(6).Select(d => "tap Keyboard/" + d + "Arrow").ToArray());
            Assert.False(Play.Find("SecretCube1").activeSelf);
            Assert.False(Play.Logged("Wwise: Misc"));
        }

        [Fact]
        public void PathToolsBuildFollowPlaceAndSpawn()
        {
            Play.Start("Menu");
            PathFollower follower = Play.Find("PathFollower").GetComponent<PathFollower>();
            // After two seconds the follower is 10 units along the generated path, to one decimal
            // place, and less than 0.1 from the path's point at distance 10.
            Play.Script("wait 2");
            VertexPath path = Play.Find("GeneratedPath").GetComponent<PathCreator>().path;
            Vector3 position = follower.transform.position;
            Assert.Equal(10f, path.GetClosestDistanceAlongPath(position), 1);
            Assert.True(Vector3.Distance(position, path.GetPointAtDistance(10f)) < 0.1f);
            int posts = Play.Find("PlacedPosts").transform.childCount;
            // Posts are placed one per started 3 units of path length; for example, a length of 20
            // gives ceil(6.67) = 7 posts.
            Assert.Equal(Mathf.CeilToInt(path.length / 3f), posts);
            // Two followers are spawned, and two paths are spawned under parents whose names start
            // with SpawnPoint.
            Assert.Equal(2, Engine.Objects.Count(o => o.name == "SpawnedFollower(Clone)"));
            Assert.Equal(2, Engine.Objects.Count(o => o.name == "SpawnedPath(Clone)" && o.transform.parent.name.StartsWith("SpawnPoint")));
        }

        [Fact]
        public void BouncingChickenTurnsOnWallsAndGoesAfterItsTime()
        {
            Play.Start("Menu");
            GameObject chicken = Play.Find("BouncingChicken");
            // Within five seconds the chicken has logged "nice" and is still within 30 units of
            // the pen. It is destroyed after 61 seconds in all, logging "Boooooom".
            Play.Script("wait 5");
            Assert.True(Play.Logged("nice"));
            Assert.True(Vector3.Distance(chicken.transform.position, Play.Find("ChickenPen").transform.position) < 30f);
            Play.Script("wait 56");
            Assert.True(chicken == null);
            Assert.True(Play.Logged("Boooooom"));
        }
    }
}
