/*
 * Draws a list of sprites through one camera's view matrix, built with this layer's parallax
 * factor. It converts points between world and screen space with that same matrix or its inverse.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics {
    /*
     * Layer
     * 
     * Represents a layer of game environments.  Each layer is associated with
     * a single camera, so that layer may implement parallax scrolling.
     */
    public class Layer {
        private readonly Camera _camera;

        public Layer(Camera camera) {
            _camera = camera;
            // Parallax is handed to the camera each time a view matrix is built, so changing it
            // affects drawing and both conversions at once.
            Parallax = Vector2.One;
            Sprites = new List<Sprite>();
        }

        public Vector2 Parallax { get; set; }

        public List<Sprite> Sprites { get; private set; }

        public void Draw(SpriteBatch spriteBatch) {
            // Deferred mode draws sprites in list order, so later sprites appear over earlier
            // ones.
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, _camera.GetViewMatrix(Parallax));
            
            foreach(Sprite sprite in Sprites) {
                sprite.Draw(spriteBatch);
            }

            spriteBatch.End();
        }

        public Vector2 WorldToScreen(Vector2 worldPosition) {
            return Vector2.Transform(worldPosition, _camera.GetViewMatrix(Parallax));
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition) {
            // Inverting the view matrix maps a screen point back to world space, undoing
            // WorldToScreen.
            return Vector2.Transform(screenPosition, Matrix.Invert(_camera.GetViewMatrix(Parallax)));
        }
    }
}
