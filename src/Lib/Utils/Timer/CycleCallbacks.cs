/*
 * Callback signatures of a timer cycle: a state change, a tick, and a completed loop.
 */
namespace Lib.Utils.Timer {
	public delegate void CycleStateChangedCallback();
	public delegate void CycleTickedCallback(float time, float frequency);
	public delegate void CyclePerformedCallback(int loop);
}
