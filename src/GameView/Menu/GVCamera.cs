/*
 * Forwards Unity's OnPostRender callback as the PostRender event, raised only when someone has
 * subscribed.
 */
using UnityEngine;
using System;
using Lib.GameEngine.States;
using Zalriro.GameView.Menu;

namespace Zalriro.GameView.Menu
{
	public class GVCamera : GameBehaviour
	{

		public event EventHandler PostRender;

		private void OnPostRender()
		{
			if (PostRender != null)
				PostRender(this, EventArgs.Empty);
		}

	}

}
