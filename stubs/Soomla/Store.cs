// Stand-in for Soomla.Store (store): SoomlaStore, StoreInfo, StoreInventory, StoreEvents and IStoreAssets, with the store's own rules.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public static class StoreEvents {
		static StoreEvents() { Host.onReset += SoomlaStore.Reset; }

		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<EquippableVG> OnGoodEquipped;
		public static Action<EquippableVG> OnGoodUnEquipped;
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static Action OnBillingSupported;
		public static Action OnBillingNotSupported;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action OnSoomlaStoreInitialized;
		public static Action OnIabServiceStarted;
		public static Action OnIabServiceStopped;
		public static Action<int> OnUnexpectedStoreError;
	}

	public static class StoreInfo {
		public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
		public static List<VirtualGood> Goods = new List<VirtualGood>();
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
		static List<VirtualCategory> categories = new List<VirtualCategory>();
		static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		internal static void SetStoreAssets(IStoreAssets assets) {
			Currencies = assets?.GetCurrencies().ToList() ?? new List<VirtualCurrency>();
			Goods = assets?.GetGoods().ToList() ?? new List<VirtualGood>();
			CurrencyPacks = assets?.GetCurrencyPacks().ToList() ?? new List<VirtualCurrencyPack>();
			categories = assets?.GetCategories().ToList() ?? new List<VirtualCategory>();
			items = new Dictionary<string, VirtualItem>();
			foreach (VirtualItem item in Currencies.Cast<VirtualItem>().Concat(Goods).Concat(CurrencyPacks))
				items[item.ItemId] = item;
		}

		public static VirtualItem GetItemByItemId(string itemId) {
			if (itemId != null && items.TryGetValue(itemId, out VirtualItem item))
				return item;
			throw new VirtualItemNotFoundException("itemId", itemId);
		}

		public static VirtualCategory GetCategoryForVirtualGood(string goodItemId) {
			return categories.FirstOrDefault(c => c.GoodItemIds.Contains(goodItemId))
				?? throw new VirtualItemNotFoundException("goodItemId", goodItemId);
		}
	}

	public static class StoreInventory {
		public static void BuyItem(string itemId, string payload = "") {
			Purchasable(itemId).Buy(payload);
		}

		public static void GiveItem(string itemId, int amount) {
			StoreInfo.GetItemByItemId(itemId).Give(amount);
		}

		// Takes at most the balance.
		public static void TakeItem(string itemId, int amount) {
			StoreInfo.GetItemByItemId(itemId).Take(amount);
		}

		public static int GetItemBalance(string itemId) {
			return StoreInfo.GetItemByItemId(itemId).Balance;
		}

		public static void EquipVirtualGood(string goodItemId) {
			Equippable(goodItemId).Equip();
		}

		public static bool IsVirtualGoodEquipped(string goodItemId) {
			return StoreInfo.GetItemByItemId(goodItemId) is EquippableVG && StoreStorage.Equipped(goodItemId);
		}

		static PurchasableVirtualItem Purchasable(string itemId) {
			return StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem ?? throw new VirtualItemNotFoundException("purchasable itemId", itemId);
		}

		static EquippableVG Equippable(string itemId) {
			return StoreInfo.GetItemByItemId(itemId) as EquippableVG ?? throw new VirtualItemNotFoundException("equippable itemId", itemId);
		}
	}

	public static class SoomlaStore {
		static SoomlaStore() { Host.onReset += Reset; }

		public static bool Initialized { get; private set; }

		// Reads the catalogue from the assets; balances and equipped goods are read from PlayerPrefs when asked.
		public static bool Initialize(IStoreAssets storeAssets) {
			if (Initialized) {
				SoomlaUtils.LogError("SOOMLA SoomlaStore", "already initialized");
				return false;
			}
			// The catalogue is read from the assets on every Initialize, whatever GetVersion
			// returns, whereas Soomla reloads it from the assets only when the version changes.
			StoreInfo.SetStoreAssets(storeAssets);
			foreach (PurchasableVirtualItem pvi in StoreInfo.Goods.Cast<PurchasableVirtualItem>().Concat(StoreInfo.CurrencyPacks)) {
				string key = StoreStorage.PriceKey(pvi.ItemId);
				if (pvi.PurchaseType is PurchaseWithVirtualItem pwvi && PlayerPrefs.HasKey(key))
					pwvi.Amount = PlayerPrefs.GetInt(key, pwvi.Amount);
			}
			Initialized = true;
			SoomlaUtils.LogDebug("SOOMLA SoomlaStore", "initialized");
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
			return true;
		}

		// TEST ONLY: the player paid for this market item (item id or product id): grants it like the market would.
		public static void CompleteMarketPurchaseForTest(string productOrItemId, string payload = "") {
			PurchasableVirtualItem pvi = StoreInfo.Goods.Cast<PurchasableVirtualItem>().Concat(StoreInfo.CurrencyPacks)
				.FirstOrDefault(p => p.PurchaseType is PurchaseWithMarket m && (p.ItemId == productOrItemId || m.MarketItem.ProductId == productOrItemId))
				?? throw new VirtualItemNotFoundException("market productId or itemId", productOrItemId);
			SoomlaUtils.LogDebug("SOOMLA Store", "market purchase of " + pvi.ItemId + " paid (test)");
			StoreEvents.OnMarketPurchaseStarted?.Invoke(pvi);
			StoreEvents.OnMarketPurchase?.Invoke(pvi, payload, new Dictionary<string, string>());
			pvi.Give(1);
			StoreEvents.OnItemPurchased?.Invoke(pvi, payload);
		}

		// Host.Reset: forgets the catalogue and every handler, for a fresh world in the same process.
		internal static void Reset() {
			Initialized = false;
			StoreInfo.SetStoreAssets(null);
			foreach (var field in typeof(StoreEvents).GetFields())
				field.SetValue(null, null);
		}
	}
}
