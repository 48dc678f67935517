using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Physics.Objects;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Platform {
	public class AirBubble : CircleObject {

		/** max capacity */
		private float bubbleCap;

		/* whether this bubble was collected */
		private bool collected;

		/* bubble texture (decortaion) */
		private Texture2D bubbleTex;

		/** getter for bubble capacity*/
		public float BubbleCapacity {
			get { return bubbleCap; }
		}

		/** getter/setter for collected property */
		public bool COLLECTED {
			get { return collected; }
			set { collected = value; }
		}

		/** constructor with specified radius */
		public AirBubble(Texture2D textureS, Texture2D textureB, Vector2 pos, float radius,
			float capacity, EnemyObject enemy) :
			base(textureS, pos, radius) {

			bubbleTex = textureB;
			bubbleCap = capacity;

			collected = false;

			// Drawn size grows with capacity, e.g. 100 gives 0.03; the radius argument does not
			// affect it.
			scale = new Vector2(0.015f * (1 + bubbleCap/100), 0.015f * (1 + bubbleCap/100));
			Density = 0.00001f;
		}

		/** activate physics mode for this object */
		public override bool ActivatePhysics(World world) {
			bool result = base.ActivatePhysics(world);
			// Bullet mode asks Farseer for continuous collision so the light bubble does not pass
			// through thin bodies.
			body.IsBullet = true;
			body.IgnoreGravity = false;

			return result;
		}

		/** draws this object */
		public override void Draw(GameCanvas canvas) {
			// Drawn with the bubble texture and no rotation, whatever the body's angle.
			canvas.DrawSprite(bubbleTex, Color.White, Position, scale, 0, 0);
		}

	}
}
