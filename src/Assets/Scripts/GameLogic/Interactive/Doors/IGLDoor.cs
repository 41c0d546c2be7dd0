/*
 * Four parameterless door callbacks, one for each phase: opening, closing, opened and closed.
 * IGLDoor exposes each one as an event.
 */
namespace Zalriro.GameLogic.Interactive
{
	public delegate void OnDoorOpeningHandler();
	public delegate void OnDoorClosingHandler();
	public delegate void OnDoorOpenedHandler();
	public delegate void OnDoorClosedHandler();

	public interface IGLDoor
	{
		event OnDoorOpeningHandler OnDoorOpening;
		event OnDoorClosingHandler OnDoorClosing;
		event OnDoorOpenedHandler OnDoorOpened;
		event OnDoorClosedHandler OnDoorClosed;
	}
}
