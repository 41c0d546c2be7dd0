/*
 * A popup with no behaviour of its own beyond GVPopup.
 */
using UnityEngine;
using Lib.Utils.Timer;
using Lib.Utils;

namespace Zalriro.GameView.Menu
{
	public class GVPopupLoading: GVPopup
	{
	}
}
