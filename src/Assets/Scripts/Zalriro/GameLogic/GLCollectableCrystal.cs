using Lib.Game;
using Lib.GameEngine.States;
using Lib.InGame.ColliderUtils;
using Lib.InGame.FX.Tween;
using Lib.Utils;
using UnityEngine;
using Lib.GameEngine.Sound;


namespace Zalriro.GameLogic
{
	public class GLCollectableCrystal
	{
		public GLCollectableCrystal()
		{
		}
	}
}
