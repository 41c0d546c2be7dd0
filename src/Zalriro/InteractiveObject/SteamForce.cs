/*
 * Hands each object whose particles collide here to the SteamLauncher found from this object,
 * which pushes it. With none found, nothing happens.
 */
using UnityEngine;

using Lib.GameEngine.States;
using Lib.Utils;
namespace Zalriro.InteractiveObject
{
	public class SteamForce : MonoBehaviour
	{
		private SteamLauncher steamLauncher;

		void Awake ()
		{
			steamLauncher = GameObjectUtils.FirstOfType<SteamLauncher> (gameObject);
		}

		void OnParticleCollision (GameObject other)
		{
			if (steamLauncher != null) {
				steamLauncher.Push (other);
			}
		}
	}
}
