/*
 * Carries a store id string, fixed at construction and read-only afterwards.
 */
using System;

namespace Zalriro.GameView.Menu
{
	public class FreeShopActionEventArgs : EventArgs
	{
		public string StoreId { get; private set; }

		public FreeShopActionEventArgs(string storeId)
		{
			this.StoreId = storeId;
		}
	}
}
