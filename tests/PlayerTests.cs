/*
 * Plays the Lobby and Stade scenes with simulated keyboard and gamepad input. It covers players
 * joining and choosing teams, characters and skins, the fades and Loading scene between scenes, a
 * human character's moving, catching, throwing and switching, the pause menu, and the bonuses. The
 * match tests begin from Play.HumanMatch, which leaves one keyboard Human on blue in a 2v2 that is
 * already Playing. The lobby tests instead call Play.Start and script the joins themselves, so the
 * order of their input lines decides the teams.
 */
using System.Linq;
using Example;
using PathCreation;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class PlayerTests : Checked
    {
        [Fact]
        public void LobbyPlayersJoinChooseAndStartTheMatch()
        {
            Play.Start("Lobby");
            Play.Script("wait 0.5", "tap Keyboard/space", "wait 0.1", "tap Keyboard/rightArrow", "tap Keyboard/leftArrow",
                "tap Gamepad1/buttonSouth", "tap Gamepad2/buttonSouth", "wait 0.3", "tap Keyboard/rightArrow",
                "tap Keyboard/upArrow", "tap Gamepad1/dpad/up", "click RedGolden", "click BlueSpace", "wait 0.3");
            GameManager gm = GameManager.instance;
            // A 1v1: the keyboard goes to red and back; then the first gamepad finds room on red only, the second
            // on neither, and red, full, refuses the keyboard.
            Assert.Equal(2, Play.Count("Wwise: Join"));
            // Only two joins succeed. matchPlayers holds the keyboard player first, on blue with
            // no gamepad, and the first gamepad second, on red.
            Assert.Equal(2, gm.matchPlayers.Count);
            Assert.Equal(TeamColor.Blue, gm.matchPlayers[0].teamColor);
            Assert.Null(gm.matchPlayers[0].playerGamepad);
            Assert.Equal(TeamColor.Red, gm.matchPlayers[1].teamColor);
            Assert.NotNull(gm.matchPlayers[1].playerGamepad);
            Assert.Equal(2, Play.Count("Wwise: ChangeTeam"));
            // Each team steps on from the character it holds, past the other team's: blue Ghost to Robot past
            // red's Alien, then red Alien to Ghost past blue's Robot.
            Assert.Equal(CharacterType.Robot, gm.blueCharacterType);
            Assert.Equal(CharacterType.Ghost, gm.redCharacterType);
            // Clicking RedGolden and BlueSpace sets each team's skin directly.
            Assert.Equal(SkinType.Golden, gm.redSkinType);
            Assert.Equal(SkinType.Space, gm.blueSkinType);

            // Hovering shows the help panel, the exit frame and the highlight child of the red
            // left arrow. Unhovering hides the last two; the help panel is not checked afterwards.
            Play.Script("hover HelpButton", "hover ExitButton", "hover RedArrowLeft");
            Assert.True(Play.Find("HelpPanel").activeInHierarchy);
            Assert.True(Play.Find("ExitFrame").activeInHierarchy);
            Assert.True(Play.Find("RedArrowLeft").transform.GetChild(0).gameObject.activeInHierarchy);
            Play.Script("unhover ExitButton", "unhover RedArrowLeft");
            Assert.False(Play.Find("ExitFrame").activeInHierarchy);
            Assert.False(Play.Find("RedArrowLeft").transform.GetChild(0).gameObject.activeInHierarchy);
            // Both the keyboard's enter and the gamepad's start are pressed, yet Start is logged
            // once. After six seconds Stade is active, the red skin has carried over, and each
            // team has one character, as the 1v1 gives.
            Play.Script("tap Keyboard/enter", "tap Gamepad1/start", "wait 6");
            Assert.Equal(1, Play.Count("Wwise: Start"));
            Assert.Equal("Stade", Engine.ActiveScene);
            Assert.Equal(SkinType.Golden, GameManager.instance.redSkinType);
            Assert.Single(MatchManager.instance.blueTeam.myCharacters);
            Assert.Single(MatchManager.instance.redTeam.myCharacters);
        }

        [Fact]
        public void SceneChangesGoThroughTheLoadingScreenBehindFades()
        {
            Play.Start("Lobby");
            // One keyboard player joins with space and starts with enter.
            Play.Script("wait 0.5", "tap Keyboard/space", "wait 0.3", "tap Keyboard/enter");
            Image fade = GameManager.instance.fadeScreen.GetComponent<Image>();
            string scene = Engine.ActiveScene;
            string[] seen = { scene };
            // Samples the fade's alpha before each frame, for at most 200 frames. When a frame
            // changes the scene, the alpha read just before it must be at least 1, that is, fully
            // opaque at load time.
            for (int i = 0; i < 200; i++)
            {
                float alpha = fade.color.a;
                Runner.Wait(Engine.FrameTime);
                if (Engine.ActiveScene != scene)
                {
                    Assert.True(alpha >= 1f, "the screen is black when " + Engine.ActiveScene + " loads");
                    scene = Engine.ActiveScene;
                    seen = seen.Append(scene).ToArray();
                    // The fade image is looked up again after each load, so later frames read the
                    // GameManager instance that is current by then.
                    fade = GameManager.instance.fadeScreen.GetComponent<Image>();
                }
            }
            // The run passes through Loading between Lobby and Stade. It ends with the fade fully
            // transparent and no longer catching raycasts.
            Assert.Equal(new[] { "Lobby", "Loading", "Stade" }, seen);
            Assert.True(fade.color.a <= 0f);
            Assert.False(fade.raycastTarget);
        }

        [Fact]
        public void AHumanMovesCatchesChargesThrowsAndSwitches()
        {
            Human human = Play.HumanMatch();
            MatchManager match = MatchManager.instance;
            // Tapping i and setting the fuse to 100 seconds keep the other players still and the
            // chicken from exploding during the test.
            Play.Script("tap Keyboard/i");
            match.currentChicken.currentTimer = 100f;
            Character me = human.myCharacter;
            Vector3 start = me.transform.position;
            Play.Script("press Keyboard/d", "wait 1", "release Keyboard/d", "wait 0.1");
            // Holding d for one second moves the character more than 15 units along z.
            Assert.True(me.transform.position.z - start.z > 15f);
            Play.Script("press Keyboard/a", "wait 0.1", "release Keyboard/a");

            // A chicken placed one unit in front of the character is caught within 0.2 seconds.
            match.currentChicken.transform.position = me.transform.position + me.transform.forward;
            Play.Script("wait 0.2");
            Assert.Equal(me, match.currentChicken.capturedByChara);
            // Holding space for 0.9 seconds charges launchForce to 2. Releasing it fires the
            // chicken, empties the character's hands and restores normal time. Two seconds later
            // the chicken is more than 25 units from where it was thrown.
            Play.Script("press Keyboard/space", "wait 0.9");
            Assert.Equal(2, human.launchForce);
            Vector3 from = me.transform.position;
            Play.Script("release Keyboard/space", "wait 1");
            Assert.True(Play.Logged("Wwise: Fire"));
            Assert.Null(me.chickenHolded);
            Assert.Equal(1f, Time.timeScale);
            Play.Script("wait 2");
            Assert.True(Vector3.Distance(from, match.currentChicken.transform.position) > 25f);

            // q moves the human to another character, whose myPlayer points back to the same
            // Human.
            Play.Script("tap Keyboard/q", "wait 0.1");
            Assert.NotEqual(me, human.myCharacter);
            Assert.Equal(human, human.myCharacter.myPlayer);
        }

        [Fact]
        public void PauseMenuPausesShowsScoresAndQuitsOnlyOnYes()
        {
            Play.HumanMatch();
            MatchManager match = MatchManager.instance;
            // Escape pauses the match: the state is Pause, the time scale is 0, and the pause
            // panel lists two blue entries for the 2v2.
            Play.Script("tap Keyboard/escape", "wait 0.1");
            Assert.Equal(MatchState.Pause, match.matchState);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Play.Find("Pause").activeInHierarchy);
            Assert.Equal(2, Play.Find("PauseScoreBlue").transform.childCount);

            // From the quit prompt, both escape and No return to the pause panel without leaving
            // Stade.
            Play.Script("click PauseQuit", "wait 0.1");
            Assert.True(Play.Find("QuitPrompt").activeInHierarchy);
            Play.Script("tap Keyboard/escape", "wait 0.1");
            Assert.False(Play.Find("QuitPrompt").activeInHierarchy);
            Assert.True(Play.Find("Pause").activeInHierarchy);
            Play.Script("click PauseQuit", "click No", "wait 0.1");
            Assert.True(Play.Find("Pause").activeInHierarchy);
            Assert.Equal("Stade", Engine.ActiveScene);

            // Options opened from the pause menu closes on escape, and the match stays in Pause.
            Play.Script("click PauseOptions", "wait 0.1");
            Assert.True(Play.Find("Options").activeInHierarchy);
            Play.Script("tap Keyboard/escape", "wait 0.1");
            Assert.False(Play.Find("Options").activeInHierarchy);
            Assert.True(Play.Find("Pause").activeInHierarchy);
            Assert.Equal(MatchState.Pause, match.matchState);

            // Resume restores Playing and a time scale of 1.
            Play.Script("click Resume", "wait 0.1");
            Assert.Equal(MatchState.Playing, match.matchState);
            Assert.Equal(1f, Time.timeScale);

            // Only Yes in the quit prompt leaves the match; five seconds later the Menu scene is
            // active.
            Play.Script("tap Keyboard/escape", "click PauseQuit", "click Yes", "wait 5");
            Assert.Equal("Menu", Engine.ActiveScene);
        }

        [Fact]
        public void BonusesAreGrantedShownUsedAndTheTractorStuns()
        {
            Human human = Play.HumanMatch();
            MatchManager.instance.currentChicken.currentTimer = 100f;
            // After 7.2 seconds the human has a bonus equipped, and the bonus image is fully
            // opaque.
            Play.Script("tap Keyboard/i", "wait 7.2");
            Character me = human.myCharacter;
            Assert.NotNull(human.currentBonusEquip);
            Assert.Equal(1f, me.bonusIm.color.a);

            // Each digit key followed by r below ends with a different effect: 1 the tractor, 2
            // the shield, 3 a speed of 35, 4 the dash buff. Using the tractor clears the equipped
            // bonus and hides its image.
            Play.Script("tap Keyboard/digit1", "tap Keyboard/r", "wait 0.2");
            Assert.True(Play.Logged("Wwise: Tracteur"));
            Assert.Null(human.currentBonusEquip);
            Assert.Equal(0f, me.bonusIm.color.a);
            TractorBonus tractor = Play.Find("Tractor(Clone)").GetComponent<TractorBonus>();
            Character victim = MatchManager.instance.redTeam.myCharacters[0];
            VertexPath path = tractor.PathCreator.path;
            // The victim is placed 8 units further along the tractor's path than the tractor's
            // nearest point, so the tractor reaches it within the one-second wait and stuns it.
            victim.transform.position = path.GetPointAtDistance(path.GetClosestDistanceAlongPath(tractor.transform.position) + 8f);
            Play.Script("wait 1");
            Assert.True(victim.isHit);

            Play.Script("tap Keyboard/digit2", "tap Keyboard/r", "wait 0.1");
            Assert.True(me.isShield);
            Assert.True(me.transform.Find("Shield").GetComponent<MeshRenderer>().enabled);
            Play.Script("tap Keyboard/digit3", "tap Keyboard/r", "wait 0.1");
            Assert.Equal(35f, me.speed);
            Play.Script("tap Keyboard/digit4", "tap Keyboard/r", "wait 0.1");
            Assert.True(me.dashBuff);
            // After a second, f performs a super dash, logs Super_Dash and uses up the dash buff.
            // Thirteen seconds later the tractor is gone.
            Play.Script("wait 1", "tap Keyboard/f", "wait 0.1");
            Assert.True(Play.Logged("Wwise: Super_Dash"));
            Assert.False(me.dashBuff);
            Play.Script("wait 13");
            Assert.True(GameObject.Find("Tractor(Clone)") == null);
        }
    }
}
