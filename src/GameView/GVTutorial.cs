/*
 * An empty PausableBehaviour subclass that serves as the base of GVTutorialPreview.
 */
using Lib.GameEngine.States;

namespace Zalriro.GameView
{
	public class GVTutorial : PausableBehaviour {

	}
}
