/*
 * Decides, for each new contact between two physics bodies, whether the pair should collide, and
 * applies the game effects of that contact along the way. ContactStarted reads the game object
 * stored in each body's UserData, runs a long series of type-pair rules in a fixed order and
 * returns one flag. The flag starts true, and each rule may clear it or, in one case, set it
 * again, so a later rule can override an earlier one. All shared state is reached through the
 * PlatformWorldController passed to the constructor: avatar health and invincibility, the list of
 * held balloons, bullets, decorations, checkpoint data and level progress. Because the rules
 * change that state as they run, moving one block can change what the blocks after it see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision;

namespace Physics.Platform
{
    /// <summary>
    /// Holds no state of its own besides the world reference, so one instance can handle every
    /// contact the world reports.
    /// </summary>
    public class CollisionController
    {
		protected const float	SHELL_COEFF_REST = 0.00f;
		protected const float	BUMP_COEFF_REST  = 1.95f;
		protected const float	FRICTION_MULT    = 0.95f;
		protected const float  BOTTOM_TOLERANCE = 0.92f;

		#region Members
		/// <summary>
		/// Shared world state that every rule reads and writes. ContactStarted dereferences it on
		/// every call, so it must be set before any contact is reported.
		/// </summary>
		protected PlatformWorldController world;
		#endregion

		#region Constructor
                /// <summary>
                ///  Create new CollisionController.

                /// </summary>
                /// <param name="world">
                ///  A reference to the PlatformWorldController
                /// </param>
		public CollisionController(PlatformWorldController world) {
		    this.world = world;
		}
		#endregion

       /// <summary>
       /// Called when a potential collision between two objects occurs. 
       /// Decides whether they should collide or pass through one another.
       /// </summary>
       /// <param name="contact">
       /// Info about the objects in the potential collision
       /// </param>
            public bool ContactStarted(Contact contact) {

            // UserData holds the game object for each body. Either body can be A or B, so most
            // rules below test both orders.
            Body b1 = contact.FixtureA.Body;
            Body b2 = contact.FixtureB.Body;

            // Result flag. A value of false tells the caller that this pair should pass through
            // each other. It stays true unless a rule below clears it.
            bool nextStep = true;

            if (b1.UserData is EnemyObject) {
                EnemyObject e = b1.UserData as EnemyObject;
            // IsHit is cleared on every contact that involves an enemy. Within the same call, only
            // a bullet hit further down sets it to true again.
            e.IsHit = false;

            // A dead enemy stops colliding with anything it touches.
            if (e.IsDead) nextStep = false;
            }
            

            if (b2.UserData is EnemyObject) {
                EnemyObject e2 = b2.UserData as EnemyObject;
                e2.IsHit = false;
                if (e2.IsDead) nextStep = false;
            }

            // Two enemies never block each other.
            if ((b1.UserData is EnemyObject) && (b2.UserData is EnemyObject)) {
                nextStep = false;
            }
            

            // An enemy hurts the avatar only if the enemy is alive, the avatar has no
            // invincibility left and still has health. A hit costs one health, for example 3
            // becomes 2. It also resets Invincibility to its maximum, so later contacts take the
            // else branch and pass through until the counter is back at zero.
            if (b2.UserData is EnemyObject && b1.UserData is AvatarObject) {
                EnemyObject e3 = b2.UserData as EnemyObject;
                if(!e3.IsDead && world.Avatar.Invincibility == 0 && world.Avatar.Health > 0) {
                    world.Avatar.Recoil();
                    world.Avatar.Health -= 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                } else {
                    nextStep = false;
                }
            }

            // Mirror of the rule above, with the enemy as body A and the avatar as body B.
            if (b1.UserData is EnemyObject && b2.UserData is AvatarObject) {
                EnemyObject e4 = b1.UserData as EnemyObject;
                if(!e4.IsDead && world.Avatar.Invincibility == 0 && world.Avatar.Health > 0) {
                    world.Avatar.Recoil();
                    world.Avatar.Health -= 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                } else {
                    nextStep = false;
                }
            }

            // Only Type 0 bullets damage enemies, and only while both the bullet and the enemy are
            // alive. Any other bullet passes through. A hit always marks the bullet dead, whether
            // or not it kills the enemy.
            if (b1.UserData is EnemyObject && b2.UserData is BulletObject) {
                BulletObject b = b2.UserData as BulletObject;
                EnemyObject e5 = b1.UserData as EnemyObject;
                if (b.Type == 0 && !e5.IsDead && !b.IsDead) {
                    e5.Health -= 1;
                    e5.IsHit = true;
                    // The kill happens only when health lands exactly on zero. For example, an
                    // enemy at 1 health drops to 0 here and dies, while an enemy at 3 drops to 2
                    // and the contact stays enabled.
                    if (e5.Health == 0) {
                        // The reward bubble's capacity scales with the enemy's maximum health. For
                        // example, MaxHealth 4 gives 4 × REWARD_PERCENTAGE.
                        float bubbleHealthMultiplier = e5.MaxHealth * PlatformWorldController.REWARD_PERCENTAGE;
                        // The bubble appears at the enemy's position. Its size is half the bubble
                        // texture's width divided by world.SX.
                        AirBubble ab = new AirBubble(PlatformWorldController.deathTexture, PlatformWorldController.airBubbleTexture, e5.Position,
                            PlatformWorldController.airBubbleTexture.Width / 2 / world.SX, bubbleHealthMultiplier, e5);
                        world.AddObject(ab);
                        // The dust effect grows with MaxHealth, so MaxHealth 5 gives a 0.4 by 0.4
                        // effect. It sits slightly below the enemy's position.
                        DecorationObject en = new DecorationObject(PlatformWorldController.deathTexture,
                            new Vector2(e5.Position.X, (e5.Position.Y - 0.008f)), 0.08f * e5.MaxHealth, 0.08f * e5.MaxHealth, DecType.JumpDust);
                        world.AddObject(en);
                        e5.IsDead = true;
                        // The killed enemy stops colliding in the same step it dies.
                        nextStep = false;
                    }
                    b.IsDead = true;
                }
                else  {
                    nextStep = false;
                }
            }

            // Mirror of the rule above, with the bullet as body A and the enemy as body B.
            if (b2.UserData is EnemyObject && b1.UserData is BulletObject) {
                BulletObject b = b1.UserData as BulletObject;
                EnemyObject e5 = b2.UserData as EnemyObject;
                if ( b.Type == 0 && !e5.IsDead && !b.IsDead) {
                    e5.Health -= 1;
                    e5.IsHit = true;
                    if (e5.Health == 0) {
                        float bubbleHealthMultiplier = e5.MaxHealth * PlatformWorldController.REWARD_PERCENTAGE;
                        AirBubble ab = new AirBubble(PlatformWorldController.deathTexture,
                            PlatformWorldController.airBubbleTexture, e5.Position,
                            PlatformWorldController.airBubbleTexture.Width / 2 / world.SX, bubbleHealthMultiplier, e5);
                        world.AddObject(ab);
                        DecorationObject en = new DecorationObject(PlatformWorldController.deathTexture,
                            new Vector2(e5.Position.X, (e5.Position.Y - 0.008f)), 0.08f * e5.MaxHealth, 0.08f * e5.MaxHealth, DecType.JumpDust);
                        world.AddObject(en);
                        e5.IsDead = true;
                        nextStep = false;
                    }
                    b.IsDead = true;
                }
                else {
                    nextStep = false;
                }
            }


	      // Bullets of Type 1 or higher hurt the avatar. Type 0 bullets always pass through it.
	      if (b1.UserData is AvatarObject && b2.UserData is BulletObject) {
                BulletObject b = b2.UserData as BulletObject;
                // A damaging hit leaves the contact enabled. It takes one health, starts
                // invincibility and plays the hurt sound. The bullet is flagged for removal and
                // also dropped from FadingBullets.
                if (b.Type >= 1 && world.Avatar.Invincibility == 0 && world.Avatar.Health > 0) {
                    world.Avatar.Health = world.Avatar.Health - 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                    b.Remove = true;
                    world.FadingBullets.Remove(b);
                }
                else if ((b.Type >= 1 && world.Avatar.Invincibility > 0) || world.Avatar.Health <= 0) {
				    nextStep = false;
                }
				else if (b.Type == 0 || world.Avatar.Health <= 0) {
				    nextStep = false;
                }
            }

            
            
            // Mirror of the rule above, with the bullet as body A and the avatar as body B.
            if (b2.UserData is AvatarObject && b1.UserData is BulletObject) {
                BulletObject b = b1.UserData as BulletObject;
                if (b.Type >= 1 && world.Avatar.Invincibility == 0 && world.Avatar.Health > 0) {
                    world.Avatar.Health = world.Avatar.Health - 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                    b.Remove = true;
                    world.FadingBullets.Remove(b);
                }
                else if ((b.Type >= 1 && world.Avatar.Invincibility > 0) || world.Avatar.Health <= 0) {
				    nextStep = false;
                }
				else if (b.Type == 0) {
				    nextStep = false;
                }
            }
			
			// A living enemy touching a thorn gets its contact enabled again. This overrides any
			// earlier rule in this call that cleared the flag.
			if ((b1.UserData is ThornObject && b2.UserData is EnemyObject) || 
			    (b2.UserData is ThornObject && b1.UserData is EnemyObject)) {
			  if (b2.UserData is EnemyObject) {
			      EnemyObject e = b2.UserData as EnemyObject;
				  if (!e.IsDead) {
				      nextStep = true;
				  }
			  }
			  else if (b1.UserData is EnemyObject) {
			      EnemyObject e = b1.UserData as EnemyObject;
				  if (!e.IsDead) {
				      nextStep = true;
				  }
			  }
			}
            // Air bubbles collide only with the avatar and with PolygonObject bodies. Every other
            // pairing passes through.
            if ((b1.UserData is AirBubble && !(b2.UserData is AvatarObject) && !(b2.UserData is Physics.Objects.PolygonObject)) ||
                        (b2.UserData is AirBubble && !(b1.UserData is AvatarObject) && !(b1.UserData is Physics.Objects.PolygonObject))) {
                nextStep = false;
            }


            // Collecting a bubble needs a held balloon, which is CurrentBalloons[0]. That balloon
            // must not be popped, detached or flagged for removal.
            if (b1.UserData is AirBubble && (b2.UserData is AvatarObject) && world.CurrentBalloons.Count > 0 &&
                !world.CurrentBalloons[0].IsPopped && !world.CurrentBalloons[0].Detached && !world.CurrentBalloons[0].Remove) {
                AirBubble ab = (b1.UserData as AirBubble);
                // The held balloon's Cap must be above zero. The bubble adds its capacity to Cap
                // and is marked collected, so a second contact in the same frame cannot add it
                // twice.
                if (!ab.COLLECTED && world.CurrentBalloons[0].Cap > 0) {
                    float capacity = ab.BubbleCapacity;
                    world.CurrentBalloons[0].Cap += capacity;
                    // Lift is scaled from Cap. It equals ImpyDiff × (Cap / MaxCap) + MIN_IMP. For
                    // example, a balloon at half its MaxCap gets MIN_IMP plus half of ImpyDiff.
                    world.ForceController.impy =
                        world.ImpyDiff * (world.CurrentBalloons[0].Cap / world.CurrentBalloons[0].MaxCap) + AvatarForceController.MIN_IMP;
                    ab.Remove = true;
                    ab.COLLECTED = true;
                }
                else if (ab.COLLECTED || world.CurrentBalloons[0].IsPopped) {
                    nextStep = false;
                }

            }
            else if (b2.UserData is AirBubble && (b1.UserData is AvatarObject) && world.CurrentBalloons.Count > 0 &&
                !world.CurrentBalloons[0].IsPopped && !world.CurrentBalloons[0].Detached && !world.CurrentBalloons[0].Remove) {
                AirBubble ab = (b2.UserData as AirBubble);
                    if (!ab.COLLECTED && world.CurrentBalloons[0].Cap > 0) {
                    float capacity = ab.BubbleCapacity;
                    world.CurrentBalloons[0].Cap += capacity;
                    world.ForceController.impy =
                        world.ImpyDiff * (world.CurrentBalloons[0].Cap / world.CurrentBalloons[0].MaxCap) + AvatarForceController.MIN_IMP;
                    ab.Remove = true;
                    ab.COLLECTED = true;
                    
                }
                else if (ab.COLLECTED || world.CurrentBalloons[0].IsPopped) {
                    nextStep = false;
                }
            }
            else if ((b1.UserData is AirBubble && (b2.UserData is AvatarObject)) ||
                        (b2.UserData is AirBubble && (b1.UserData is AvatarObject))) {
                nextStep = false;
            }

            // Type 0 bullets pass through balloons. Higher types pop a non-collectable balloon and
            // take it out of CurrentBalloons; popping the held one, its first entry, drops lift to
            // -0.8.
            if (b1.UserData is BalloonObject && b2.UserData is BulletObject) {
                BulletObject b = b2.UserData as BulletObject;
                BalloonObject a = b1.UserData as BalloonObject;
                if (b.Type == 0) {
                    nextStep = false;
                }
				else if (!a.IsPopped && !a.Collectable) {
                    if (world.CurrentBalloons.IndexOf(a) == 0) {
                        world.ForceController.impy = AvatarForceController.MIN_IMP;
                    }
                    a.IsPopped = true;
                    b.Remove = true;
                    world.FadingBullets.Remove(b);
                    world.CurrentBalloons.Remove(a);
                }
            }
            
             
            // Mirror of the rule above, with the bullet as body A and the balloon as body B.
            if (b2.UserData is BalloonObject && b1.UserData is BulletObject) {
                BulletObject b = b1.UserData as BulletObject;
                BalloonObject a = b2.UserData as BalloonObject;
                if (b.Type == 0) {
                    nextStep = false;
                }
				else if (!a.IsPopped && !a.Collectable) {
                    // IndexOf returns 0 only for the held balloon. Only popping that one resets
                    // the avatar's lift.
                    if (world.CurrentBalloons.IndexOf(a) == 0) {
                        world.ForceController.impy = AvatarForceController.MIN_IMP;
                    }
                    a.IsPopped = true;
                    b.Remove = true;
                    world.FadingBullets.Remove(b);
                    world.CurrentBalloons.Remove(a);
                }
            }

            // Bullets pass through spike hitboxes.
            if ((b1.UserData is BulletObject && b2.UserData is Physics.Objects.SpikeHitbox) ||
                (b2.UserData is BulletObject && b1.UserData is Physics.Objects.SpikeHitbox)) {
                nextStep = false;
            }
            
            // Touching a spike hitbox hurts the avatar when it is not invincible. The hit sets
            // Invincibility, so the second spike rule further down skips the same contact in this
            // call.
            if ((b1.UserData is AvatarObject && b2.UserData is Physics.Objects.SpikeHitbox) ||
                (b2.UserData is AvatarObject && b1.UserData is Physics.Objects.SpikeHitbox)) {

                if (world.Avatar.Invincibility == 0) {
					world.Avatar.Recoil();
                    world.Avatar.Health -= 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                }
            }

            // Pops a balloon that touches a spike hitbox while the avatar is not invincible. It
            // also resets the avatar's lift to the minimum.
            if ((b1.UserData is BalloonObject) && 
                (b2.UserData is Physics.Objects.SpikeHitbox) && world.Avatar.Invincibility == 0) {
                BalloonObject a = b1.UserData as BalloonObject;
                if (!a.IsPopped) {
                    world.ForceController.impy = AvatarForceController.MIN_IMP;
                    a.IsPopped = true;
                }
            }
            if ((b2.UserData is BalloonObject) &&
                 (b1.UserData is Physics.Objects.SpikeHitbox) && world.Avatar.Invincibility == 0) {
                BalloonObject a = b2.UserData as BalloonObject;
                if (!a.IsPopped) {
                    world.ForceController.impy = AvatarForceController.MIN_IMP;
                    a.IsPopped = true;
                }
            }

            // Only a live Type 0 bullet burns a thorn. The burning effect is spawned on the first
            // hit only, because IsBurning guards it. Every hit costs one health, so a thorn with
            // Health 2 is flagged for removal on the second hit. The contact flag is left
            // unchanged.
            if (b1.UserData is ThornObject && b2.UserData is BulletObject) {
                ThornObject s = b1.UserData as ThornObject;
                BulletObject b = b2.UserData as BulletObject;
                System.Console.WriteLine(b.Type);
                if (!b.IsDead && b.Type == 0) {
                    System.Console.WriteLine(b.Type);
                    if (!s.IsBurning) {
                        // Picks the burning sprite that matches the thorn's texture. Vine is the
                        // default, and web and weed each have their own sprite.
                        Texture2D texture = PlatformWorldController.vineSpriteTexture;
                        if (s.Texture == PlatformWorldController.webTexture) {
                            texture = PlatformWorldController.webSpriteTexture;
                        }
                        else if (s.Texture == PlatformWorldController.weedTexture) {
                            texture = PlatformWorldController.weedSpriteTexture;
                        }
                        DecorationObject burn = new DecorationObject(texture, s.Position, s.Dimension.X, s.Dimension.Y, DecType.Burning);
                        // A thorn with any rotation gets its burn effect drawn horizontally.
                        if (s.Angle != 0.0f) {
                            burn.Horizontal = true;
                        }
                        world.AddObject(burn);
                    }
                    s.IsBurning = true;
                    s.Health -= 1;
                    b.IsDead = true;
                    if (s.Health <= 0) {
                        s.Remove = true;
                    }
                }
            }

            // Mirror of the rule above, with the bullet as body A and the thorn as body B.
            if (b2.UserData is ThornObject && b1.UserData is BulletObject) {
                ThornObject s = b2.UserData as ThornObject;
                BulletObject b = b1.UserData as BulletObject;
                System.Console.WriteLine(b.Type);
                if (!b.IsDead && b.Type == 0) {
                    System.Console.WriteLine(b.Type);
                    if (!s.IsBurning) {
                        Texture2D texture = PlatformWorldController.vineSpriteTexture;
                        if (s.Texture == PlatformWorldController.webTexture) {
                            texture = PlatformWorldController.webSpriteTexture;
                        }
                        else if (s.Texture == PlatformWorldController.weedTexture) {
                            texture = PlatformWorldController.weedSpriteTexture;
                        }
                        DecorationObject burn = new DecorationObject(texture, s.Position, s.Dimension.X, s.Dimension.Y, DecType.Burning);
                        if (s.Angle != 0.0f) {
                            burn.Horizontal = true;
                        }
                        world.AddObject(burn);
                    }
                    s.IsBurning = true;
                    s.Health -= 1;
                    b.IsDead = true;
                    if (s.Health <= 0) {
                        s.Remove = true;
                    }
                }
            }

		    // Checks whether either body's UserData is one of the bodies of any balloon string.
		    // Each flag is an OR over all strings, so once one is set it stays set for the rest of
		    // the loop. If either flag is set, the contact is disabled.
		    bool bubble1 = false;
		    bool bubble2 = false;
		    foreach (var bs in world.balloonStrings) {
		      for (int i = 0; i < bs.Bodies.Count; i++) {
		          bubble1 = bubble1 || (b1.UserData == bs.Bodies[i]);
		      }
		      for (int i = 0; i < bs.Bodies.Count; i++) {
		          bubble2 = bubble2 || (b2.UserData == bs.Bodies[i]);
		      }
		      if (bubble1 || bubble2) {
		          nextStep = false;
		      }
		    }

            // Two bullets never block each other.
            if (b1.UserData is BulletObject && b2.UserData is BulletObject) {
                nextStep = false;
            }


                    if ((b1.UserData is BulletObject && b2.UserData is Physics.Objects.SpikeHitbox) ||
                        (b2.UserData is BulletObject && b1.UserData is BulletObject)) {
                        nextStep = false;

                    }

            // Applies spike damage again, this time also requiring health above zero. After the
            // rule above it, this block does nothing unless Invincibility is still zero.
            if ((b1.UserData is AvatarObject && b2.UserData is Physics.Objects.SpikeHitbox) ||
                (b2.UserData is AvatarObject && b1.UserData is Physics.Objects.SpikeHitbox)) {

                if (world.Avatar.Invincibility == 0 && world.Avatar.Health > 0) {
                    world.Avatar.Recoil();
                    world.Avatar.Health -= 1;
                    world.Avatar.Invincibility = world.Avatar.MaxInvincibility;
                    world.Ouch.Play();
                }
            }

            // Unlike the earlier balloon and spike rule, this one has no invincibility condition.
            // Any balloon touching a spike hitbox ends up popped, with lift set to MIN_IMP.
            if ((b1.UserData is BalloonObject) &&
                (b2.UserData is Physics.Objects.SpikeHitbox)) {
                BalloonObject a = b1.UserData as BalloonObject;
                world.ForceController.impy = AvatarForceController.MIN_IMP;
                a.IsPopped = true;
            }
            if ((b2.UserData is BalloonObject) &&
                 (b1.UserData is Physics.Objects.SpikeHitbox)) {
                BalloonObject a = b2.UserData as BalloonObject;
                world.ForceController.impy = AvatarForceController.MIN_IMP;
                a.IsPopped = true;
            }
            // Bullet - polygon
            if (b1.UserData is BulletObject && b2.UserData is Physics.Objects.PolygonObject) {
                // A live Type 1 bullet is removed at once when it hits a polygon. A live Type 0
                // bullet is marked dead and starts fading with Fade set to 1, and both keep this
                // contact. A bullet that is already dead passes through polygons. Other live types
                // get no change here.
                BulletObject b = b1.UserData as BulletObject;
                if (!b.IsDead  ) {
                    if (b.Type == 1) {
                        b.Remove = true;
                        world.FadingBullets.Remove(b);
                    }
                    else if (b.Type == 0) {
                        b.IsDead = true;
                        b.Fade = 1;
                    }
                } else {
                    nextStep = false;
                }
            }

            // Mirror of the rule above, with the polygon as body A and the bullet as body B.
            if (b2.UserData is BulletObject && b1.UserData is Physics.Objects.PolygonObject) {
                BulletObject b = b2.UserData as BulletObject;
                if (!b.IsDead) {
                    if (b.Type == 1) {
                        b.Remove = true;
                        world.FadingBullets.Remove(b);
                    }
                    else if (b.Type == 0) {
                        b.IsDead = true;
                        b.Fade = 1;
                    }
                }
                else {
                    nextStep = false;
                }
            }

            if (b1.UserData is BulletObject && b2.UserData is BulletObject) {
                nextStep = false;
            }

            // Balloons never block each other.
            if (b1.UserData is BalloonObject && b2.UserData is BalloonObject) {
                nextStep = false;
            }

            if (b1.UserData is BalloonObject) {
                BalloonObject b = b1.UserData as BalloonObject;
                // For a non-collectable balloon, each contact of a detached one adds to
                // world.Hanging. Once Hanging reaches 17, a detached balloon that has not popped
                // stops colliding.
                if (!b.Collectable) {
                    if (b.Detached && world.Hanging >= 17 && !b.IsPopped) {
                        nextStep = false;
                    }
                    else if (b.Detached) {
                        world.Hanging += 1;
                    }
                }
				else if ((b2.UserData is AvatarObject) && (b.Collectable) ) {
				    if (world.CurrentCheckpoint < b.Order) {
                        // The respawn position is set 0.5 above the balloon. A flag and a dust
                        // effect are placed 0.25 above it.
                        world.LD.zep.avatarPosition = b.Position + new Vector2(0, 0.5f);
                        world.CurrentCheckpoint = b.Order;
                        DecorationObject c = new DecorationObject(PlatformWorldController.flagTexture,
                            b.Position + new Vector2(0, 0.25f), 0.8f, 1.5f, DecType.Flag);
                        DecorationObject d = new DecorationObject(PlatformWorldController.deathTexture,
                            b.Position + new Vector2(0, 0.25f), 2, 2, DecType.JumpDust);
                            world.AddObject(c);
                            world.AddObject(d);
                            if (world.currentFlag != null) {
                                // Replacing an existing flag clears all minimap decorations and
                                // flags the old flag for removal. Then a minimap entry is added
                                // for the new flag.
                                world.LD.decorations.Clear();
                                world.currentFlag.Remove = true; world.currentFlag = c;
                                MiniDecoration md2 = new MiniDecoration();
                                md2.position = c.Position;
                                md2.dtype = DecType.Flag;
                                c.MiniMe = md2;
                                world.LD.decorations.Add(md2);
                              } else {
                                world.currentFlag  = c;
                                MiniDecoration md = new MiniDecoration();
                                md.position = c.Position;
                                md.dtype = DecType.Flag;
                                c.MiniMe = md;
                                world.LD.decorations.Add(md);
                              }
                
                            }

                            // The balloon is taken off the minimap's balloon list.
                            world.LD.balloons.Remove(b.MiniMe);
                            if (world.CurrentBalloons.Count > 0) {
                                // A Breakpoint of 0 lets the avatar's current joint give way. The
                                // previously held balloon is then marked detached.
                                world.CurrentJoint.Breakpoint = 0;
                                world.CurrentBalloons[0].Detached = true;
                                world.CurrentBalloons[0].Upwards = 0.25f;
                            }


                            // The string texture width is converted with world.SX. Half of it sets
                            // the anchor on the last body of the new balloon's string.
                            float dim = PlatformWorldController.stringTexture.Width / world.SX;
                            // Joins the avatar's body to the end of the new balloon's string. The
                            // new joint becomes CurrentJoint, so the next pickup can release it.
                            Joint j = JointFactory.CreateRevoluteJoint(world.World, world.Avatar.Body, b.BalloonString.getLast(),
                                new Vector2(0.02f, -0.01f), new Vector2(dim / 2, 0), false);
                            world.CurrentJoint = j;
                            b.Collectable = false;
                            // Picking up a balloon restores full health and sets lift to its
                            // maximum.
                            world.Avatar.Health = world.Avatar.MaxHealth;
                            world.ForceController.impy = AvatarForceController.MAX_IMP;
                            // The new balloon becomes index 0, and the old head moves to the end
                            // of the list. For example, [A, B] becomes [A, B, A], then [new, B,
                            // A].
                            if (world.CurrentBalloons.Count > 0) {
                                world.CurrentBalloons.Add(world.CurrentBalloons[0]);
                                world.CurrentBalloons[0] = b;
                            }
                            else {
                                world.CurrentBalloons.Add(b);
                            }
                            b.Upwards = 0.25f;
                            b.Density = BalloonObject.DEFAULT_DENSITY;
                            // Disables the body that held the balloon in place before pickup, so
                            // it no longer pins it. A balloon that started near the avatar has none.
                            b.Holder?.BodyB.Enabled = false;
							// The balloon is queued with the balloon force controller.
							world.BForceController.BalloonQueue.Add(b);
                        }

                    }

                    // Mirror of the rule above, with the avatar as body A and the balloon as body
                    // B.
                    if (b2.UserData is BalloonObject) {
                        BalloonObject b = b2.UserData as BalloonObject;
                        if (!b.Collectable) {
                            if (b.Detached && world.Hanging >= 17 && !b.IsPopped) {
                                nextStep = false;
                            }
                            else if (b.Detached) {
                                world.Hanging += 1;
                            }
                        }
						else if ((b1.UserData is AvatarObject) && (b.Collectable)) {
						    if (world.CurrentCheckpoint < b.Order) {
                                world.LD.zep.avatarPosition = b.Position + new Vector2(0, 0.5f);
                                world.CurrentCheckpoint = b.Order;
                                DecorationObject c = new DecorationObject(PlatformWorldController.flagTexture,
                                    b.Position + new Vector2(0, 0.25f), 0.8f, 1.5f, DecType.Flag);
                                DecorationObject d = new DecorationObject(PlatformWorldController.deathTexture,
                                    b.Position + new Vector2(0, 0.25f), 2, 2, DecType.JumpDust);
                                world.AddObject(c);
                                world.AddObject(d);
                                if (world.currentFlag != null) {
                                    world.LD.decorations.Clear();
                                    world.currentFlag.Remove = true; world.currentFlag = c;
                                    MiniDecoration md2 = new MiniDecoration();
                                    md2.position = c.Position;
                                    md2.dtype = DecType.Flag;
                                    c.MiniMe = md2;
                                    world.LD.decorations.Add(md2);
                                  } else {
                                    world.currentFlag  = c;
                                    MiniDecoration md = new MiniDecoration();
                                    md.position = c.Position;
                                    md.dtype = DecType.Flag;
                                    c.MiniMe = md;
                                    world.LD.decorations.Add(md);
                                  }

                            }
                            // The balloon is taken off the minimap's balloon list.
                            world.LD.balloons.Remove(b.MiniMe);
                            if (world.CurrentBalloons.Count > 0) {
                                // A Breakpoint of 0 lets the current joint give way. The
                                // previously held balloon is then marked detached.
                                world.CurrentJoint.Breakpoint = 0;
                                world.CurrentBalloons[0].Detached = true;
                                world.CurrentBalloons[0].Upwards = 0.25f;
                            }

                            // The string texture width is converted with world.SX, and half of it
                            // sets the anchor on the string's last body.
                            float dim = PlatformWorldController.stringTexture.Width / world.SX;

                            // Joins the avatar's body to the end of the new balloon's string, and
                            // records the joint as CurrentJoint.
                            Joint j = JointFactory.CreateRevoluteJoint(world.World, world.Avatar.Body, b.BalloonString.getLast(),
                                new Vector2(0.02f, -0.01f), new Vector2(dim / 2, 0), false);
                            world.CurrentJoint = j;
                            b.Collectable = false;
                            world.Avatar.Health = world.Avatar.MaxHealth;
                            world.ForceController.impy = AvatarForceController.MAX_IMP;
                            // The new balloon becomes index 0, and the old head moves to the end
                            // of the list.
                            if (world.CurrentBalloons.Count > 0) {
                                world.CurrentBalloons.Add(world.CurrentBalloons[0]);
                                world.CurrentBalloons[0] = b;
                            }
                            else {
                                world.CurrentBalloons.Add(b);
                            }
                            b.Upwards = 0.25f;
                            b.Density = BalloonObject.DEFAULT_DENSITY;
                            // Disables the body that held the balloon in place before pickup, if
                            // the balloon has one.
                            b.Holder?.BodyB.Enabled = false;
							world.BForceController.BalloonQueue.Add(b);
                        }
                    }

                // Runs after the pickup and Hanging rules above. Detached balloons, and
                // collectable balloons that were not picked up in this call, end with the contact
                // disabled.
                if (b1.UserData is BalloonObject) {
                    BalloonObject b = b1.UserData as BalloonObject;
                    if (b.Collectable || b.Detached) {
                        nextStep = false;
                    }
                }
                if (b2.UserData is BalloonObject) {
                    BalloonObject b = b2.UserData as BalloonObject;
                    if (b.Collectable || b.Detached) {
                        nextStep = false;
                    }
                }

                // A decoration collides only with a PolygonObject that is not a SpikeObject. Every
                // other pairing passes through.
                if (b1.UserData is DecorationObject) {
                    if (!(b2.UserData is Physics.Objects.PolygonObject) ||
                        b2.UserData is SpikeObject) nextStep = false;
                }
                if (b2.UserData is DecorationObject) {
                    if (!(b1.UserData is Physics.Objects.PolygonObject) ||
                        b1.UserData is SpikeObject) nextStep = false;
                }

                // Avatar does not collide while dead zep is present
                if (world.DeadZep != null) {
                    // While a dead zep exists, the avatar passes through everything.
                    if (b1.UserData is AvatarObject || b2.UserData is AvatarObject) {
                        nextStep = false;
                    }
                }
            // The bodies themselves are checked here, not their UserData. Invisible anchors never
            // collide.
            if(world.invisibleAnchors.Contains(b1) || world.invisibleAnchors.Contains(b2))
            {
                nextStep = false;
            }

            // The goal is reached at most once, because the Succeeded flag guards it. On that
            // first contact the level number goes up by one and is then clamped to the range 1 to
            // 1000. For example, level 1000 becomes 1001 and is clamped back to 1000.
            if ((b1.UserData == world.Avatar && b2.UserData == world.GoalDoor) ||
                (b1.UserData == world.GoalDoor && b2.UserData == world.Avatar)) {
                if (!world.Succeeded) {
                    world.Succeeded = true;
                    world.Yay.Play();
                    world.CurrentLevel = world.CurrentLevel+1;
                    
                    world.CurrentLevel = (int)MathHelper.Clamp(world.CurrentLevel, 1, 1000);
                }
                
            }
                
				// The final flag, after every rule above has had its say, is returned to the
				// caller.
				return nextStep;    
		}

	}
}
