/*
 * Store contracts for the in-game side and the menu side. They share the initialization,
 * insufficient-funds, purchase, equip and balance events, plus BuyItem and GiveCrystals. Only the
 * in-game store has bonuses, price changes and the digging bar. Only the menu store equips items,
 * checks ownership, grants items and free actions, and reports the item equipped in a category.
 */
using System;
using Soomla.Store;

namespace Zalriro.GameLogic
{
	public delegate void OnInsufficientFundsHandler();
	public delegate void OnVirtualItemPurchasedHandler(string itemId, int priceInCrystals);
	public delegate void OnMarketItemPurchasedHandler(string itemId, decimal realPrice, string currency);
	public delegate void OnItemEquippedHandler(string id, string spriteIngame, string spriteMenu, string category, bool log);
	public delegate void OnCurrencyAmountChangedHandler(int balance, int amountAdded);
	public delegate void OnItemPriceChangedHandler(string itemId, int price);

	/// <summary>
	/// Both interfaces declare events with the same names and delegate types, so a class
	/// implementing both can satisfy each pair with one public event.
	/// </summary>
	public interface IGLIngameStore
	{
		event EventHandler<LocalStoreInitializedEventArgs> LocalStoreInitialized;
		event OnInsufficientFundsHandler OnInsufficientFunds;
		event OnVirtualItemPurchasedHandler OnVirtualItemPurchased;
		event OnMarketItemPurchasedHandler OnMarketItemPurchased;
		event OnItemEquippedHandler OnItemEquipped;
		event OnCurrencyAmountChangedHandler OnCurrencyAmountChanged;
		event OnItemPriceChangedHandler OnItemPriceChanged;
		void BuyBonus(int bonusId);
		bool BuyItem(string itemId);
		void ChangeItemPrice(string itemId, int price);
		void GiveADiggingBar();
		void GiveCrystals(int amount);
	}

	public interface IGLMenuStore
	{
		event EventHandler<LocalStoreInitializedEventArgs> LocalStoreInitialized;
		event OnInsufficientFundsHandler OnInsufficientFunds;
		event OnVirtualItemPurchasedHandler OnVirtualItemPurchased;
		event OnMarketItemPurchasedHandler OnMarketItemPurchased;
		event OnItemEquippedHandler OnItemEquipped;
		event OnCurrencyAmountChangedHandler OnCurrencyAmountChanged;
		bool BuyItem(string itemId);
		bool EquipItem(string itemId);
		bool HasGood(string itemId);
		/// <summary>
		/// The default of 1 is an optional parameter, so callers that omit amount compile in 1.
		/// </summary>
		void GiveItem(string itemId, int amount = 1);
		void GiveCrystals(int amount);
		void DoFreeAction(string storeId);
		string GetItemEquippedInCategory(VirtualCategory category);
	}
}
