/*
 * Checks the match rules by calling Character, Poule and AI state-machine members directly on an
 * AI match in Stade, rather than through input. StillMatch is the first call of each test: it
 * plays to Playing, taps i, pushes the chicken's fuse to 100 seconds, and keeps the first two blue
 * characters and the first red one in fields. Data reads a character's statistics from DataManager
 * by player name. Machine reads the private stateMachine field of the character's player by
 * reflection, so it needs that player to be an AIPlayer.
 */
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules the match rests on, on an AI match whose players are held still (debug key i).</summary>
    public class RuleTests : Checked
    {
        /// <summary>
        /// Filled by StillMatch; xUnit creates a new test class instance for each test, so these
        /// fields never carry over between tests.
        /// </summary>
        MatchManager match;
        Character blue;
        Character blueMate;
        Character red;

        void StillMatch()
        {
            Play.Start("Stade");
            Play.UntilPlaying();
            Play.Script("tap Keyboard/i");
            match = MatchManager.instance;
            match.currentChicken.currentTimer = 100f;
            blue = match.blueTeam.myCharacters[0];
            // Index 1 needs a second blue character, which the AI match started this way provides.
            blueMate = match.blueTeam.myCharacters[1];
            red = match.redTeam.myCharacters[0];
        }

        static GamePlayerData Data(Character c)
        {
            return DataManager.instance.gamePlayerDatas[c.myPlayer.playerName];
        }

        static StateMachineManager Machine(Character c)
        {
            // Depends on the private field keeping the name stateMachine; GetValue is called on
            // the character's player.
            return (StateMachineManager)typeof(AIPlayer).GetField("stateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c.myPlayer);
        }

        [Fact]
        public void ThirdSlapStunsWhileShieldDashAndChargeChangeTheRule()
        {
            StillMatch();
            // The second argument of Hit names the attacker, who is credited with any stun that
            // results.
            Vector3 push = red.transform.position - blue.transform.position;
            red.Hit(push, blue.myPlayer.playerName);
            red.Hit(push, blue.myPlayer.playerName);
            // Two slaps mark red as hit without a stun. The third credits blue with one stun and a
            // score of 15, and logs SlapA.
            Assert.True(red.isHit);
            Assert.Equal(0, Data(blue).stun);
            red.Hit(push, blue.myPlayer.playerName);
            Assert.Equal(1, Data(blue).stun);
            Assert.Equal(15, Data(blue).score);
            Assert.True(Play.Logged("Wwise: SlapA"));

            // A shield blocks both slaps and stuns, and a tackle (isTacle) blocks slaps.
            blueMate.isShield = true;
            blueMate.Hit(push, red.myPlayer.playerName);
            blueMate.Stun(push, red.myPlayer.playerName, false);
            Assert.False(blueMate.isHit);
            blueMate.isShield = false;
            blueMate.isTacle = true;
            blueMate.Hit(push, red.myPlayer.playerName);
            Assert.False(blueMate.isHit);
            blueMate.isTacle = false;

            // A player who is charging (isLoading) is stunned by a single slap, which credits red
            // with a stun.
            blueMate.myPlayer.isLoading = true;
            blueMate.Hit(push, red.myPlayer.playerName);
            Assert.True(blueMate.isHit);
            Assert.Equal(1, Data(red).stun);
        }

        [Fact]
        public void ASlapHitsTheEnemyKnocksTheChickenAndWearsACrateInFront()
        {
            StillMatch();
            BonusContainer crate = Play.One<BonusContainer>();
            // Blue, with identity rotation, faces positive z, so the crate three units ahead is in
            // front of it. Red stands front-right, the chicken front-left, and the teammate two
            // units behind.
            blue.transform.position = crate.transform.position + new Vector3(0f, 0f, -3f);
            blue.transform.rotation = Quaternion.identity;
            red.transform.position = blue.transform.position + new Vector3(1.5f, 0f, 2f);
            match.currentChicken.transform.position = blue.transform.position + new Vector3(-1.5f, 0f, 2f);
            blueMate.transform.position = blue.transform.position + new Vector3(0f, 0f, -2f);
            blue.StartSlap();
            Play.Script("wait 0.6");
            // One slap leaves the crate at 2 hp, hits red but not the teammate behind, pushes the
            // chicken more than 4 units further along z, and clears isAttack within 0.6 seconds.
            Assert.Equal(2, crate.hp);
            Assert.True(red.isHit);
            Assert.False(blueMate.isHit);
            Assert.True(match.currentChicken.transform.position.z > blue.transform.position.z + 4f);
            Assert.False(blue.isAttack);
        }

        [Fact]
        public void StealsStunsAndDashesMoveTheChicken()
        {
            StillMatch();
            Poule chicken = match.currentChicken;
            chicken.CatchedByPlayer(red);
            // A shield stops the steal; without it blue takes the chicken and reaches a score of
            // 40.
            red.isShield = true;
            blue.TryStealChicken(red);
            Assert.Equal(red, chicken.capturedByChara);
            red.isShield = false;
            blue.TryStealChicken(red);
            Assert.Equal(blue, chicken.capturedByChara);
            Assert.Equal(blue.chickenHolded, chicken);
            Assert.Equal(40, Data(blue).score);

            // A stun with no attacker named leaves the chicken with blue; a stun credited to red
            // makes blue drop it.
            blue.Stun(Vector3.forward, null, false);
            Assert.Equal(blue, chicken.capturedByChara);
            blue.Stun(Vector3.forward, red.myPlayer.playerName, false);
            Assert.Null(chicken.capturedByChara);
            Assert.Null(blue.chickenHolded);

            chicken.CatchedByPlayer(red);
            // The teammate is put four units behind red, facing it. After a one-second wait, its
            // dash hits red, takes the chicken, and counts one steal.
            blueMate.transform.position = red.transform.position + new Vector3(0f, 0f, -4f);
            blueMate.transform.LookAt(red.transform.position);
            Play.Script("wait 1");
            blueMate.Dash();
            Play.Script("wait 0.4");
            Assert.True(red.isHit);
            Assert.Equal(blueMate, chicken.capturedByChara);
            Assert.Equal(1, Data(blueMate).steal);
        }

        [Fact]
        public void AWallStopsAHardThrowOrADropAndAPassReachesATeammateWithinTwentyUnits()
        {
            StillMatch();
            Poule chicken = match.currentChicken;
            blue.transform.position = match.map.chickenPos.position;
            blue.transform.rotation = Quaternion.LookRotation(Vector3.right);
            chicken.CatchedByPlayer(blue);
            // A throw at charge 3 slows time to 0.2 until the chicken lands; after three seconds
            // time is back to 1 and the chicken is on the ground.
            blue.StartShootChicken(3);
            Assert.Equal(0.2f, Time.timeScale);
            Play.Script("wait 3");
            Assert.Equal(1f, Time.timeScale);
            // WallSouth's field side stands at x = 20; the throw would fly 40.
            Assert.InRange(chicken.transform.position.x, 15f, 20f);
            Assert.True(chicken.isOnGround);

            blue.transform.position = new Vector3(-10f, 0f, -10f);
            // The teammate is 17 units ahead on z, inside the twenty of the rule, and catches the
            // pass within a second.
            blueMate.transform.position = blue.transform.position + new Vector3(0f, 0f, 17f);
            chicken.CatchedByPlayer(blue);
            blue.PassChicken();
            Play.Script("wait 1");
            Assert.Equal(blueMate, chicken.capturedByChara);

            // Facing the corner of WallSouth (x > 20) and WallRed (z > 33), then only WallRed.
            blue.transform.SetPositionAndRotation(new Vector3(19f, 0f, 32f), Quaternion.LookRotation(new Vector3(1f, 0f, 1f)));
            Play.Script("wait 0.1");
            Assert.False(blue.isdrop);
            blue.transform.position = new Vector3(17f, 0f, 32f);
            Play.Script("wait 0.1");
            Assert.False(blue.isdrop);
            // At (10, 0, 20), away from both walls, isdrop becomes true.
            blue.transform.position = new Vector3(10f, 0f, 20f);
            Play.Script("wait 0.1");
            Assert.True(blue.isdrop);
        }

        [Fact]
        public void ASlapOrAStunCutsAThrowShortAndEndsItsSlowMotion()
        {
            StillMatch();
            match.currentChicken.CatchedByPlayer(blue);
            // A charge-2 throw slows time to 0.2. A slap, or a stun on the next try, restores time
            // to 1 and stops the launch, and each cut logs Slow_Out once, two in all.
            blue.StartShootChicken(2);
            blue.Hit(Vector3.forward, red.myPlayer.playerName);
            Assert.Equal(1f, Time.timeScale);
            blue.StartShootChicken(2);
            Assert.Equal(0.2f, Time.timeScale);
            blue.Stun(Vector3.forward, red.myPlayer.playerName, false);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(blue.isLaunching);
            Assert.Equal(2, Play.Count("Wwise: Slow_Out"));
        }

        [Fact]
        public void TheFuseWarnsThenExplodesCreditingTheCampItBlewUpIn()
        {
            StillMatch();
            Poule chicken = match.currentChicken;
            // With 3.2 seconds left on the fuse, the warning state and the Timer_Poule cue come
            // within half a second, with no explosion yet.
            chicken.currentTimer = 3.2f;
            Play.Script("wait 0.5");
            Assert.True(chicken.isBoomSoon);
            Assert.Equal(1, Play.Count("Wwise: Timer_Poule"));
            Assert.False(Play.Logged("Wwise: Explosion"));

            // Blue holds the chicken five units off the red cage when it explodes. Blue gets a
            // point, a goal, an explosion and a score of 100.
            blue.transform.position = match.map.red.cage.position + new Vector3(0f, 0f, -5f);
            chicken.CatchedByPlayer(blue);
            Play.Script("wait 3");
            Assert.True(Play.Logged("Wwise: Explosion"));
            Assert.Equal(1, match.blueTeam.points);
            Assert.Equal(0, match.redTeam.points);
            Assert.Equal(1, Data(blue).goal);
            Assert.Equal(1, Data(blue).explosed);
            Assert.Equal(100, Data(blue).score);

            // After the new round begins, the test taps i twice and then takes that round's
            // chicken.
            Play.Script("wait 4", "tap Keyboard/i", "tap Keyboard/i");
            chicken = match.currentChicken;
            // Red explodes the chicken by its own cage with u. The point still goes to blue,
            // bringing it to 2, and red's explosion is counted but no goal.
            red.transform.position = match.map.red.cage.position + new Vector3(0f, 0f, -5f);
            chicken.CatchedByPlayer(red);
            Play.Script("tap Keyboard/u");
            Assert.Equal(2, match.blueTeam.points);
            Assert.Equal(0, Data(red).goal);
            Assert.Equal(1, Data(red).explosed);
        }

        [Fact]
        public void ASpeedBonusCutShortByTheRoundGivesBackTheSpeeds()
        {
            StillMatch();
            // With isSpeedUp set, the speed becomes 35. After the round ended by u and four
            // seconds of waiting, play resumes with the base speeds restored: 23, 18 with the
            // chicken, and 23 on the navigation agent.
            blue.isSpeedUp = true;
            Play.Script("wait 0.1");
            Assert.Equal(35f, blue.speed);
            Play.Script("tap Keyboard/u", "wait 4");
            Assert.Equal(MatchState.Playing, match.matchState);
            Assert.Equal(23f, blue.speed);
            Assert.Equal(18f, blue.speedWithChicken);
            Assert.Equal(23f, blue.agent.speed);
        }

        [Fact]
        public void AnAiCarrierPassesOnlyToATeammateOtherThanItself()
        {
            StillMatch();
            StateMachineManager machine = Machine(blue);
            match.currentChicken.CatchedByPlayer(blue);
            // Catching and one Update put blue into the haveChicken super state, whose moving
            // states are tested next.
            machine.Update();
            HaveChicken have = machine.haveChicken;
            blue.transform.position = new Vector3(-15f, 0f, -20f);
            foreach (string name in new[] { "goEnemyCage", "goEnemyZone" })
            {
                // Each moving state is forced to be current, and its private _isPasse flag is set
                // by reflection so that it tries to pass.
                State move = (State)typeof(HaveChicken).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(have);
                have.SwitchState(move);
                move.GetType().GetField("_isPasse", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(move, true);
                // With the teammate 30 units away the state stays as it is. At 10 units away it
                // switches to passe, which then delivers the chicken to the teammate within a
                // second.
                blueMate.transform.position = new Vector3(15f, 0f, -20f);
                move.Update(have);
                Assert.Same(move, have.currentState);
                blueMate.transform.position = new Vector3(-5f, 0f, -20f);
                move.Update(have);
                Assert.Same(have.passe, have.currentState);
            }
            have.passe.Update(have);
            Play.Script("wait 1");
            Assert.Equal(blueMate, match.currentChicken.capturedByChara);
        }

        [Fact]
        public void AiSuperStatesFollowWhoHoldsTheChicken()
        {
            StillMatch();
            StateMachineManager machine = Machine(blue);
            Poule chicken = match.currentChicken;

            // The super state is chosen in Update, so each change of holder is followed by one
            // call. The results are: blue holding gives haveChicken, the teammate gives
            // allieHaveChicken, red gives chickenInTheirTeam, a steal back gives haveChicken
            // again, and a chicken freed to the ground gives chickenOnGround.
            chicken.CatchedByPlayer(blue);
            machine.Update();
            Assert.Same(machine.haveChicken, machine.currentSuperState);
            chicken.CatchedByPlayer(blueMate);
            machine.Update();
            Assert.Same(machine.allieHaveChicken, machine.currentSuperState);
            chicken.CatchedByPlayer(red);
            machine.Update();
            Assert.Same(machine.chickenInTheirTeam, machine.currentSuperState);
            blue.TryStealChicken(red);
            machine.Update();
            Assert.Same(machine.haveChicken, machine.currentSuperState);
            chicken.FreeByPlayer(Vector3.zero, true);
            machine.Update();
            Assert.Same(machine.chickenOnGround, machine.currentSuperState);
        }
    }
}
