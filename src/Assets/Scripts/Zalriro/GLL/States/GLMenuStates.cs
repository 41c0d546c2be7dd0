/*
 * Picks the interface language at start-up from a saved preference, then runs the base game
 * manager start-up.
 */
using Lib.GameEngine.States;
using Lib.Localization;

namespace Zalriro.GameLogic.States
{
	public class GLMenuStates : GameManager
	{
        internal override void Start()
        {
            // PlayerPrefs returns the system language's enum name when nothing is stored under
            // this key.
            Localize.instance
                .ChangeLanguage(
                    UnityEngine.PlayerPrefs.GetString(
                        "5be76b0f352d00ea6cc1e74156f52ec5",
                        UnityEngine.Application.systemLanguage.ToString()
                    )
                );

			base.Start();
        }
	}
}
