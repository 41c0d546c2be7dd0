/*
 * Contracts between the game logic and the in-level HUD. The controls raise pause and reload
 * events and take write-only larva counters. The motor button reacts to HeroState changes. There
 * is a digging bar, and IGVBoard is an empty marker. Controls, motor and digging bar each offer
 * Show and Hide.
 */
namespace Zalriro.GameView.HUD.Controls
{
	public delegate void OnPowerupActionHandler(int index);
	public delegate void OnPauseActionHandler();
	public delegate void OnReloadActionHandler();
	public delegate void OnRefillActionHandler();
	public delegate void OnButtonClickActionHandler();

	public interface IGVControls
	{
		event OnPauseActionHandler OnPauseAction;
		event OnReloadActionHandler OnReloadAction;
		int CollectedLarvas { set; }
		int TotalLarvas { set; }
		void Show();
		void Hide();
	}

	public interface IGVMotor
	{
		event OnButtonClickActionHandler OnButtonClickAction;
		void OnPlayerStateChanged(HeroState state);
		void Show();
		void Hide();
	}

	public interface IGVDiggingBar
	{
		void Show();
		void Hide();
	}

	public interface IGVBoard
	{
	}
}
