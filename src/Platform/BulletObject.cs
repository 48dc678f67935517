/*
 * Makes a small circle body flagged for bullet collision with a tiny mass. Types of 1 or less
 * ignore gravity. It also keeps a fade value mirrored into Age, a fixed speed of 10, and a dead
 * flag that callers set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using Physics.Objects;

namespace Physics.Platform {
    /*
     * BulletObject
     */
    public class BulletObject : CircleObject {
        private const float BULLET_SPEED = 10.0f;
        /// <summary>
        /// Defaults to 10, but the five-argument constructor replaces it with the age passed in.
        /// </summary>
        private int BULLET_FADE = 10;
        private int BULLET_TYPE;

        private bool isDead;
        private bool ignGravity;

        public BulletObject(Texture2D texture)
            : base(texture) { }

        public BulletObject(Texture2D texture, Vector2 pos)
            : base(texture, pos) { }

        public BulletObject(Texture2D texture, Vector2 pos, float radius, int age, int type)
            : base(texture, pos, radius, age) {
            BULLET_FADE = age;
            BULLET_TYPE = type;

            // Types of 1 or less fly straight, ignoring gravity, while higher types fall.
            if (type > 1) ignGravity = false;
            else ignGravity = true;

            // Shrinks the collision radius to 40%, e.g. 10 becomes 4, while the scale field grows
            // 2.5 times.
            Radius *= 0.4f;
            scale *= 2.5f;
        }

        public float Speed {
            get { return BULLET_SPEED; }
        }

        public float Type {
            get { return BULLET_TYPE; }
        }

        public int Fade {
            get { return BULLET_FADE; }
            // Setting Fade also sets Age, keeping both equal.
            set { BULLET_FADE = value; Age = value; }
        }

        public bool IsDead {
            get { return isDead; }
            set { isDead = value; }
        }
        public override bool ActivatePhysics(World world) {
            bool result = base.ActivatePhysics(world);

            body.IsBullet = true;
            body.IgnoreGravity = ignGravity;
            body.Mass = 0.0001f;

            return result;
        }
    }
}
