// Stand-in for the Farseer Physics engine, which no package registry serves here: the controller
// base class. The world runs every added controller's Update at the start of each step.
namespace FarseerPhysics.Controllers {
	public enum ControllerType {
		AbstractForceController
	}

	public abstract class Controller {
		public readonly ControllerType Type;

		protected Controller(ControllerType type) {
			Type = type;
		}

		/// <summary>Called once per world step, before contacts are found and bodies move.</summary>
		public abstract void Update(float dt);
	}
}
