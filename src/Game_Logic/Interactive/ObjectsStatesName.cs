namespace Zalriro
{
	// The state codes of TriggeredObject.TRIGGER_*, GeneralButton.STATE_* and Teleporter.STATE_*.
	public enum ObjectsStatesName
	{
		ACTIVATING = 1,
		DESACTIVATING = 2,
		OFF = 3,
		ON = 4,
		REWINDING_ACTIVATE = 5,
		REWINDING_DESACTIVATE = 6
	}

	// Physics layers: the hero ("Player", the one body Particle2D pushes on layer 15) and the steam particles (GeneralButton_SteamRotor.PARTICLES_LAYER).
	public enum ObjectLayer
	{
		LAYER_PLAYER = 15,
		LAYER_POWER = 27
	}
}
