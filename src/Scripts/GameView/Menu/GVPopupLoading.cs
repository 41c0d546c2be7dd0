using UnityEngine;
using Lib.GameEngine.Network;
using Lib.Utils.Timer;
using Lib.Utils;

namespace Zalriro.GameView.Menu
{
	public class GVPopupLoading: GVPopup
	{
	}
}
