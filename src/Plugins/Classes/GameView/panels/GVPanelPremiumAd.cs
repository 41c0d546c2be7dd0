/*
 * Shows the premium offer panel: either an ad button or a continue button depending on ad
 * readiness, the market price of the "pack.premium" good, and a loading label while a store
 * purchase runs. Store events are subscribed in VAwake and removed in OnDestroy. InizializeGoods
 * must find the good before a price can appear; VUpdate then calls SetPricesAndCurrencies, which
 * writes the string built by GetMarketPriceAndCurrency.
 */
using Zalriro.GameLogic;
using Lib.Localization;
using Soomla.Store;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Lib.Utils;

namespace Zalriro.GameView.HUD
{
	public class GVPanelPremiumAd : GVPanel
	{
		public GameObject _continue;
		public GameObject _icon;
		public GameObject _noThanks;
		public GameObject _buyButton;
		public GameObject _promoBadge;

		public tk2dTextMesh _promoValue;
		public tk2dTextMeshLocalized _loading;
		public tk2dTextMesh _premiumPrice;

		float _timer;
		bool _pricesFetched;
		bool _initialized;
		VirtualGood _premiumPackVG;

		public event OnActionHandler ShowAd;
		public event OnActionHandler BuyPremium;
		float PremiumPrice { set { _premiumPrice.text = value.ToString(); } }
		string PremiumCurrency { set { _premiumPrice.text = value; } }
		public int Promo
		{
			set
			{
				_promoBadge.SetActive(value > 0);
				// The badge shows only for positive values, but the text is always written, e.g.
				// 30 gives "-30%".
				_promoValue.text = string.Format("-{0}%", value.ToString());
			}
		}

		#region GVPanel
		internal override void VAwake()
		{
			base.VAwake();
			_initialized = false;
			_promoBadge.SetActive(false);

			// The store events are static, so the matching removal in OnDestroy keeps them from
			// calling into a destroyed panel.
			StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
			StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
			StoreEvents.OnMarketPurchase += OnMarketPurchase;
			StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
		}

		internal void OnDestroy()
		{
			StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
			StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
			StoreEvents.OnMarketPurchase -= OnMarketPurchase;
			StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
		}

		public override void Show()
		{
			base.Show();

			bool isAdReady = GLAdvertisements.instance.IsAdReady;

			_continue.SetActive(!isAdReady);
			_icon.SetActive(isAdReady);
			_noThanks.SetActive(isAdReady);
		}

		public void InizializeGoods()
		{
			// SingleOrDefault gives null when no good has this id and throws if more than one
			// does; null leaves _initialized false.
			_premiumPackVG = StoreInfo.Goods.SingleOrDefault((VirtualGood vg) => vg.ItemId == "pack.premium");

			_initialized = _premiumPackVG != null;
		}

		internal override void VUpdate()
		{
			base.VUpdate();

			_timer += Time.deltaTime;

			// The only early return is while the good is known and no market price has arrived,
			// throttling retries to about every 0.1 seconds; once fetched, or if the good was
			// never found, the text is rewritten every frame (empty in the latter case).
			if (_initialized && !_pricesFetched && _timer < 0.1f)
			{
				return;
			}

			_timer = 0f;
			SetPricesAndCurrencies();
		}

		void SetPricesAndCurrencies()
		{
			string value = string.Empty;

			_pricesFetched = GetMarketPriceAndCurrency(_premiumPackVG, out value);

			_premiumPrice.text = value;
		}
		#endregion

		#region GVPanelPremiumAd
		public delegate void OnActionHandler();

		void ACT_ShowAd()
		{
			OnShowAd();
		}

		void OnShowAd()
		{
			if (ShowAd != null)
				ShowAd();
		}

		void ACT_BuyPremium()
		{
			OnBuyPremium();
		}

		void OnBuyPremium()
		{
			if (BuyPremium != null)
				BuyPremium();
		}
		#endregion

		#region Soomla Events
		void OnMarketPurchaseStarted(PurchasableVirtualItem item)
		{
			_loading.gameObject.SetActive(true);
			_buyButton.SetActive(false);
		}

		void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
		{
			_loading.gameObject.SetActive(false);
			_buyButton.SetActive(true);
		}

		void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
		{
			_loading.gameObject.SetActive(false);
			_buyButton.SetActive(true);
		}

		void OnUnexpectedStoreError(int errorCode)
		{
			// Only the text changes: the loading label stays visible and the buy button stays
			// hidden.
			_loading.LocalizedKey = "global.label.connection.failed";
		}
		#endregion

		#region Local functions
		private bool GetMarketPriceAndCurrency(PurchasableVirtualItem pvi, out string value)
		{
			// Without a market price string, the plain price is used with invariant formatting,
			// e.g. 4.99 becomes "4.99", and false is returned so VUpdate retries; a good not sold
			// through the market gives an empty string.
			PurchaseWithMarket purchaseWithMarket = pvi != null ? pvi.PurchaseType as PurchaseWithMarket : null;

			if (purchaseWithMarket != null && !String.IsNullOrEmpty(purchaseWithMarket.MarketItem.MarketPriceAndCurrency))
			{
				value = SeparatePriceAndCurrency(purchaseWithMarket.MarketItem.MarketPriceAndCurrency);
				return true;
			}
			else
			{
				value = purchaseWithMarket != null ? purchaseWithMarket.MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Non-space characters before the first digit form the prefix; everything from the first
		/// digit on, spaces included, is kept. E.g. "$4.99" gives "$ 4.99", while "4,99 €" has no
		/// prefix and after Trim stays "4,99 €".
		/// </summary>
		private string SeparatePriceAndCurrency(string input)
		{
			StringBuilder sb1 = new StringBuilder();
			StringBuilder sb2 = new StringBuilder();

			bool foundNumber = false;
			foreach (char c in input)
			{
				if (!foundNumber && !Char.IsNumber(c) && !Char.IsWhiteSpace(c))
				{
					sb1.Append(c);
				}
				if (Char.IsNumber(c) || foundNumber)
				{
					sb2.Append(c);
					foundNumber = true;
				}

			}
			return String.Format("{0} {1}", sb1, sb2).Trim();
		}
		#endregion

	}
}
