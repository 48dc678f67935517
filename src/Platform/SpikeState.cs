/*
 * Lists four spike states, one per direction: up, down, left, right.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Platform {
	// SpikeState
	public enum SpikeState {
		Up,
		Down,
		Left, 
		Right
	}
}
