/*
 * A tiny circle body that never draws itself, so it takes part in collisions while staying
 * invisible; SpikeObject places one at each spike's tip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Common.Decomposition;

namespace Physics.Objects
{
    /// <summary>
    /// Invisible circular hitbox at the tip of a spike.
    /// </summary>
    public class SpikeHitbox : CircleObject
    {
        public SpikeHitbox(Texture2D texture, Vector2 pos, float radius)
				: base(texture,pos,radius)
		{
		}

		/// <summary>
		/// Passes the extra age value unchanged to the CircleObject constructor.
		/// </summary>
		public SpikeHitbox(Texture2D texture, Vector2 pos, float radius, int age)
				: base(texture,pos,radius,age)
		{
		}

		public override void Draw(GameCanvas canvas)
		{
			// Don't draw hitbox
		}
    }
}
