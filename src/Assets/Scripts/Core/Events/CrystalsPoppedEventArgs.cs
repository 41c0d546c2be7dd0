/*
 * Carries the crystal count of one pop, fixed at construction.
 */
using System;

namespace Zalriro.GameLogic
{
	public class CrystalsPoppedEventArgs : EventArgs
	{
		public int Amount { get; private set; }

		public CrystalsPoppedEventArgs(int amount)
		{
			this.Amount = amount;
		}
	}
}
