/*
 * Declares an empty class whose only member is a constructor that does nothing.
 */
using Lib.GameEngine.States;
using Lib.InGame.FX.Tween;
using Lib.Utils;
using UnityEngine;


namespace Zalriro.GameLogic
{
	public class GLCollectableCrystal
	{
		public GLCollectableCrystal()
		{
		}
	}
}
