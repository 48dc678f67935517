// Stand-in for the Farseer Physics engine, which no package registry serves here. This is the
// project's own small replacement, written from what the game calls: vertex lists and the
// rectangle helper. The namespaces that the game imports but takes nothing from are declared here.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics {
}

namespace FarseerPhysics.Common.PolygonManipulation {
}

namespace FarseerPhysics.Common.Decomposition {
}

namespace FarseerPhysics.Common.ConvexHull {
}

namespace FarseerPhysics.Common {
	/// <summary>
	/// A polygon's vertices in order, in the frame of the body that will hold it.
	/// </summary>
	public class Vertices : List<Vector2> {
		public Vertices() { }

		public Vertices(IEnumerable<Vector2> vertices) : base(vertices) { }
	}

	public static class PolygonTools {
		/// <summary>
		/// A rectangle centred on the origin, given its half width and half height.
		/// </summary>
		public static Vertices CreateRectangle(float halfWidth, float halfHeight) {
			Vertices box = new Vertices();
			box.Add(new Vector2(-halfWidth, -halfHeight));
			box.Add(new Vector2(halfWidth, -halfHeight));
			box.Add(new Vector2(halfWidth, halfHeight));
			box.Add(new Vector2(-halfWidth, halfHeight));
			return box;
		}
	}
}
