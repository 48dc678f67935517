// Stand-in for the Farseer Physics engine, which no package registry serves here: the controller
// base class. The world runs every added controller's Update at the start of each step.
namespace FarseerPhysics.Controllers {
	public enum ControllerType {
		AbstractForceController
	}

	/// <summary>The game's controllers name their kind; the world runs every kind alike.</summary>
	public abstract class Controller {
		protected Controller(ControllerType type) { }

		/// <summary>Called once per world step, before contacts are found and bodies move.</summary>
		public abstract void Update(float dt);
	}
}
