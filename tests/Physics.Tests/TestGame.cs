using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Physics.Platform;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Physics.Tests {
	/// <summary>
	/// Boots the real GameEngine once, runs its first frame, and then runs every test on that
	/// same thread, which owns the graphics device.
	/// </summary>
	public class TestGame : GameEngine {
		public const float Dt = 1 / 60f;

		private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
		private static TestGame game;

		/// <summary>How many frames the game has drawn.</summary>
		public static int FramesDrawn;

		static TestGame() {
			Thread thread = new Thread(() => {
				foreach (Action action in work.GetConsumingEnumerable()) {
					action();
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		public static GameCanvas Canvas {
			get { return canvas; }
		}

		/// <summary>The content manager GameEngine loads its assets through.</summary>
		public static Microsoft.Xna.Framework.Content.ContentManager Assets {
			get { return game.content; }
		}

		protected override void Draw(Microsoft.Xna.Framework.GameTime gameTime) {
			base.Draw(gameTime);
			FramesDrawn++;
		}

		/// <summary>Runs a test body on the game's thread, booting the game first.</summary>
		public static void Run(Action test) {
			Exception failure = null;
			using (ManualResetEventSlim done = new ManualResetEventSlim()) {
				work.Add(() => {
					try {
						if (game == null) {
							game = new TestGame();
							game.RunOneFrame();
						}
						test();
					} catch (Exception e) {
						failure = e;
					}
					done.Set();
				});
				done.Wait();
			}
			if (failure != null) {
				throw new Exception(failure.Message, failure);
			}
		}

		/// <summary>Holds exactly these keys down, as the window reports them to Keyboard.</summary>
		public static void Hold(params Keys[] keys) {
			typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
				.Invoke(null, new object[] { new List<Keys>(keys) });
		}

		/// <summary>A level built as GameEngine builds it, with no key held.</summary>
		public static PlatformWorldController Level(int level) {
			Hold();
			return new PlatformWorldController(canvas, level, null);
		}

		/// <summary>Runs the world's own Update for a number of frames, as the game loop does.</summary>
		public static void Frames(PlatformWorldController world, int frames) {
			for (int i = 0; i < frames; i++) {
				Microsoft.Xna.Framework.FrameworkDispatcher.Update();
				world.Update(Dt);
			}
		}

		/// <summary>Runs frames that are also drawn, as the Play state draws the world.</summary>
		public static void DrawnFrames(PlatformWorldController world, int frames) {
			for (int i = 0; i < frames; i++) {
				Frames(world, 1);
				world.Draw(canvas);
			}
		}
	}
}
