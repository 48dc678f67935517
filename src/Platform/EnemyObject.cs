using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Controllers;
using Physics.Objects;

namespace Physics.Platform {
	/// <summary>
	/// Dynamic box enemy with health and a thin sensor strip along its full width.
	/// </summary>
	public class EnemyObject : BoxObject {
		// NOTE: 기본 생성자에 대한 기본 캐릭터 밀도
		// RP: Default character density for the default constructor
		private const float DEFAULT_DENSITY = 1.0f;
		private const string SENSOR_NAME = "DudeGroundSensor";
		private const float SENSOR_HEIGHT = 0.05f;

		protected Fixture sensorFixture;
		protected int walkFrame;
		protected int walkPause;
		
		// Enemy variables
		protected int health;
		protected int max_health;
		protected bool dead;
		protected bool isHit;

		public string SensorName {
			get { return SENSOR_NAME; }
		}

		public Fixture SensorFixture {
			get { return sensorFixture; }
		}

		public bool IsDead
		{
			get { return dead; }
			set { dead = value; }
		}

		public int Health
		{
			get { return health; }
			set { health = value; }
		}

		public int MaxHealth
		{
			get { return max_health; }
			set { max_health = value; }
		}

		public bool IsHit
		{
			get { return isHit; }
			set { isHit = value; }
		}

		public EnemyObject(Texture2D texture, Vector2 pos) : this(texture,pos,new Vector2(texture.Width,texture.Height)) {}
		public EnemyObject(Texture2D texture, Vector2 pos, Vector2 dimension)  : base(texture, pos, dimension) {
			bodyType = BodyType.Dynamic;
			density = DEFAULT_DENSITY;
		}
		
		public override bool ActivatePhysics(World world) {
			bool bodyReturn = base.ActivatePhysics(world);
			// Keeps the enemy from tipping over when it is hit or collides.
			body.FixedRotation = true;
			// Position the bottom of the enemy character to the bottom of the Box2d shape and add the bottom fixtures.
			Vector2 sensorPos = new Vector2(0f, d.Y/2.0f);
			// The sensor is tagged with the SensorName string, while the main fixture is tagged
			// with the object itself. That lets contact handlers tell them apart. The body must
			// exist, so this must follow base.ActivatePhysics.
			sensorFixture = FixtureFactory.AttachRectangle(d.X, SENSOR_HEIGHT, DEFAULT_DENSITY, sensorPos, Body, SensorName);
			// A sensor reports contacts but gives no collision response.
			sensorFixture.IsSensor = true;
			return bodyReturn;
		}
		
		public override void Draw(GameCanvas canvas) {
			canvas.DrawSprite(texture,Color.White,Position);
		}
	}

	/// <summary>
	/// Stationary enemy that plays a shooting animation and fires bullets when its cooldown runs
	/// out.
	/// </summary>
	public class ProjectileEnemy : EnemyObject
	{
		// Enemy variables
		protected float movement;
		protected bool facingRight;
		protected int shootCooldown;
		protected bool isShooting;
		protected int frame;
		private static Random random = new Random();
		int framepause = 0;
		private int NEXT_FRAME = 3;
		private int bulletType;
		private float SHOOT_COOLDOWN = 20f;
		private int BULLET_LIFE = 25;

		public int numFrames = 6;


		public float Movement
		{
			get { return movement; }
			set { movement = value;
				if (movement < 0) {
					facingRight = false;
				} else if (movement > 0) {
					facingRight = true;
				}
			}
		}

		public bool IsShooting
		{
			// Becomes true on the tick the cooldown reaches 0. Update then restarts the cooldown.
			get { return shootCooldown <= 0; }
		}

		public bool FacingRight
		{
			get { return facingRight; }
		}

		public int Frame
		{
			get { return frame; }
		}

		/// <summary>Projectile Enemy 생성자</summary>
		/// <param name="texture">Enemy Texture</param>
		/// <param name="pos">Enemy의 위치</param>
		/// <param name="dimension">Enemy의 가로 및 세로</param>
		/// <param name="enemyHP">Enemy의 생명력</param>
		/// <param name="cooldown">Enemy가 발사체를 다시 발사하는 데 걸리는 시간</param>
		/// <param name="bulletfade">발사체가 유지되는 시간</param>
		/// <param name="dir">발사체가 정면을 바라보는지 여부</param>
		/// <param name="bulletType">발사체의 타입</param>
		public ProjectileEnemy(Texture2D texture, Vector2 pos, Vector2 dimension, int enemyHP, float cooldown, int bulletfade, bool dir, int bulletType) : base(texture, pos, dimension)
		{
			isShooting = false;
			frame = 0;
			facingRight = dir;
			health = enemyHP;
			MaxHealth = enemyHP;
			IsDead = false;
			// A huge mass means collisions barely move it. The density drops back to 1 once it is
			// dead.
			Density = 1000000.0f;
			
			// These sheets have 7 frames. shooter3 also advances every 2 ticks instead of 3.
			if (texture == PlatformWorldController.shooter2Texture)
			{ 
				numFrames = 7;
			}
			else if (texture == PlatformWorldController.shooter3Texture)
			{
				numFrames = 7;
				NEXT_FRAME = 2;
			}

			// CooldownTime과 fadeTime를 전달합니다.
			SHOOT_COOLDOWN = cooldown;
			// The first shot waits exactly the given cooldown. Later shots add a random 1 to 54
			// ticks.
			shootCooldown = (int)cooldown;
			this.bulletType = bulletType;
			BULLET_LIFE = bulletfade;
			// Integer division, so a life of 25 becomes 12 for type 1.
			if (bulletType == 1) { BULLET_LIFE = BULLET_LIFE / 2; }

			// Set the initial texture size
			f = new Vector2((dimension.X+0.4f) * numFrames / texture.Width, (dimension.Y+0.1f) / texture.Height);
		}

		public BulletObject CreateNeedle(float SY, float HEAVY_DENSITY)
		{
			Texture2D nTexture = PlatformWorldController.bananaTexture;

			if (Texture == PlatformWorldController.shooter2Texture) { nTexture = PlatformWorldController.boulderTexture;	}
			else if (Texture == PlatformWorldController.shooter3Texture) { nTexture = PlatformWorldController.snowballTexture; }

			// Height / 2 is integer division before dividing by SY, so an odd height loses half a
			// pixel.
			float bulletSize = nTexture.Height / 2 / SY;

			BulletObject bullet = new BulletObject(nTexture, Vector2.Zero, bulletSize, BULLET_LIFE, bulletType);

			float point1 = (nTexture.Height - 35) / SY;

			// Fired 10% faster than the bullet's own Speed. The sign follows the facing direction.
			float bulletV = bullet.Speed*1.1f;
			if (!FacingRight) {	bulletV = -bulletV; }
				
			
			bullet.Position = Position + new Vector2(point1, point1);
			if (bulletType == 1) {
				bullet.LinearVelocity = new Vector2(bulletV, 0.0f);
			} else {
				bulletV *= 0.75f;
				// Both components have size pi/6 * |v|, so the launch is diagonal. For example, v
				// = 10 becomes 7.5 and then (3.93, -3.93). The Y part is always negative,
				// whichever way the enemy faces.
				bullet.LinearVelocity = new Vector2((float)(Math.PI / 6) * bulletV, (float)(Math.PI / 6) * -Math.Abs(bulletV));
			}
			return bullet;	

		}

		/// <summary>
		/// Level editor format: fields separated by '_', vector parts by ','. The last field joins
		/// facing and bullet type with no separator, e.g. "True1". The texture is named shooter,
		/// shooter2 or shooter3.
		/// </summary>
		public override string ToString() {
			string output = "ProjectileEnemy_shooterTexture_";
			if (Texture == PlatformWorldController.shooter2Texture) { output = "ProjectileEnemy_shooter2Texture_"; }
			else if (Texture == PlatformWorldController.shooter3Texture) { output = "ProjectileEnemy_shooter3Texture_"; }
			output += Body.Position.X + "," + Body.Position.Y + "_";
			output += Dimension.X + "," + Dimension.Y + "_";
			output += Health + "_";
			output += SHOOT_COOLDOWN + "_";
			output += BULLET_LIFE + "_";
			output += FacingRight + "" + bulletType;
			return output;
		}

		/// <summary>
		/// An avatar at exactly the same X counts as being to the right.
		/// </summary>
		public void ChangeDirection(Vector2 avatarPos) {
			// Should not need the ground calculation since character will never be airborne.
			if (avatarPos.X < position.X) {
				facingRight = false;
			} else {
				facingRight = true;
			}
		}


		// NOTE: 캐릭터의 상태를 업데이트합니다.
		// RP: Update character state.
		public override void Update(float dt) {
			// Frame 1 starts the shot animation. Frame 0 is the idle pose.
			if (IsShooting) {
				shootCooldown = (int) (SHOOT_COOLDOWN + random.Next(1,55));
				frame = 1;
			} else {shootCooldown = Math.Max(0,shootCooldown-1);}

			// Animation runs only while frame is nonzero, advancing once every NEXT_FRAME + 1
			// ticks (4 by default). Wrapping back to 0 ends it until the next shot.
			if (IsDead) { frame = 0; }
			else if (shootCooldown == 0) { frame = 0; }
			else if (framepause >= NEXT_FRAME && !IsDead && shootCooldown > 0 && frame != 0)
			{
				frame = frame + 1;
				frame = frame % numFrames;
				framepause = 0;
			}
			else if (!IsDead && shootCooldown > 0 && frame != 0) 
			{
				framepause = framepause + 1;
			}

			// A dead enemy keeps only its vertical motion and loses its heavy mass.
			if (IsDead) {
				LinearVelocity = new Vector2(0, LinearVelocity.Y);
				Density = 1.0f;
			}
			base.Update(dt);
		}

		public override void Draw(GameCanvas canvas) {
			
			// Get the direction being faced
			SpriteEffects effect = facingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
			
			// Get color of sprite.
			Color color = Color.White;
			if (IsHit) { color = Color.Red; }
			
			// Draw
			canvas.DrawSprite(texture,color,Position,f,Rotation,effect,frame,numFrames,0);
			
		}


	}


}
