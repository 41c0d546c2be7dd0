/*
 * Declares a pausable behaviour that adds no members of its own.
 */
using Lib.GameEngine.States;

namespace Zalriro.GameLogic.Interactive.Steam {
	public class GVRail : PausableBehaviour {

	}
}
