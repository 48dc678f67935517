// Stand-in for the Farseer Physics engine, which no package registry serves here: the factories
// the game calls to make bodies, fixtures and joints. Each joint they make is added to the world.
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories {
	public static class BodyFactory {
		/// <summary>A static circle body at the origin.</summary>
		public static Body CreateCircle(World world, float radius, float density, object userData) {
			Body body = new Body(world, userData);
			body.CreateFixture(new CircleShape(radius, density), userData);
			return body;
		}
	}

	public static class FixtureFactory {
		/// <summary>A rectangle fixture centred at offset in the body's frame.</summary>
		public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body, object userData) {
			Vertices rectangle = PolygonTools.CreateRectangle(width / 2, height / 2);
			for (int i = 0; i < rectangle.Count; i++) {
				rectangle[i] += offset;
			}
			return body.CreateFixture(new PolygonShape(rectangle, density), userData);
		}
	}

	public static class JointFactory {
		public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates) {
			RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, anchorA, anchorB, useWorldCoordinates);
			world.AddJoint(joint);
			return joint;
		}

		/// <summary>Anchor in body B's frame; body A's anchor is put at the same world point.</summary>
		public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor) {
			Vector2 worldAnchor = bodyB.GetWorldPoint(anchor);
			return CreateRevoluteJoint(world, bodyA, bodyB, worldAnchor, worldAnchor, true);
		}

		public static RopeJoint CreateRopeJoint(World world, Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates) {
			RopeJoint joint = new RopeJoint(bodyA, bodyB, anchorA, anchorB, useWorldCoordinates);
			world.AddJoint(joint);
			return joint;
		}

		/// <summary>A rigid distance joint between the two bodies' centres.</summary>
		public static DistanceJoint CreateDistanceJoint(World world, Body bodyA, Body bodyB) {
			DistanceJoint joint = new DistanceJoint(bodyA, bodyB, Vector2.Zero, Vector2.Zero, false);
			world.AddJoint(joint);
			return joint;
		}
	}
}
