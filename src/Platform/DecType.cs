/*
 * Names decoration kinds: plants, rocks and creatures; effects such as jump dust, burning and
 * death; a flag; left and right signs; and twelve numbered signs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Platform {
	public enum DecType {
		Tree,
		Shrub,
		Shroom1,
		Shroom2,
		Shroom3,
		Flower1,
		Flower2,
		Log,
		Skull,
		Eyes,
		Bat,
		MossRock1,
		MossRock2,
		Plant1,
		Plant2,
		RockPile,
		PineTree,
		Poinsettia,
		SnowBush1,
		SnowBush2,
		Snowman,
		Rock1,
		Rock2,
		Dino,
		Dino2,
		Mole,
		Diamond,
		JumpDust,
		Burning,
		Death,
		Flag,
		SignR,
		SignL,
		Sign1,
		Sign2,
		Sign3,
		Sign4,
		Sign5,
		Sign6,
		Sign7,
		Sign8,
		Sign9,
		Sign10,
		Sign11,
		Sign12
	}
}
