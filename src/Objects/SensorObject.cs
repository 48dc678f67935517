/*
 * Builds a static box body with zero density, friction and restitution. Once physics is activated,
 * the body is flagged as a sensor, so it reports contacts without pushing other bodies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace Physics.Objects {
    // SensorObject
    // Makes a "boundless" static body that detects collision
    public class SensorObject : BoxObject {
        /// <summary>
        /// Without a position or size, the box sits at the origin and takes the texture's pixel
        /// dimensions.
        /// </summary>
        public SensorObject(Texture2D texture)
            : this(texture, Vector2.Zero, new Vector2(texture.Width, texture.Height)) { }

        public SensorObject(Texture2D texture, Vector2 pos) 
            : this(texture, pos, new Vector2(texture.Width, texture.Height)) { }

        public SensorObject(Texture2D texture, Vector2 pos, Vector2 dimension)
            : base(texture, pos, dimension) {
            BodyType = BodyType.Static;
            Density = 0.0f;
            Friction = 0.0f;
            Restitution = 0.0f;
        }

        public override bool ActivatePhysics(World world) {
            bool result = base.ActivatePhysics(world);
            body.IsSensor = true;
            return result;
        }
    }
}
