using Lib.InGame.FX;
using UnityEngine;

namespace Zalriro.GameLogic
{
	// A pheromone waypoint: placed where the player draws the path, followed by the hero, back to the pool once reached.
	public class GLEffectPheromon : Effect
	{
		internal override void VPlay(params string[] args)
		{
			transform.rotation = Quaternion.identity;
			gameObject.SetActive(true);
		}
	}
}
