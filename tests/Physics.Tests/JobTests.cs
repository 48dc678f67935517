/*
 * Runs the game's main jobs end to end inside TestGame.Run. Each test loads a level through
 * TestGame.Level and steps it with TestGame.Frames or DrawnFrames. Meanwhile TestGame.Hold sets
 * which keys are down, and the test then reads the world's objects, avatar and balloons. The
 * canvas, camera and content are shared by every test, so a test that changes the camera or the
 * canvas scale puts them back before it ends. Keys passed to Hold stay down until a Hold() with no
 * keys, which the tests call after each press so later frames see no input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Physics.Platform;
using Xunit;

namespace Physics.Tests {
	/// <summary>One short test a job, through the game's own classes as GameEngine joins them.</summary>
	public class JobTests {
		[Fact]
		public void GameBootsWithEveryAssetAndDrawsItsFirstFrame() {
			// The asset table is read by reflection on the non-public LoadedAssets property of the
			// shared content manager, so the count covers every distinct asset loaded since boot.
			TestGame.Run(() => {
				// Every asset that GameCanvas, GameEngine and PlatformWorldController load, once each.
				IDictionary loaded = (IDictionary)typeof(ContentManager)
					.GetProperty("LoadedAssets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TestGame.Assets);
				Assert.Equal(234, loaded.Count);
				Assert.NotNull(TestGame.Canvas.Font);
				// At least one drawn frame shows the first Draw ran, not only the loading.
				Assert.True(TestGame.FramesDrawn >= 1);
				Assert.Equal(MediaState.Playing, MediaPlayer.State);
				Assert.Equal(0, GameEngine.Cue);
			});
		}

		[Fact]
		public void TextLandsOnItsScreenPixelWhateverTheWorldScale() {
			TestGame.Run(() => {
				GameCanvas canvas = TestGame.Canvas;
				GraphicsDevice device = canvas.SpriteBatch.GraphicsDevice;
				// The canvas is drawn into an offscreen target of the canvas's own size, so pixel
				// index i maps to x = i % Width and y = i / Width.
				Color[] pixels = new Color[canvas.Width * canvas.Height];
				using (RenderTarget2D target = new RenderTarget2D(device, canvas.Width, canvas.Height)) {
					device.SetRenderTarget(target);
					device.Clear(Color.Transparent);
					canvas.Camera.Zoom = 1;
					canvas.Camera.Position = Vector2.Zero;
					// A world scale of 2 must not move text: the ink of "W" placed at (100, 60)
					// must start between x 100 and 120 and y 60 and 100, not near (200, 120).
					canvas.Scale = new Vector2(2, 2);
					canvas.BeginSpritePass(BlendState.AlphaBlend);
					canvas.DrawText("W", Color.White, new Vector2(100, 60));
					canvas.EndSpritePass();
					// Scale is put back at once because the canvas is shared with every later
					// test.
					canvas.Scale = Vector2.One;
					// Unbinding the target sends drawing back to the back buffer for later tests
					// before the target's pixels are read.
					device.SetRenderTarget(null);
					target.GetData(pixels);
				}
				// Any pixel with alpha above zero is ink, since the target was cleared to
				// transparent first.
				int[] inked = Enumerable.Range(0, pixels.Length).Where(i => pixels[i].A > 0).ToArray();
				Assert.NotEmpty(inked);
				Assert.InRange(inked.Min(i => i % canvas.Width), 100, 120);
				Assert.InRange(inked.Min(i => i / canvas.Width), 60, 100);
			});
		}

		[Fact]
		public void EachLevelLoadsItsOwnFileWithAvatarGoalAndTiedBalloon() {
			TestGame.Run(() => {
				HashSet<string> shooters = new HashSet<string>();
				// Each pass loads a fresh world, and the level number read from its data must
				// match, so no level opens another's file.
				for (int level = 1; level <= 15; level++) {
					PlatformWorldController world = TestGame.Level(level);
					shooters.UnionWith(world.AllObjects.OfType<ProjectileEnemy>().Select(e => e.ToString().Split('_')[1]));
					Assert.Equal(level.ToString(), world.LD.levelNum);
					Assert.Equal(15, world.LastLevel);
					Assert.Contains(world.Avatar, world.AllObjects);
					Assert.Contains(world.GoalDoor, world.AllObjects);
					// The first of CurrentBalloons is the balloon held at the start. It is not
					// collectable, and CurrentJoint ties the avatar's body (BodyA) to the last
					// body of that balloon's string (BodyB).
					BalloonObject front = world.CurrentBalloons[0];
					Assert.False(front.Collectable);
					Assert.Same(world.Avatar.Body, world.CurrentJoint.BodyA);
					Assert.Same(front.BalloonString.getLast(), world.CurrentJoint.BodyB);
				}
				// Saved in the level editor's form, each shooter keeps the name of its texture.
				Assert.Equal(new[] { "shooter2Texture", "shooter3Texture", "shooterTexture" }, shooters.OrderBy(n => n));

				// A level file in a subfolder of Content/Levels is listed and opened too.
				DirectoryInfo folder = Directory.CreateDirectory("Content/Levels/More");
				// The copy makes a sixteenth level reachable, so LastLevel grows to 16 and level
				// 16 loads with its avatar.
				try {
					File.Copy("Content/Levels/Level15.xml", "Content/Levels/More/Level16.xml");
					PlatformWorldController extra = TestGame.Level(16);
					Assert.Equal(16, extra.LastLevel);
					Assert.Contains(extra.Avatar, extra.AllObjects);
				} finally {
					// The folder is deleted with its file even when an assert fails, so later
					// tests see 15 levels again.
					folder.Delete(true);
				}
			});
		}

		[Fact]
		public void AvatarFallsOntoTheGroundAndRests() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				// Lifting the avatar 1.5 above its start makes it fall, and 120 frames let it land
				// and settle.
				world.Avatar.Position -= new Vector2(0, 1.5f);
				TestGame.Frames(world, 120);
				// Level 1's ground top is at y 13 under the start, and the avatar's radius 0.225.
				Assert.InRange(world.Avatar.Y, 12.76f, 12.79f);
				// A near-zero vertical speed together with IsGrounded shows it rests, not that it
				// is passing the ground height mid-bounce.
				Assert.InRange(world.Avatar.LinearVelocity.Y, -0.05f, 0.05f);
				Assert.True(world.Avatar.IsGrounded);
			});
		}

		[Fact]
		public void WalkingStopsAtMaxSpeedAndAJumpLiftsAndLands() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				// Thirty frames first let the avatar settle on the ground before walking.
				TestGame.Frames(world, 30);
				float x = world.Avatar.X, fastest = 0;
				TestGame.Hold(Keys.Right);
				// A held input keeps pushing at full strength once the ramp is up: MaxSpeed in 5 frames.
				TestGame.Frames(world, 5);
				Assert.True(world.Avatar.LinearVelocity.X >= world.Avatar.MaxSpeed, "at " + world.Avatar.LinearVelocity.X);
				// After 25 more frames the sampling starts, so fastest is the highest speed
				// reached while already cruising.
				TestGame.Frames(world, 25);
				for (int i = 0; i < 30; i++) {
					TestGame.Frames(world, 1);
					fastest = Math.Max(fastest, world.Avatar.LinearVelocity.X);
				}
				Assert.True(world.Avatar.X > x + 1.5f);
				// The force controller clips the speed to MaxSpeed; one step's full push, taken
				// just under it, may carry it past that before the next clip.
				float push = world.Avatar.Movement / world.Avatar.Body.Mass * 1.25f * TestGame.Dt;
				Assert.InRange(fastest, world.Avatar.MaxSpeed, world.Avatar.MaxSpeed + push);

				// Releasing the key and waiting 30 frames lets the avatar stop on the ground
				// before its height is read.
				TestGame.Hold();
				TestGame.Frames(world, 30);
				float ground = world.Avatar.Y, top = ground;
				// Up is held for two frames, then 90 frames follow the flight. Top keeps the least
				// y, which is the highest point, since y grows downward.
				TestGame.Hold(Keys.Up);
				TestGame.Frames(world, 2);
				TestGame.Hold();
				for (int i = 0; i < 90; i++) {
					TestGame.Frames(world, 1);
					top = Math.Min(top, world.Avatar.Y);
				}
				Assert.True(ground - top > 0.5f);
				// Ending within 0.02 of the start height, grounded, shows the jump landed on the
				// same ground.
				Assert.InRange(world.Avatar.Y, ground - 0.02f, ground + 0.02f);
				Assert.True(world.Avatar.IsGrounded);
			});
		}

		[Fact]
		public void FireSpendsTheFrontBalloonsAirAndSendsBulletsButAnEmptyOneSendsNone() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				BalloonObject front = world.CurrentBalloons[0];
				float cap = front.Cap;
				// Two frames of Space fire once: the cap drops by exactly one and three bullets
				// appear.
				TestGame.Hold(Keys.Space);
				TestGame.Frames(world, 2);
				TestGame.Hold();
				Assert.Equal(cap - 1, front.Cap);
				// The shrunk balloon is tied to its string by one joint, the new B2S, not by one more
				// each shot.
				var joints = (IEnumerable<Joint>)typeof(World).GetField("joints", BindingFlags.NonPublic | BindingFlags.Instance)
					.GetValue(world.World);
				// Assert.Single fails if the shot left a second balloon-to-string joint, and the
				// one joint left must be B2S.
				Assert.Same(front.B2S, Assert.Single(joints, j => j.BodyA == front.Body && j.BodyB == front.BalloonString.Body));
				BulletObject[] bullets = world.AllObjects.OfType<BulletObject>().ToArray();
				Assert.Equal(3, bullets.Length);
				Assert.All(bullets, b => Assert.True(b.LinearVelocity.Length() > 5));

				// Twenty frames clear the first volley out of AllObjects, so any bullet seen later
				// comes from the second press. With the cap one above MinCap, that press sends
				// nothing and spends nothing.
				TestGame.Frames(world, 20);
				front.Cap = front.MinCap + 1;
				TestGame.Hold(Keys.Space);
				TestGame.Frames(world, 10);
				TestGame.Hold();
				Assert.Empty(world.AllObjects.OfType<BulletObject>());
				Assert.Equal(front.MinCap + 1, front.Cap);
			});
		}

		[Fact]
		public void FireKillsAnEnemyWhoseBubbleRefillsTheFrontBalloon() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				PatrollingEnemy enemy = world.AllObjects.OfType<PatrollingEnemy>().First();
				// The enemy is set 1.2 beside the avatar at y 12.7, just above level 1's ground.
				enemy.Position = new Vector2(world.Avatar.X - 1.2f, 12.7f);
				// Two one-frame presses five frames apart, then ten frames, leave the enemy dead
				// and exactly one AirBubble behind.
				TestGame.Hold(Keys.Space);
				TestGame.Frames(world, 1);
				TestGame.Hold();
				TestGame.Frames(world, 5);
				TestGame.Hold(Keys.Space);
				TestGame.Frames(world, 1);
				TestGame.Hold();
				TestGame.Frames(world, 10);
				Assert.True(enemy.IsDead);
				AirBubble bubble = world.AllObjects.OfType<AirBubble>().Single();

				BalloonObject front = world.CurrentBalloons[0];
				// The cap is set to 50 so the refill shows. The bubble moved onto the avatar is
				// taken within two frames, adding BubbleCapacity to the front balloon and leaving
				// AllObjects.
				front.Cap = 50;
				bubble.Position = world.Avatar.Position;
				TestGame.Frames(world, 2);
				Assert.Equal(50 + bubble.BubbleCapacity, front.Cap, 3);
				Assert.DoesNotContain(bubble, world.AllObjects);
			});
		}

		[Fact]
		public void TouchingAnEnemyCostsOneHealthAndTheInvincibilityLetsTheNextTouchPass() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				PatrollingEnemy enemy = world.AllObjects.OfType<PatrollingEnemy>().First();
				// An enemy 0.5 to the right touches the avatar on the next frame, taking one
				// health and starting invincibility.
				enemy.Position = world.Avatar.Position + new Vector2(0.5f, 0);
				TestGame.Frames(world, 1);
				Assert.Equal(2, world.Avatar.Health);
				Assert.True(world.Avatar.Invincibility > 0);

				// Moving the enemy 5 away and back makes a new touch, and the invincibility still
				// running keeps health at 2.
				enemy.Position = world.Avatar.Position + new Vector2(5, 0);
				TestGame.Frames(world, 1);
				enemy.Position = world.Avatar.Position + new Vector2(0.5f, 0);
				TestGame.Frames(world, 1);
				Assert.Equal(2, world.Avatar.Health);
			});
		}

		[Fact]
		public void ASpikeTipCostsHealthAndPopsTheBalloonAndFireBurnsAThorn() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				SpikeObject spike = world.AllObjects.OfType<SpikeObject>().First();
				// The avatar set on the spike's SpikeCol body loses one health, and the front
				// balloon set there pops.
				world.Avatar.Position = spike.SpikeCol.Position;
				TestGame.Frames(world, 1);
				Assert.Equal(2, world.Avatar.Health);
				BalloonObject front = world.CurrentBalloons[0];
				front.Position = spike.SpikeCol.Position;
				TestGame.Frames(world, 1);
				Assert.True(front.IsPopped);

				// A fresh level 1 is loaded for the thorn, so the earlier damage and popped
				// balloon play no part.
				world = TestGame.Level(1);
				ThornObject thorn = world.AllObjects.OfType<ThornObject>().First();
				world.Avatar.Position = thorn.Position - new Vector2(1, 0);
				// One frame holding Right, with the thorn 1 to the avatar's right, comes before
				// Space fires.
				TestGame.Hold(Keys.Right);
				TestGame.Frames(world, 1);
				TestGame.Hold(Keys.Space);
				TestGame.Frames(world, 1);
				TestGame.Hold();
				TestGame.Frames(world, 10);
				Assert.DoesNotContain(thorn, world.AllObjects);
				// The burnt thorn leaves a decoration that carries the vine texture.
				Assert.Contains(world.AllObjects, o => o is DecorationObject d && d.Texture == PlatformWorldController.vineSpriteTexture);
			});
		}

		[Fact]
		public void ACollectableBalloonBecomesTheFrontBalloonHealsAndMovesTheCheckpoint() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				BalloonObject balloon = world.AllObjects.OfType<BalloonObject>().First(b => b.Collectable);
				// Health is dropped to 1 so the heal to MaxHealth shows. The avatar set 0.4 below
				// the balloon collects it on the next frame.
				world.Avatar.Health = 1;
				world.Avatar.Position = balloon.Position + new Vector2(0, 0.4f);
				TestGame.Frames(world, 1);
				Assert.Same(balloon, world.CurrentBalloons[0]);
				Assert.Equal(world.Avatar.MaxHealth, world.Avatar.Health);
				Assert.Equal(balloon.Order, world.CurrentCheckpoint);
				Vector2 checkpoint = world.LD.zep.avatarPosition;

				// A world built again from the same level data starts the avatar where collecting
				// the balloon wrote the checkpoint.
				PlatformWorldController rebuilt = new PlatformWorldController(TestGame.Canvas, 1, world.LD);
				Assert.Equal(checkpoint, rebuilt.Avatar.Position);

				// An enemy shot that pops the balloon let go leaves the held one and its lift alone.
				BalloonObject old = world.CurrentBalloons.First(b => b.Detached);
				float lift = world.ForceController.impy;
				// A bullet set on the let-go balloon pops it in one frame, while the new held
				// balloon stays in front and impy keeps its value.
				world.AddObject(new BulletObject(PlatformWorldController.bananaTexture, old.Position, 0.1f, 25, 1));
				TestGame.Frames(world, 1);
				Assert.True(old.IsPopped);
				Assert.Same(balloon, world.CurrentBalloons[0]);
				Assert.Equal(lift, world.ForceController.impy);
			});
		}

		[Fact]
		public void FallingOutOrLosingAllHealthShowsTheDeathMarkerAndThenFailsTheLevel() {
			TestGame.Run(() => {
				// Both ways to die run in turn on a fresh level 1: falling to y 15.05, below the
				// ground at 13, or health 0.
				foreach (bool fall in new[] { true, false }) {
					PlatformWorldController world = TestGame.Level(1);
					TestGame.Frames(world, 10);
					if (fall) {
						world.Avatar.Position = new Vector2(5, 15.05f);
					} else {
						world.Avatar.Health = 0;
					}
					// The first drawn frame sets DeadZep without failing the level yet, and 150
					// more drawn frames bring Failed.
					TestGame.DrawnFrames(world, 1);
					Assert.NotNull(world.DeadZep);
					Assert.False(world.Failed);
					TestGame.DrawnFrames(world, 150);
					Assert.True(world.Failed);
				}
			});
		}

		[Fact]
		public void TouchingTheGoalDoorSucceedsOnceAndNamesTheNextLevel() {
			TestGame.Run(() => {
				PlatformWorldController world = TestGame.Level(1);
				TestGame.Frames(world, 10);
				// Touching the door sets Succeeded and CurrentLevel to 2. Five more frames leave
				// it at 2, so the success counts once and skips no level.
				world.Avatar.Position = world.GoalDoor.Position;
				TestGame.Frames(world, 1);
				Assert.True(world.Succeeded);
				Assert.Equal(2, world.CurrentLevel);
				TestGame.Frames(world, 5);
				Assert.Equal(2, world.CurrentLevel);
			});
		}
	}
}
