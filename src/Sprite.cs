/*
 * Pairs a texture with a screen position and draws it untinted through a sprite batch that the
 * caller must already have begun.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Physics;

namespace Physics {
    public struct Sprite
    {
        public Texture2D Texture;
        public Vector2 Position;

        public void Draw(SpriteBatch spriteBatch) {
            // A sprite without a texture draws nothing.
            if (Texture != null) 
                spriteBatch.Draw(Texture, Position, Color.White);            
        }
    }
}
