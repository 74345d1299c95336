/*
 * Tests the player's running, jumping, gravity pads, animation, death and respawn, and the level
 * exit in Level1. Each test loads the scene, drives it with key and wait commands, and then reads
 * the player's position, velocity and sprite name through the properties below.
 */
using GraviJump.Gameplay;
using GraviJump.Gameplay.Hazards;
using GraviJump.Gameplay.Level;
using UnityEngine;
using Xunit;
using static GraviJump.Tests.Game;

namespace GraviJump.Tests
{
    public class GameplayTests
    {
        private static Vector2 Position => Player.transform.position;
        private static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().linearVelocity;
        /// <summary>
        /// Sprite names start with a state prefix such as idle_ or run_, which the animation test
        /// matches.
        /// </summary>
        private static string Sprite => Player.GetComponent<SpriteRenderer>().sprite.name;

        [Fact]
        public void SpawnIsSnappedToTheFloorAndTheDropInStaysUnderALowCeiling()
        {
            Load("Level1", 1);
            Assert.InRange(Position.y, 3f, 3.051f); // floor 0.5 + half height 0.4 + the 2.15 gap under the ledge at 3.5
            // After 60 frames of falling, the player rests at 0.9 and counts as grounded.
            Run("wait 60");
            Assert.Equal(0.9f, Position.y, 3);
            Assert.True(Player.IsGrounded);

            Load("Level1");
            Player.transform.position = new Vector3(6f, 2f, 0f); // a marker with open sky above
            Run("wait 1");
            Assert.InRange(Position.y, 4.85f, 4.901f); // 4 above the floor, perhaps one physics step lower
        }

        [Fact]
        public void ArrowsAndWasdRunAtTopSpeed()
        {
            Load("Level1", 60);
            Run("key RightArrow 20");
            // Twenty frames of held input reach the 4 units per second cap exactly, in either
            // direction.
            Assert.Equal(4f, Velocity.x);
            Assert.True(Position.x > 4f);
            Run("key A 20");
            Assert.Equal(-4f, Velocity.x);
        }

        [Fact]
        public void SpaceJumpsOnlyFromTheGroundAndAnEarlyPressIsKept()
        {
            Load("Level1", 60);
            Run("key LeftArrow 40", "key Space", "wait 10");
            Assert.True(Position.y > 2f);
            Run("key Space", "wait 5");
            Assert.True(Velocity.y < 8f); // no second jump in the air

            // Waits until the player is falling and within 1.3 of the floor, then presses Space
            // before touchdown. The press must be kept and fire on landing, lifting the player
            // above 2 again.
            while (Velocity.y >= 0f || Position.y > 1.3f)
                Run("wait 1");
            Run("key Space", "wait 10");
            Assert.True(Velocity.y > 0f && Position.y > 2f);
        }

        [Fact]
        public void AnUpPadSendsThePlayerToTheCeilingTurnedOver()
        {
            Load("Level1", 60);
            // 120 frames of running carry the player onto the up pad. After that it rests on the
            // ceiling at 8.1, rotated 180 degrees.
            Run("key RightArrow 120");
            Assert.Equal(GravityDirection.Up, Player.CurrentGravity);
            Assert.Equal(8.1f, Position.y, 3);
            Assert.True(Player.IsGrounded);
            Assert.Equal(180f, Player.transform.eulerAngles.z);
        }

        [Fact]
        public void AnimationFollowsThePlayersState()
        {
            Load("Level1", 1);
            // Just after loading, the player is still dropping from the spawn, so the jump sprite
            // shows. The land and idle sprites follow as frames pass.
            Assert.StartsWith("jump_", Sprite);
            Run("wait 30");
            Assert.StartsWith("land_", Sprite);
            Run("wait 60");
            Assert.StartsWith("idle_", Sprite);
            Run("key RightArrow 10");
            Assert.StartsWith("run_", Sprite);
            Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
            Run("key LeftArrow 10");
            Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        }

        [Fact]
        public void TheProjectileKillsAndThePlayerRespawnsWithGravityDown()
        {
            Load("Level1", 60);
            Run("key RightArrow 120");
            // The WorldReset event sets this flag. The handler is removed in finally so that a
            // failed assert does not leave it on the static event.
            bool reset = false;
            System.Action onReset = () => reset = true;
            LevelManager.WorldReset += onReset;
            try
            {
                // Moving the projectile onto the player forces the hit without waiting for it to
                // fly there.
                Find<Projectile>().transform.position = Position;
                Run("wait 2");
                Assert.Equal(1, LevelManager.Instance.Deaths);
                Assert.Equal("Deaths 1", Text("Deaths"));
                Assert.StartsWith("death_", Sprite);
                // Polls for up to 100 frames instead of assuming a fixed respawn delay.
                for (int i = 0; i < 100 && !reset; i++)
                    Run("wait 1");
            }
            finally
            {
                LevelManager.WorldReset -= onReset;
            }
            Assert.True(reset);
            Assert.Null(Find<Projectile>());
            Assert.Equal(GravityDirection.Down, Player.CurrentGravity);
            Assert.Equal(3f, Position.x);
            Assert.InRange(Position.y, 3f, 3.051f);
        }

        [Fact]
        public void WalkingIntoTheExitCompletesTheLevel()
        {
            Load("Level1", 60);
            // 900 frames of running right reach the exit. The run dies once on the way, which the
            // stats report.
            Run("key RightArrow 900");
            Assert.True(LevelManager.Instance.LevelComplete);
            Assert.Equal(0f, Time.timeScale);
            // The stats use two spaces between each label and its value, and the time has one
            // decimal.
            Assert.Matches(@"^Time  \d+\.\ds\nDeaths  1$", Text("Stats"));
            Assert.Contains("NextButton", Buttons());
            Assert.True(Find<ExitPortal>().transform.localScale.x > 1f);

            // Escape on the win panel must not open the pause menu.
            Run("key Escape");
            Assert.DoesNotContain("ResumeButton", Buttons());
        }
    }
}
