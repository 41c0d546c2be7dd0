// Stand-in for Soomla.Store (items): virtual items, purchase types, market items, categories and store exceptions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
	// Balances, equipped goods and changed prices live in PlayerPrefs, so they follow its file (and DeleteAll).
	internal static class StoreStorage {
		/// <summary>
		/// Balances are plain PlayerPrefs ints here, whereas Soomla keeps them in its own encrypted
		/// storage.
		/// </summary>
		internal static int Balance(string itemId) { return PlayerPrefs.GetInt("soomla.balance." + itemId, 0); }
		internal static void SetBalance(string itemId, int balance) { PlayerPrefs.SetInt("soomla.balance." + itemId, balance); }
		internal static bool Equipped(string itemId) { return PlayerPrefs.GetInt("soomla.equipped." + itemId, 0) == 1; }
		internal static void SetEquipped(string itemId, bool equipped) { PlayerPrefs.SetInt("soomla.equipped." + itemId, equipped ? 1 : 0); }
		internal static string PriceKey(string itemId) { return "soomla.price." + itemId; }
	}

	public abstract class VirtualItem {
		public string Name { get; }
		public string Description { get; }
		public string ItemId { get; }

		protected VirtualItem(string name, string description, string itemId) {
			Name = name;
			Description = description;
			ItemId = itemId;
		}

		internal virtual int Balance => StoreStorage.Balance(ItemId);
		internal abstract void Give(int amount);
		internal abstract void Take(int amount);

		// Keeps a changed virtual price, so the next Initialize applies it again.
		public void Save(bool saveToDB = true) {
			// Only a changed virtual price is written here, and nothing else of the item, whereas
			// Soomla stores the item's whole definition.
			if (saveToDB && this is PurchasableVirtualItem pvi && pvi.PurchaseType is PurchaseWithVirtualItem pwvi)
				PlayerPrefs.SetInt(StoreStorage.PriceKey(ItemId), pwvi.Amount);
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) {
			PurchaseType = purchaseType;
			if (purchaseType != null)
				purchaseType.AssociatedItem = this;
		}

		internal virtual bool CanBuy => true;

		internal void Buy(string payload) {
			if (CanBuy)
				PurchaseType.Buy(payload);
		}
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }

		internal override void Give(int amount) { Change(amount); }
		internal override void Take(int amount) { Change(-Math.Min(amount, Balance)); }

		void Change(int added) {
			int balance = Balance + added;
			StoreStorage.SetBalance(ItemId, balance);
			StoreEvents.OnCurrencyBalanceChanged?.Invoke(this, balance, added);
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem {
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		internal override int Balance => 0;
		internal override void Give(int amount) { StoreInfo.GetItemByItemId(CurrencyItemId).Give(CurrencyAmount * amount); }
		internal override void Take(int amount) { StoreInfo.GetItemByItemId(CurrencyItemId).Take(CurrencyAmount * amount); }
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }

		internal override void Give(int amount) { Change(amount); }
		internal override void Take(int amount) { Change(-Math.Min(amount, Balance)); }

		protected void Change(int added) {
			int balance = Balance + added;
			StoreStorage.SetBalance(ItemId, balance);
			StoreEvents.OnGoodBalanceChanged?.Invoke(this, balance, added);
		}
	}

	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	// Owned once or not at all.
	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }

		internal override bool CanBuy => Balance < 1;

		internal override void Give(int amount) {
			if (amount > 0 && Balance < 1)
				Change(1);
		}

		internal override void Take(int amount) {
			if (amount > 0 && Balance > 0)
				Change(-Balance);
		}
	}

	// Only its type is used (StoreEvents.OnGoodUpgrade); nothing upgrades here.
	public class UpgradeVG : LifetimeVG {
		private UpgradeVG() : base(null, null, null, null) { }
	}

	public class EquippableVG : LifetimeVG {
		public enum EquippingModel { LOCAL, CATEGORY, GLOBAL }

		internal EquippingModel Equipping;

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) {
			Equipping = equippingModel;
		}

		internal void Equip() {
			if (Balance <= 0)
				throw new NotEnoughGoodsException(ItemId);
			IEnumerable<string> others = Equipping switch {
				EquippingModel.CATEGORY => StoreInfo.GetCategoryForVirtualGood(ItemId).GoodItemIds,
				EquippingModel.GLOBAL => StoreInfo.Goods.ConvertAll(g => g.ItemId),
				_ => new string[0]
			};
			foreach (string id in others) {
				if (id != ItemId && StoreInfo.GetItemByItemId(id) is EquippableVG other && StoreStorage.Equipped(id))
					other.Unequip();
			}
			StoreStorage.SetEquipped(ItemId, true);
			StoreEvents.OnGoodEquipped?.Invoke(this);
		}

		internal void Unequip() {
			StoreStorage.SetEquipped(ItemId, false);
			StoreEvents.OnGoodUnEquipped?.Invoke(this);
		}
	}

	public class VirtualCategory {
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) {
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}

	public abstract class PurchaseType {
		public PurchasableVirtualItem AssociatedItem;

		internal abstract void Buy(string payload);
	}

	// Pays Amount of the item TargetItemId (a currency) out of its balance.
	public class PurchaseWithVirtualItem : PurchaseType {
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount) {
			TargetItemId = targetItemId;
			Amount = amount;
		}

		internal override void Buy(string payload) {
			StoreEvents.OnItemPurchaseStarted?.Invoke(AssociatedItem);
			VirtualItem target = StoreInfo.GetItemByItemId(TargetItemId);
			if (target.Balance < Amount)
				throw new InsufficientFundsException(TargetItemId);
			target.Take(Amount);
			AssociatedItem.Give(1);
			StoreEvents.OnItemPurchased?.Invoke(AssociatedItem, payload);
		}
	}

	// Real money: no market is reached, so every purchase ends unpaid (cancelled). See SoomlaStore.CompleteMarketPurchaseForTest.
	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) {
			MarketItem = new MarketItem(productId, price);
		}

		internal override void Buy(string payload) {
			StoreEvents.OnMarketPurchaseStarted?.Invoke(AssociatedItem);
			SoomlaUtils.LogDebug("SOOMLA Store", "market purchase of " + MarketItem.ProductId + " cancelled: no payment");
			StoreEvents.OnMarketPurchaseCancelled?.Invoke(AssociatedItem);
		}
	}

	// The market never answers, so MarketPriceAndCurrency and MarketCurrencyCode stay empty and Price is the asset's price.
	public class MarketItem {
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency = "";
		public string MarketCurrencyCode = "";

		public MarketItem(string productId, double price) {
			ProductId = productId;
			Price = price;
		}
	}

	public class VirtualItemNotFoundException : Exception {
		public VirtualItemNotFoundException(string lookupBy, string lookupValue) : base("Virtual item not found by " + lookupBy + ": " + lookupValue) { }
	}

	public class InsufficientFundsException : Exception {
		public InsufficientFundsException(string itemId) : base("Not enough " + itemId + " to buy this item") { }
	}

	public class NotEnoughGoodsException : Exception {
		public NotEnoughGoodsException(string itemId) : base("Not enough of the good " + itemId) { }
	}
}
