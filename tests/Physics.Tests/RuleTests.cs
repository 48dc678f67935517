/*
 * Checks, one at a time, the rules the jobs rest on. Record wraps a world's BeginContact callback
 * so each answer the game gives is kept by body pair while the game still decides. Answered then
 * checks every kept answer for one pair. Record must run before the frames whose contacts matter,
 * and again for each new world, since the wrapper belongs to one World. Other tests drive one
 * object or controller directly with TestGame.Dt, and the camera test restores the shared canvas
 * and camera in a finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Physics.Objects;
using Physics.Platform;
using Xunit;

namespace Physics.Tests {
	/// <summary>
	/// The rules the jobs rest on: which pairs the collision controller lets pass through, when a
	/// balloon pops or lets go, and how the level's camera is held inside its limits.
	/// </summary>
	public class RuleTests {
		/// <summary>Records every answer the game's own contact callback gives, by body pair.</summary>
		private static List<(Body A, Body B, bool Collide)> Record(PlatformWorldController world) {
			var answers = new List<(Body, Body, bool)>();
			// The game's own handler is kept and called first, so collisions are decided exactly
			// as before. The wrapper only appends both fixtures' bodies with the answer.
			BeginContactDelegate game = world.World.ContactManager.BeginContact;
			world.World.ContactManager.BeginContact = c => {
				bool r = game(c);
				answers.Add((c.FixtureA.Body, c.FixtureB.Body, r));
				return r;
			};
			// The list fills while frames run, so callers read it only after stepping.
			return answers;
		}

		/// <summary>Asserts the pair was reported and every answer for it was the expected one.</summary>
		private static void Answered(List<(Body A, Body B, bool Collide)> answers, Body a, Body b, bool collide, string pair) {
			// A pair matches in either order, since a contact may list the two bodies either way
			// round.
			List<bool> found = answers.Where(x => (x.A == a && x.B == b) || (x.A == b && x.B == a))
				.Select(x => x.Collide).ToList();
			// A pair that never touched fails here, because All over an empty list would pass.
			Assert.True(found.Count > 0, pair + " never touched");
			Assert.True(found.All(r => r == collide), pair + " answered " + string.Join(",", found));
		}

		[Fact]
		public void EnemiesStringsAndAnchorsPassThroughButTheAvatarStandsOnTerrain() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				var answers = Record(world);
				AvatarObject avatar = world.Avatar;
				// The first polygon whose x is under 16 serves as level 1's ground under the
				// start.
				PolygonObject ground = world.AllObjects.OfType<PolygonObject>().First(p => p.Position.X < 16);

				TestGame.Frames(world, 30);
				Answered(answers, avatar.Body, ground.Body, true, "avatar/ground");

				EnemyObject patroller = world.AllObjects.OfType<PatrollingEnemy>().Single();
				EnemyObject shooter = world.AllObjects.OfType<ProjectileEnemy>().Single();
				// The patroller is moved onto the shooter to force a contact between two enemies.
				patroller.Position = shooter.Position;
				TestGame.Frames(world, 1);
				Answered(answers, patroller.Body, shooter.Body, false, "enemy/enemy");

				// Planks of the first balloon string: one is put at (5, 13.5), inside the ground
				// whose top is at 13, and another onto the avatar.
				List<PhysicsObject> planks = world.balloonStrings[0].Bodies;
				planks[0].Position = new Vector2(5, 13.5f);
				planks[2].Position = avatar.Position;
				TestGame.Frames(world, 1);
				Answered(answers, planks[0].Body, ground.Body, false, "plank/ground");
				Answered(answers, planks[2].Body, avatar.Body, false, "plank/avatar");

				// The anchor is moved onto the avatar for one frame and then put back, so the
				// string it holds is not left displaced.
				Body anchor = world.invisibleAnchors[0];
				Vector2 held = anchor.Position;
				anchor.Position = avatar.Position;
				TestGame.Frames(world, 1);
				anchor.Position = held;
				Answered(answers, anchor, avatar.Body, false, "anchor/avatar");

				// An avatar made to ignore the ground falls through it.
				AvatarObject ghost = new AvatarObject(PlatformWorldController.avatarTexture, avatar.Position + new Vector2(1, 0),
					new Vector2(0.45f, 0.45f), PlatformWorldController.livesTexture, new List<PhysicsObject> { ground });
				// The last constructor argument lists the ground as ignored. After 30 frames this
				// avatar has sunk more than 0.5 below the real one.
				world.AddObject(ghost);
				TestGame.Frames(world, 30);
				Assert.True(ghost.Y > avatar.Y + 0.5f, "ghost stands at " + ghost.Y);
			});
		}

		[Fact]
		public void DecorationsPassThroughTheAvatarButNotTerrain() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				var answers = Record(world);
				TestGame.Frames(world, 30);
				// The decoration within 0.1 of x 4.5 is taken as the sign.
				DecorationObject sign = world.AllObjects.OfType<DecorationObject>().First(d => Math.Abs(d.X - 4.5f) < 0.1f);
				sign.Position = world.Avatar.Position;
				TestGame.Frames(world, 1);
				Answered(answers, sign.Body, world.Avatar.Body, false, "decoration/avatar");

				// Decorations are static, so they only meet terrain that moves: level 6 has a
				// loose block at (10.8, 12.7).
				world = TestGame.Level(6);
				answers = Record(world);
				PolygonObject block = world.AllObjects.OfType<PolygonObject>()
					.Single(p => p.Body.BodyType == BodyType.Dynamic && Math.Abs(p.X - 10.8f) < 0.5f);
				DecorationObject decoration = world.AllObjects.OfType<DecorationObject>().First();
				decoration.Position = block.Position;
				TestGame.Frames(world, 1);
				Answered(answers, decoration.Body, block.Body, true, "decoration/terrain");
			});
		}

		[Fact]
		public void SpentBubblesAndTheAvatarAfterDeathPassThrough() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				var answers = Record(world);
				AvatarObject avatar = world.Avatar;
				TestGame.Frames(world, 30);

				EnemyObject patroller = world.AllObjects.OfType<PatrollingEnemy>().Single();
				// A bubble made at the avatar and already marked COLLECTED must not collide with
				// it.
				AirBubble bubble = new AirBubble(PlatformWorldController.deathTexture, PlatformWorldController.airBubbleTexture,
					avatar.Position, 0.3f, 5f, patroller);
				bubble.COLLECTED = true;
				world.AddObject(bubble);
				TestGame.Frames(world, 1);
				Answered(answers, bubble.Body, avatar.Body, false, "collected bubble/avatar");

				// The death marker alone must make the avatar pass: health is given back, so the
				// enemy rule by itself would let the enemy hit.
				avatar.Health = 0;
				// Two frames at zero health bring the death marker before health is restored.
				TestGame.Frames(world, 2);
				Assert.NotNull(world.DeadZep);
				avatar.Health = avatar.MaxHealth;
				patroller.Position = avatar.Position;
				TestGame.Frames(world, 1);
				Answered(answers, patroller.Body, avatar.Body, false, "enemy/avatar after death");
			});
		}

		[Fact]
		public void ShrinkPopsTheBalloonOnlyAtItsLastUnit() {
			TestGame.Run(() => {
				BalloonObject balloon = new BalloonObject(PlatformWorldController.balloonTexture);
				Assert.Equal(balloon.MaxCap, balloon.Cap);
				// From 105 down to MinCap + 1 = 6 takes 99 calls.
				for (int call = 1; call < 99; call++) {
					float cap = balloon.Cap;
					balloon.Shrink();
					Assert.Equal(cap - 1, balloon.Cap);
					Assert.False(balloon.IsPopped || balloon.Remove, "popped on call " + call);
				}
				// After 98 calls the cap is 7. The 99th brings it to 6, MinCap + 1, and that call
				// both pops the balloon and marks it for removal.
				balloon.Shrink();
				Assert.Equal(balloon.MinCap + 1, balloon.Cap);
				Assert.True(balloon.IsPopped && balloon.Remove, "not popped on call 99");
			});
		}

		[Fact]
		public void TetherBreaksOnlyAfterHangLimitFramesTooFar() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 30);
				BalloonObject balloon = world.CurrentBalloons[0];
				// Each pull puts the balloon 3 above the avatar, beyond the string's hold, for one
				// frame.
				Action pulled = () => {
					balloon.Position = world.Avatar.Position - new Vector2(0, 3);
					TestGame.Frames(world, 1);
				};
				// HANGLIMIT - 2 frames too far keep the balloon tied, and four more (HANGLIMIT + 2
				// in all) let it go. That leaves a margin of two frames on each side of the limit.
				for (int i = 0; i < PlatformWorldController.HANGLIMIT - 2; i++) {
					pulled();
				}
				Assert.False(balloon.Detached, "detached before HANGLIMIT frames");
				for (int i = 0; i < 4; i++) {
					pulled();
				}
				Assert.True(balloon.Detached, "still tethered after HANGLIMIT frames");
				// Held, the string keeps the balloon within about 1.5; let go, it rises away.
				TestGame.Frames(world, 60);
				float gone = Vector2.Distance(balloon.Position, world.Avatar.Position);
				Assert.True(gone > 3, "balloon still held at " + gone);
			});
		}

		[Fact]
		public void BalloonForcesSkipOnlyABalloonWhoseBodyIsDisabled() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				BalloonObject off = world.AllObjects.OfType<BalloonObject>().First(b => b.Collectable);
				// The disabled balloon is listed first, so a skip that ended the loop instead of
				// passing over it would leave the held balloon's speed at 1.
				off.Body.Enabled = false;
				BalloonObject held = world.CurrentBalloons[0];
				held.LinearVelocity = new Vector2(0, 1);
				// A single Update over both balloons must turn the held balloon's vertical speed
				// of 1 into 0.04.
				new BalloonForceController(new List<BalloonObject> { off, held }).Update(TestGame.Dt);
				Assert.Equal(0.04f, held.LinearVelocity.Y);
			});
		}

		[Fact]
		public void ZeroSpeedUpdatesInTheAirDoNotEndALaterJump() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(2);
				AvatarObject avatar = world.Avatar;
				avatar.IsJumping = true;
				// The first patrolling enemy with Type above 0 is used as the hopper.
				PatrollingEnemy hopper = world.AllObjects.OfType<PatrollingEnemy>().First(p => p.Type > 0);
				Action<PhysicsObject, Func<bool>> jumps = (jumper, grounded) => {
					// Jumps that each read a zero vertical speed once in the air, then rise, fall and
					// land by the velocity check: none may end before its landing.
					for (int jump = 1; jump <= 3; jump++) {
						jumper.LinearVelocity = Vector2.Zero;
						// Zero-speed updates run until the jumper leaves the ground, which starts
						// each jump.
						while (grounded()) {
							jumper.Update(TestGame.Dt);
						}
						// In the air the speeds 0, -1, 1 and 0 are fed one per update. Grounded is
						// checked before each update, so only the last zero, which follows the
						// fall, may land it.
						foreach (float vy in new[] { 0f, -1f, 1f, 0f }) {
							Assert.False(grounded(), jumper + " landed in mid-air on jump " + jump);
							jumper.LinearVelocity = new Vector2(0, vy);
							jumper.Update(TestGame.Dt);
						}
						Assert.True(grounded());
					}
				};
				jumps(avatar, () => avatar.IsGrounded);
				jumps(hopper, () => hopper.IsGrounded);
			});
		}

		[Fact]
		public void LevelCameraClampsToItsLimits() {
			TestGame.Run(() => {
				GameCanvas canvas = TestGame.Canvas;
				Camera camera = canvas.Camera;
				try {
					PlatformWorldController world = TestGame.Level(1);
					// The level's world scale and a 1.75 zoom go onto the shared canvas and
					// camera, and the finally resets both.
					canvas.Scale = world.Scale;
					float zoom = 1.75f;
					camera.Zoom = zoom;
					// The viewport's size, which the camera pivots on the centre of.
					Vector2 view = camera.Origin * 2;
					Rectangle limits = camera.Limits.Value;
					// Look moves the avatar, runs one world update so the camera follows, and
					// returns where the camera ended.
					Func<Vector2, Vector2> look = at => {
						world.Avatar.Position = at;
						world.Update(TestGame.Dt);
						return camera.Position;
					};
					// Far right the camera stops at CanvasWidth + view.X * 0.28 * (zoom - 1); at
					// zoom 1.75 that is CanvasWidth + 0.21 * view.X. Far down it stops half a
					// zoomed viewport, view.Y / 3.5, above the limits' bottom edge.
					Vector2 max = look(new Vector2(1000, 1000));
					Assert.Equal(GameEngine.CanvasWidth + view.X * 0.28f * (zoom - 1), max.X, 2);
					Assert.Equal(limits.Y + limits.Height / 2f - view.Y / (2 * zoom), max.Y, 2);
					Vector2 min = look(new Vector2(-1000, -1000));
					// The limits' X and Y are their centre, so the left and top stops lie half
					// their size away, moved inward by half a zoomed viewport.
					Assert.Equal(limits.X - limits.Width / 2f + view.X / (2 * zoom), min.X, 2);
					Assert.Equal(limits.Y - limits.Height / 2f + view.Y / (2 * zoom), min.Y, 2);
					Vector2 inside = look(new Vector2(10, 8));
					// Inside the limits the camera centres the avatar: its world point times the
					// scale, less half the canvas.
					Vector2 expected = new Vector2(10, 8) * world.Scale - new Vector2(canvas.Width / 2, canvas.Height / 2);
					Assert.Equal(expected.X, inside.X, 2);
					Assert.Equal(expected.Y, inside.Y, 2);
				} finally {
					camera.Zoom = 1;
					camera.Position = Vector2.Zero;
					canvas.Scale = Vector2.One;
				}
			});
		}
	}
}
