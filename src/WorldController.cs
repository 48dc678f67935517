using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics.Objects;

namespace Physics {
	/// <summary>Game world that uses a Box2D physics engine</summary>
	public abstract class WorldController {
		/// <summary>Default scale of physics -- size of world</summary>
		public const float DEFAULT_SCALE = 50.0f;
		
		// World variables:
		
		#region Variables
		/// <summary>the underlying physics world</summary>
		protected World world;
		/// <summary>bounds of the world: minimum x (X), minimum y (Y), maximum x (Z) and maximum y (W)</summary>
		protected Vector4 bounds;
		/// <summary>How many pixels per unit of physics (horizontal and vertical) -- default is 50.0f x 50.0f</summary>
		protected Vector2 scale;
		/// <summary>List of game objects</summary>
		LinkedList<PhysicsObject> objects = new LinkedList<PhysicsObject>();
		/// <summary>List of game objects waiting to be added to world -- this has to be done outside world steps to comply with Farseer</summary>
		Queue<PhysicsObject> addQueue = new Queue<PhysicsObject>();
		#endregion
		
		#region Properties

		/// <summary>Success state of current level</summary>
		public bool Succeeded {
			get { return succeeded; }
			set { succeeded = value; }
		}

		/// <summary>Failure state of current level</summary>
		public bool Failed {
			get { return failed; }
			set { failed = value; }
		}

		private bool succeeded;
		private bool failed;
		
		public int LastLevel {
			get { return finalLevel; }
			set { finalLevel = value; }
		}
		private int finalLevel;
		private int currentLevel=1;
		public int CurrentLevel {
			get { return currentLevel; }
			set { currentLevel = value; }
		}

		/// <summary>Gets the underlying World for the physics setup</summary>
		/// <value>FarseerPhysics.Dynamics.World for the world</value>
		public World World {
			get { return world; }
		}
		/// <summary>Gets or Sets the bounds of this world controller</summary>
		/// <value>Vector4 bounds for this world</value>
		public Vector4 Bounds {
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>X-coordinate of left-hand corner of world</summary>
		/// <value>float X - floating point value in global scale for the x top corner</value>
		public float X {
			get {
				return bounds.X;
			}
		}
		/// <summary>Y-coordinate of top corner of world</summary>
		/// <value>float Y - floating point value in global scale for the top corner</value>
		public float Y {
			get {
				return bounds.Y;
			}
		}
		/// <summary>Width of world</summary>
		/// <value>float Width - floating point value in global scale for width</value>
		public float Width {
			get {
				// Width is max x minus min x; bounds (0, 0, 20, 15) give a width of 20 and a
				// height of 15.
				return bounds.Z-bounds.X;
			}
		}
		/// <summary>Height of world</summary>
		/// <value>float Height - floating point value in global scale for height</value>
		public float Height {
			get {
				return bounds.W-bounds.Y;
			}
		}
		
		/// <summary>Gets actual scale as a vector for the world</summary>
		/// <value>Vector2 for scale values</value>
		public Vector2 Scale {
			get {
				return scale;
			}
		}
		/// <summary>Horizontal scale of world -- pixels per unit (or meter)</summary>
		/// <value>float SX - pixels (physics) along x-axis</value>
		public float SX {
			get {
				return scale.X;
			}
		}
		/// <summary>Vertical scale of world -- pixels per unit (or meter)</summary>
		/// <value>float SY - pixels (physics) along y-axis</value>
		public float SY {
			get {
				return scale.Y;
			}
		}
		public LinkedList<PhysicsObject> AllObjects {
			get { return objects; }
		}
		#endregion
		
		/// <summary>Creates world controller - e.g. sets up </summary>
		/// <remarks>Defaults the physics scale to 50 units for 1 meter</remarks>
		/// <param name="bounds">Bounding rectangle representing world</param>
		/// <param name="gravity">Gravity constraint for physics engine</param>
		protected WorldController(Vector4 bounds, Vector2 gravity) : this(bounds,gravity,new Vector2(DEFAULT_SCALE,DEFAULT_SCALE)) {}
		
		/// <summary>
		/// Creates world controller - Sets the bounds of the world and the physics scale
		/// </summary>
		/// <param name="bounds">bounds of world as size of physics canvas</param>
		/// <param name="gravity">constraint on gravity for the physics engine</param>
		/// <param name="scale">Scale for physics engine -- units per meter (1 meter)</param>
		protected WorldController(Vector4 bounds, Vector2 gravity, Vector2 scale) {
			// Succeeded and Failed both start false; the current level starts at 1 and the last
			// level at 0 until set.
			world = new World(gravity);
			this.bounds = bounds;
			this.scale = scale;
			
			succeeded = false;
			failed = false;
		}
		
		/// <summary>
		/// Queues object for addition into world if its position lies within the bounds
		///   - queued objects are added at the start of the next Update, outside the world's time-step
		/// </summary>
		/// <param name="obj">Game object to be added in. Physics body should exist - not active</param>
		public void AddQueuedObject(PhysicsObject obj) {
			// Bounds are tested on Position at queue time and again by InBounds when the object is
			// added, so an object that moves out before the next Update is dropped without notice.
			// Both tests are inclusive, so an object on an edge is kept.
			if (Bounds.X<=obj.Position.X && obj.Position.X<=Bounds.Z && Bounds.Y<=obj.Position.Y && obj.Position.Y<=Bounds.W) {
				addQueue.Enqueue(obj);
			}
		}
		
		/// <summary>
		/// Instantly adds object into world and activates physics if it is in bounds
		///   - must be called outside the world's time-step
		/// </summary>
		/// <param name="obj">Game object to be added in. Physics body should exist - not active</param>
		public void AddObject(PhysicsObject obj) {
			if (InBounds(obj)) {
				objects.AddLast(obj);
				obj.ActivatePhysics(world);
			}
		}
		
		/// <summary>Whether given physics object is in bounds (for this world)</summary>
		/// <param name="obj">PhysicsObject obj to check - must be not null with Physics active</param>
		public bool InBounds(PhysicsObject obj) {
			bool horiz = bounds.X <= obj.X && obj.X <= bounds.Z;
			bool vert  = bounds.Y <= obj.Y && obj.Y <= bounds.W;
			return horiz && vert;
		}

		
		/// <summary>Updates state of world</summary>
		/// <param name="dt">Time since last call to update in game loop</param>
		public virtual void Update(float dt) {
			
			// Add any objects created by actions
			foreach(PhysicsObject obj in addQueue) {
				AddObject(obj);
			}
			addQueue.Clear();
			
			// have the world do what it does (supplies the delta too)
			world.Step(1.25f*dt);
			
			// update the status of objects in our world and remove dead objects
			LinkedListNode<PhysicsObject> entry, node;
			// The next node is saved before the body runs because removing the current entry would
			// end the walk; this keeps each object visited once even when it is removed mid-loop.
			for (entry = objects.First; entry != null; entry = node) {
				PhysicsObject obj = entry.Value;
				node = entry.Next;
				if (obj.Remove) {
					// Remove the object and deactivate Physics in Farseer
					obj.DeactivatePhysics(world);
					// Physics is deactivated before the list entry is dropped so the body leaves
					// the Farseer world while the object can still reach it.
					objects.Remove(entry);
				} else {
					// Otherwise update it
					obj.Update(dt);
				}
			}
		}
		
		public virtual void Draw(GameCanvas canvas) {
			// Starting from Inactive means the first object always opens a pass. Objects are drawn
			// in list order, so a new pass begins whenever the DrawState changes; keeping objects
			// of one state together in the list avoids repeated begin/end calls.
			DrawState prevState = DrawState.Inactive;

			// An empty background pass runs every frame, even when no objects exist.
			canvas.BeginBackgroundPass();
			canvas.EndBackgroundPass();

			foreach (PhysicsObject obj in objects) {
				if (prevState != obj.DrawState) {
					EndPass(canvas, prevState);
					prevState = obj.DrawState;
					BeginPass(canvas, prevState);
				}
				obj.Draw(canvas);
			}
			// Closes the last open pass; with no objects prevState is still Inactive and nothing
			// is ended.
			EndPass(canvas, prevState);
		}

		private void BeginPass(GameCanvas canvas, DrawState state) {
			// Only the three listed states open a pass; Inactive or any other value draws with no
			// pass begun.
			switch (state) {
				case DrawState.BackgroundPass:
					canvas.BeginBackgroundPass();
					break;
				case DrawState.PolygonPass:
					canvas.BeginPolygonPass();
					break;
				case DrawState.SpritePass:
					canvas.BeginSpritePass(BlendState.AlphaBlend);
					break;
			}
		}

		private void EndPass(GameCanvas canvas, DrawState state) {
			switch (state) {
				case DrawState.BackgroundPass:
					canvas.EndBackgroundPass();
					break;
				case DrawState.PolygonPass:
					canvas.EndPolygonPass();
					break;
				case DrawState.SpritePass:
					canvas.EndSpritePass();
					break;
			}
		}
	}
}
