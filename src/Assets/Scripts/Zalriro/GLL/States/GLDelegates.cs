// The logic layer relays the hero's events and the data manager's flags under these names; the delegates are GLHero's and GDDataManager's own.
global using OnPlayerStateChangedHandler = Zalriro.GameLogic.GLHero.OnPlayerStateChangedHandler;
global using OnPlayerHitHandler = Zalriro.GameLogic.GLHero.OnHitHandler;
global using OnPowerupConsumedHandler = Zalriro.GameLogic.GLHero.OnPowerupConsummedHandler;
global using OnPowerupCooldownHandler = Zalriro.GameLogic.GLHero.OnPowerupCooldownHandler;
global using OnPowerupEndedHandler = Zalriro.GameLogic.GLHero.OnPowerupEndedHandler;
global using OnLarvaCollectedHandler = Zalriro.GameLogic.GLHero.OnLarvaCollectedHandler;
global using OnHelpBoxCollectedHandler = Zalriro.GameLogic.GLHero.OnHelpBoxCollectedHandler;
global using OnAudioStateChangedHandler = Zalriro.GameData.GDDataManager.OnBooleanChangedHandler;

namespace Zalriro.GameLogic
{
	public delegate void OnGameDataChangedHandler();
	public delegate void OnTotalLarvaChangedHandler(int amount);
}
