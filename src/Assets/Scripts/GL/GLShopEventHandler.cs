/*
 * Attaches handler methods to the static Soomla StoreEvents when an instance is constructed; every
 * handler body is empty. The link from each event to its handler is made only by the += lines in
 * the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

using Soomla.Store;

namespace Zalriro.GameLogic {
	public class GLShopEventHandler {

		/// <summary>
		/// Each construction adds another set of delegates to the static events, and those events
		/// keep the instance reachable. With two instances, each handler would run twice per event.
		/// </summary>
		public GLShopEventHandler() {
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
			StoreEvents.OnGoodUpgrade += onGoodUpgrade;
			StoreEvents.OnBillingSupported += onBillingSupported;
			StoreEvents.OnBillingNotSupported += onBillingNotSupported;
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		}

		public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra){
		}

		public void onMarketRefund(PurchasableVirtualItem pvi){
		}

		public void onItemPurchased(PurchasableVirtualItem pvi, string payload){
		}

		public void onGoodEquipped(EquippableVG good){
		}

		public void onGoodUnequipped(EquippableVG good){
		}

		public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade){
		}

		public void onBillingSupported(){
		}

		public void onBillingNotSupported(){
		}

		public void onMarketPurchaseStarted(PurchasableVirtualItem pvi){
		}

		public void onItemPurchaseStarted(PurchasableVirtualItem pvi){
		}

		public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi){
		}

		public void onUnexpectedErrorInStore(string message){
		}

		/// <summary>
		/// The parameters pair the balance with the amount added, so both the new total and the
		/// change reach this method.
		/// </summary>
		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded){
		}

		public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded){
		}

		public void onRestoreTransactionsStarted(){
		}

		public void onRestoreTransactionsFinished(bool success){
		}

		public void onSoomlaStoreInitialized(){
		}

		public void onIabServiceStarted(){
		}

		public void onIabServiceStopped(){
		}
	}
}
