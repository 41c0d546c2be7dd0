using Lib.GameEngine.States;

namespace Zalriro.GameLogic
{
	// Crystals won with a level: a base, some per larva, a bonus when every larva is saved and one for a highscore.
	// GLBooster raises each part with the equipped items.
	public class GLRewards : GameBehaviour
	{
		public const int BASE = 10;
		public const int PER_LARVA = 2;
		public const int COMPLETION_3 = 10;
		public const int HIGHSCORE = 5;

		public static GLRewards instance { get; private set; }

		public int BaseAdd { get; set; }
		public int PerLarvaAdd { get; set; }
		public int Completion3Add { get; set; }
		public int HighscoreAdd { get; set; }

		internal void Awake()
		{
			instance = this;
		}

		public void GiveRewards()
		{
			GLScores scores = GLScores.instance;
			int reward = BASE + BaseAdd + scores.collectedLarvas * (PER_LARVA + PerLarvaAdd);
			if (scores.totalLarvas > 0 && scores.collectedLarvas >= scores.totalLarvas)
				reward += COMPLETION_3 + Completion3Add;
			if (scores.isHighScore)
				reward += HIGHSCORE + HighscoreAdd;
			GLStore.InGameInstance.GiveCrystals(reward);
		}
	}
}
