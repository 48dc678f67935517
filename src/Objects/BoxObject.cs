using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Physics.Objects {
	/**
	 * Represents a simple physics object that has a rectangular shape.
	 */
	public class BoxObject : SimplePhysicsObject {
		
		// NOTE: 단단하고 정적인 정의 고정물 개체입니다. 우리에게 필요한 것.
		// RP: This is a non-dynamic fixture collision object for our needs.
		protected Fixture fixture;
		
		// NOTE: 상자의 크기.
		// RP: The dimension of the box.
		protected Vector2 d;
		/// <summary>
		/// Draw scale from world units to texture pixels. For example, a 2 x 1 box with a 64 x 32
		/// texture gives f = (0.03125, 0.03125). Each setter below reads texture, so texture must
		/// already be set.
		/// </summary>
		protected Vector2 f;
		public Vector2 Dimension { 
				get { return d; }
				set { 
					// A size change only marks the box dirty. The fixture keeps its old shape
					// until CreateShape runs again.
					isDirty = true;
					d = value; 
					f.X = d.X / texture.Width;
					f.Y = d.Y / texture.Height;
				} 
			}
		
		public float Width {
				get { return d.X; }
				set { 
					isDirty = true;
					d.X = value; 
					f.X = d.X / texture.Width;
				} 
			}
			
		public float Height {
				get { return d.Y; }
				set { 
					isDirty = true;
					d.Y = value; 
					f.Y = d.Y / texture.Height;
				} 
			}
			
		public override float Friction {
			get { return friction;	}
			set {
				friction = value;
				// Before physics is activated there is no fixture yet. The stored value is applied
				// when CreateShape builds it.
				if (fixture != null) {
					fixture.Friction = value;
				}
			}
		}
		
		public override float Restitution {
			get { return restitution; }
			set {
				restitution = value;
				if (fixture != null) {
					fixture.Restitution = value;
				}
			}
		}
		
		public BoxObject(Texture2D texture) : this(texture, Vector2.Zero, new Vector2(texture.Width, texture.Height)) {}
		public BoxObject(Texture2D texture, Vector2 pos) : this(texture,pos,new Vector2(texture.Width,texture.Height)) {}
		public BoxObject(Texture2D texture, Vector2 pos, Vector2 dimension) : base(texture, pos) {
			// Initialize
			d = dimension;
			f = new Vector2(dimension.X/texture.Width, dimension.Y/texture.Height);
		}

		// NOTE: 형상과 고정물을 만듭니다. 몸체가 이미 생성되어 있어야 합니다.
		// RP: Must create a shape and fixture, as long as the body has already been created.
		protected override void CreateShape() {
			// Remove the old fixture first, or the body would carry both the old and the new
			// rectangle.
			if (fixture != null) {
				body.DestroyFixture(fixture);
			}

			// Create the rectangle shape
			Vertices box = PolygonTools.CreateRectangle(d.X/2.0f,d.Y/2.0f);
			PolygonShape shape = new PolygonShape(box,density);
			
			// Create fixture and attach to body
			fixture =  body.CreateFixture(shape, this);
			// A new fixture does not inherit values from the destroyed one, so copy them in again.
			fixture.Friction = friction;
			fixture.Restitution = restitution;
			
			// Mark the box as clean
			isDirty = false;
		}
		
		
		// NOTE: 도형을 업데이트하지 않음
		// RP: No update for drawing
		public override void Draw(GameCanvas canvas) {
			canvas.DrawSprite(texture,Color.White,Position,f,Rotation,0);
		}
	}
}
