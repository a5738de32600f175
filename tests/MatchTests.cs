/*
 * Drives whole matches in the Stade scene and checks what a player would see and hear. It covers
 * the match state moving from Travelling through Playing, EndRound and End, the timer and score
 * digit sprites, overtime, the sound cues found in the log, the cameras, the spectators and the
 * character skins. Each test starts a fresh scene with Play.Start and usually waits with
 * Play.UntilPlaying before touching MatchManager.instance. It then forces a case by moving objects
 * or setting fields, advances time with Runner.Wait or Play.Script, and asserts on the result. The
 * Checked base scans the log for errors when the test is disposed.
 */
using System.Linq;
using Cinemachine;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class MatchTests : Checked
    {
        /// <summary>
        /// Returns the sprite names of a UI group's direct children in hierarchy order, so a timer
        /// or score display can be compared as a sequence of digits. Every child must carry an
        /// Image with a sprite, or the lookup throws.
        /// </summary>
        static string[] Sprites(string group)
        {
            return Play.Find(group).transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name).ToArray();
        }

        [Fact]
        public void AWholeMatchPlaysToTheWinnerAndItsScoreTable()
        {
            Play.Start("Stade");
            MatchManager match = MatchManager.instance;
            // Shortens the match to 40 seconds so the loop below can reach End within its 300
            // one-second steps. A tenth of a second into Playing, the timer then reads Digit0
            // Digit0, separator, Digit3 Digit9.
            Scenes.Set(match, "matchDuration", 40f);
            Runner.Wait(1f);
            // One second after the scene starts, the match is still Travelling and the Travelling
            // cue has been logged.
            Assert.True(Play.Logged("Wwise: Travelling"));
            Assert.Equal(MatchState.Travelling, match.matchState);
            Play.UntilPlaying();
            Runner.Wait(0.1f);
            Assert.Equal(new[] { "Digit0", "Digit0", "DigitSeparator", "Digit3", "Digit9" }, Sprites("Timer"));

            // The cap of 300 steps makes a match that never ends fail the assertion below instead
            // of hanging the run.
            for (int i = 0; i < 300 && match.matchState != MatchState.End; i++)
            {
                Runner.Wait(1f);
            }
            Assert.Equal(MatchState.End, match.matchState);
            Assert.True(Play.Logged("Wwise: Explosion"));
            Assert.True(Play.Logged("Wwise: MissSlap"));
            Assert.True(Play.Logged("Wwise: Dash"));
            // A draw would leave no winner to check, so the points must differ; the winner is then
            // the team with more points.
            Assert.NotEqual(match.blueTeam.points, match.redTeam.points);
            Team winner = match.blueTeam.points > match.redTeam.points ? match.blueTeam : match.redTeam;
            // Three seconds after End, the victory text is the winner's UiPlayer nameVisual
            // followed by "s Win", and the victory virtual camera is the live one.
            Play.Script("wait 3");
            Assert.Equal(winner.visuel.GetComponent<UiPlayer>().nameVisual + "s Win", Play.Find("Victory").GetComponent<TMP_Text>().text);
            Assert.Equal("VCamVictory", CinemachineBrain.FindLiveCamera().name);
            Assert.True(Play.Logged("Wwise: Jingle_Win"));

            // Sixteen seconds later the end score table is shown, with two entries under
            // EndScoreBlue.
            Play.Script("wait 16");
            Assert.True(Play.Find("EndScore").activeInHierarchy);
            Assert.Equal(2, Play.Find("EndScoreBlue").transform.childCount);

            // Replay reloads Stade, and the log shows it went through the Loading scene.
            Play.Script("click Replay", "wait 5");
            Assert.Equal("Stade", Engine.ActiveScene);
            Assert.True(Play.Logged("Scene loaded: Loading"));
        }

        [Fact]
        public void TimeOutWhenLevelGoesToOvertimeAndTheNextGoalEndsIt()
        {
            Play.Start("Stade");
            Play.UntilPlaying();
            MatchManager match = MatchManager.instance;
            // A clock set to 0.05 seconds runs out within the 0.2-second wait. With the score
            // still level at 0 to 0, the match goes to overtime instead of ending.
            match.currentTime = 0.05f;
            Runner.Wait(0.2f);
            Assert.True(match.isOvertime);
            Assert.True(Play.Logged("Wwise: emitrevo"));
            Assert.True(Play.Find("Overtime").activeInHierarchy);

            // With the chicken four units on the negative z side of the red cage, tapping u gives
            // blue one point. In overtime that single goal ends the match rather than starting a
            // new round.
            match.currentChicken.transform.position = match.map.red.cage.position + new Vector3(0f, 0f, -4f);
            Play.Script("tap Keyboard/u", "wait 0.5");
            Assert.Equal(1, match.blueTeam.points);
            Assert.Equal(MatchState.End, match.matchState);
        }

        [Fact]
        public void AnExplosionInNormalTimeStartsANewRound()
        {
            Play.Start("Stade");
            Play.UntilPlaying();
            MatchManager match = MatchManager.instance;
            // Kept so the test can check later that this round's chicken was destroyed and
            // replaced.
            Poule first = match.currentChicken;
            // This mirrors the overtime test: four units on the positive z side of the blue cage,
            // a tap of u scores for red and shows Digit1 on red's score.
            first.transform.position = match.map.blue.cage.position + new Vector3(0f, 0f, 4f);
            Play.Script("tap Keyboard/u", "wait 0.2");
            Assert.Equal(1, match.redTeam.points);
            Assert.Equal(MatchState.EndRound, match.matchState);
            Assert.Equal(new[] { "Digit1" }, Sprites("ScoreRed"));
            // EndRound still holds after three seconds and has given way to Playing by 3.5
            // seconds.
            Play.Script("wait 3");
            Assert.Equal(MatchState.EndRound, match.matchState);
            Play.Script("wait 0.5");
            Assert.Equal(MatchState.Playing, match.matchState);
            // The comparison uses Unity's overloaded equality, which is true for a destroyed
            // object; the new chicken stands exactly at the map's chickenPos.
            Assert.True(first == null);
            Assert.Equal(match.map.chickenPos.position, match.currentChicken.transform.position);
        }

        [Fact]
        public void MusicAlarmAndOvertimeLayerStartAt32SecondsLeft()
        {
            Play.Start("Stade");
            Play.UntilPlaying();
            Runner.Wait(1f);
            // One second into play the Stade RTPC is positive and no alarm has sounded yet.
            Assert.True(SoundHost.Rtpc["Stade"] > 0f);
            Assert.False(Play.Logged("Wwise: Alarm"));
            // Starting from 32.5 seconds, one second of play crosses the 32-second mark once, so
            // Alarm is logged exactly once, together with the Overtime cue. The Overtime RTPC is
            // positive one second after that.
            MatchManager.instance.currentTime = 32.5f;
            Runner.Wait(1f);
            Assert.Equal(1, Play.Count("Wwise: Alarm"));
            Assert.True(Play.Logged("Wwise: Overtime"));
            Runner.Wait(1f);
            Assert.True(SoundHost.Rtpc["Overtime"] > 0f);
        }

        [Fact]
        public void CamerasFollowTheChickenShakeOnExplosionsAndRunTheGif()
        {
            Play.Start("Stade");
            Play.UntilPlaying();
            MatchManager match = MatchManager.instance;
            CinemachineVirtualCamera game = Play.Find("GameCamera").GetComponent<CinemachineVirtualCamera>();
            // The game camera follows the current chicken's transform.
            Assert.Equal(match.currentChicken.transform, game.m_Follow);
            CinemachineBasicMultiChannelPerlin noise = game.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            // Tapping u makes the camera's Perlin noise amplitude positive, and within a second it
            // is back to exactly 0.
            Play.Script("tap Keyboard/u");
            Assert.True(noise.m_AmplitudeGain > 0f);
            Play.Script("wait 1");
            Assert.Equal(0f, noise.m_AmplitudeGain);

            CinemachineTrackedDolly gif = Play.Find("GifCamera").GetComponent<CinemachineTrackedDolly>();
            // Space starts the dolly on the gif camera. Its path position is between 1.5 and 2.5
            // after 1.5 seconds, and between 3.9 and 4.2 two seconds later.
            Play.Script("tap Keyboard/space", "wait 1.5");
            Assert.InRange(gif.m_PathPosition, 1.5f, 2.5f);
            Play.Script("wait 2");
            Assert.InRange(gif.m_PathPosition, 3.9f, 4.2f);
        }

        [Fact]
        public void SpectatorsReactAndSkinsAreApplied()
        {
            Play.Start("Stade");
            // The skin is set before UntilPlaying so it is in place when the characters are built.
            // Red shows AlienGolden, while blue keeps GhostDefault.
            GameManager.instance.redSkinType = SkinType.Golden;
            Play.UntilPlaying();
            Character red = MatchManager.instance.redTeam.myCharacters[0];
            Assert.Equal("AlienGolden", red.visual.GetComponent<UiPlayer>().mainRenderer[0].material.name);
            Character blue = MatchManager.instance.blueTeam.myCharacters[0];
            Assert.Equal("GhostDefault", blue.visual.GetComponent<UiPlayer>().mainRenderer[0].material.name);

            UiPlayer marker = red.visual.GetComponent<UiPlayer>();
            // Tapping i holds the players still, so red stays where it is put next.
            Play.Script("tap Keyboard/i");
            // Picks whichever of z = -200 or z = 200 projects, three units up, to the left of the
            // screen's edge; First throws if neither does. A character off that side turns its
            // UiPlayer marker to 180 degrees.
            red.transform.position = new[] { -200f, 200f }.Select(z => new Vector3(0f, 0f, z)).First(p => Camera.main.WorldToScreenPoint(p + new Vector3(0f, 3f, 0f)).x < 0f);
            Play.Script("wait 0.1");
            Assert.Equal(180f, marker.angle);

            // After a tap of u, the first spectator's animator is in either the Celebrate or the
            // Fly state.
            Play.Script("tap Keyboard/u");
            Animator spectator = Play.Find("Spectator0").GetComponent<Animator>();
            Assert.True(spectator.GetCurrentAnimatorStateInfo(0).IsName("Celebrate") || spectator.GetCurrentAnimatorStateInfo(0).IsName("Fly"));
        }
    }
}
