/*
 * Shows the store screen, with a paid tab of two crystal packs and a premium pack and a free tab
 * of one-time offers, and turns taps into events for subscribers. Prices come from the Soomla
 * store: InizializeGoods looks up the three items, then VUpdate calls SetPricesAndCurrencies once
 * LocalStoreInitialized is set, polling every 0.1 seconds while some market prices are still
 * missing. Purchases and free actions are only announced through OnBuyShopAction and
 * FreeShopAction. Results come back through OnItemPurchased, OnItemBought, FreeActionsDone and the
 * HasPremium, RewardedAvailable and Promo setters.
 */
using UnityEngine;
using System.Text;
using Soomla.Store;
using Soomla;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Zalriro.GameView.Menu
{
	public class GVViewShop : GVView
	{

		public delegate void OnBuyShopActionHandler (string storeId);


		#region private attributes

		/// <summary>
		/// The free tab uses the right-hand sprite and the paid tab the left-hand one.
		/// </summary>
		private const string shopTabFree = "shop-tab-right";
		private const string shopTabPaid = "shop-tab-left";
		#endregion
		
		#region public attributes
		public GameObject _premiumPack;
		public GameObject _rewardedVideoButton;
		public GameObject _promoBadge;
		public tk2dTextMesh _promoValue;
		
		public GameObject _freeLike;
		public GameObject _freeInvite;
		public GameObject _freeTrailer;
		public GameObject _freeSubscription;
		public GameObject _freeFollow;
		
		#endregion

		private tk2dTextMesh _crystalsPackPrice;
		private tk2dTextMesh _crystalsPackPrice2;
		private	tk2dTextMesh _premiumPackPrice;
		private VirtualCurrencyPack _crystalsPackVCP;
		private VirtualCurrencyPack _crystalsPack2VCP;
		private VirtualGood _premiumPackVG;
		
		/// <summary>
		/// _initialized means all three store items were found, _pricesFetched that all three had a
		/// market price string on the last refresh; no refresh runs until _localStoreInitialized is
		/// set from outside.
		/// </summary>
		private bool _initialized;
		private bool _localStoreInitialized;
		private bool _pricesFetched;

		public event OnBuyShopActionHandler OnBuyShopAction;
		public event System.EventHandler<FreeShopActionEventArgs> FreeShopAction;
		public event System.EventHandler ShowAd;
		
		/// <summary>
		/// Each id goes to OnItemBought, which hides the matching free offer; unknown ids are
		/// ignored.
		/// </summary>
		public IList<string> FreeActionsDone
		{
			set
			{
				foreach(string item in value)
				{
					OnItemBought(item);
				}
			}
		}

		public bool HasPremium
		{
			// Owning premium hides the premium pack offer.
			set{_premiumPack.SetActive(!value);}
		}

		public bool LocalStoreInitialized
		{
			set{_localStoreInitialized = value;}
		}

		public bool RewardedAvailable
		{
			set{_rewardedVideoButton.SetActive(value);}
		}

		public int Promo
		{
			set{
				_promoBadge.SetActive(value > 0);
				// Example: 30 gives "-30%"; the text is written even when the badge is hidden.
				_promoValue.text = string.Format("-{0}%", value.ToString());
			}
		}
		
		private tk2dSprite _spriteTab;

		private bool _inFreeSection;
		/// <summary>
		/// Setting it keeps the animator's Free bool and the tab sprite in step; VStart and
		/// ACT_Paid select the paid side, ACT_Free the free side.
		/// </summary>
		private bool InFreeSection
		{
			set
			{
				_inFreeSection = value;
				_animator.SetBool("Free", _inFreeSection);
				_spriteTab.SetSprite(_inFreeSection ? shopTabFree : shopTabPaid);
			}
			get{return _inFreeSection;}
		}


		internal override void VAwake()
		{
			base.VAwake();

			_pricesFetched = false;
			_initialized = false;

			_promoBadge.SetActive(false);
		}
		
		protected override void VGetReferences()
		{
			base.VGetReferences();
			
			// Paths must match the prefab hierarchy, or Find returns null and GetComponent throws.
			_crystalsPackPrice = transform.Find("Paid/Crystals pack 1/Texts/Price").GetComponent<tk2dTextMesh>();
			_crystalsPackPrice2 = transform.Find("Paid/Crystals pack 2/Texts/Price").GetComponent<tk2dTextMesh>();
			_premiumPackPrice = transform.Find("Paid/Premium pack/Texts/Price").GetComponent<tk2dTextMesh>();
			_spriteTab = transform.Find("Tabs/Background").GetComponent<tk2dSprite>();
		}
		internal override void VStart()
		{
			base.VStart();

			InFreeSection = false;
		}

		private float _timer;

		internal override void VUpdate()
		{
			base.VUpdate();
			_timer += Time.deltaTime;

			// While the goods are resolved but some prices are missing, refreshes are spaced by at
			// least 0.1 seconds; in every other case the early return is skipped and the refresh
			// runs each frame the local store is initialized.
			if(_initialized && !_pricesFetched && _timer < 0.1f)
				return;

			_timer = 0;

			if(_localStoreInitialized)
			{
				SetPricesAndCurrencies();
			}
		}

		
		public void OnItemPurchased(string itemId)
		{
			// Only the premium pack changes this view on purchase; crystal packs and other ids
			// fall through.
			switch(itemId)
			{
			case "pack.premium":
				HasPremium = true;
				break;
			}
		}
		
		public void OnItemBought(string itemId)
		{
			switch(itemId)
			{
			case "pack.free.like":
				_freeLike.SetActive(false);
				break;
				
			case "pack.free.invite":
				_freeInvite.SetActive(false);
				break;
				
			case "pack.free.subscribe":
				_freeSubscription.SetActive(false);
				break;
				
			case "pack.free.follow":
				_freeFollow.SetActive(false);
				break;
				
			case "pack.free.watch":
				_freeTrailer.SetActive(false);
				break;
			}
		}
		
		public void InizializeGoods()
		{
			// SingleOrDefault gives null when an id is missing and throws if an id appears more
			// than once.
			_crystalsPackVCP = StoreInfo.CurrencyPacks.SingleOrDefault((VirtualCurrencyPack vg) => vg.ItemId == "pack.crystals.1");
			_crystalsPack2VCP = StoreInfo.CurrencyPacks.SingleOrDefault((VirtualCurrencyPack vg) => vg.ItemId == "pack.crystals.2");
			_premiumPackVG = StoreInfo.Goods.SingleOrDefault((VirtualGood vg) => vg.ItemId == "pack.premium");
			
			// True only when all three lookups succeeded; VUpdate reads it to decide whether to
			// throttle.
			_initialized = _crystalsPackVCP != null &&
				_crystalsPack2VCP != null &&
					_premiumPackVG != null;
		}
		
		/// <summary>
		/// Commit makes the tk2d mesh rebuild with the new string; ids other than the three packs
		/// are ignored.
		/// </summary>
		public void ChangePrice(string packId, string price)
		{
			switch(packId)
			{
			case "pack.crystals.1":
				_crystalsPackPrice.text = price;
				_crystalsPackPrice.Commit();
				break;
				
			case "pack.crystals.2":	
				_crystalsPackPrice2.text = price;
				_crystalsPackPrice2.Commit();
				break;
				
			case "pack.premium":
				_premiumPackPrice.text = price;
				_premiumPackPrice.Commit();
				break;
			}
		}
		
		private void SetPricesAndCurrencies()
		{
			string crystalsPackPrice = string.Empty;
			string crystalsPackPrice2 = string.Empty;
			string premiumPackPrice = string.Empty;
			
			// Each call returns true only when the store supplied a non-empty market price string;
			// otherwise a numeric fallback is shown.
			bool crystals = GetMarketPriceAndCurrency(_crystalsPackVCP, out crystalsPackPrice);
			bool crystals2 = GetMarketPriceAndCurrency(_crystalsPack2VCP, out crystalsPackPrice2);
			bool premium = GetMarketPriceAndCurrency(_premiumPackVG, out premiumPackPrice);
			
			ChangePrice(_crystalsPackVCP.ItemId, crystalsPackPrice);
			ChangePrice(_crystalsPack2VCP.ItemId, crystalsPackPrice2);
			ChangePrice(_premiumPackVG.ItemId, premiumPackPrice);
			
			// Once all three market strings are in, VUpdate stops throttling.
			_pricesFetched = crystals && crystals2 && premium;
		}
		
		private bool GetMarketPriceAndCurrency(PurchasableVirtualItem pvi, out string value)
		{
			PurchaseWithMarket pwm = pvi.PurchaseType as PurchaseWithMarket;
			
			if(pwm != null && !string.IsNullOrEmpty(pwm.MarketItem.MarketPriceAndCurrency))
			{
				value = SeparatePriceAndCurrency(pwm.MarketItem.MarketPriceAndCurrency);
				return true;
			}
			else
			{
				// Fallback: the numeric price with two decimals and a dot whatever the device
				// culture, e.g. 0.9 gives "0.90".
				value = pwm.MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture);
				return false;
			}
		}
		
		/// <summary>
		/// Rebuilds a market string as symbol, space, amount: non-digit, non-space characters
		/// before the first digit go to sb1, and every character from the first digit on goes to
		/// sb2. Example: "US$0.99" gives "US$ 0.99", while "1,99 €" leaves sb1 empty and the
		/// leading space is trimmed, giving "1,99 €".
		/// </summary>
		private string SeparatePriceAndCurrency(string input)
		{
			StringBuilder sb1 = new StringBuilder();
			StringBuilder sb2 = new StringBuilder();
			
			bool changed = false;
			
			foreach(char c in input)
			{
				if(!changed && !char.IsNumber(c) && !char.IsWhiteSpace(c))
				{
					sb1.Append(c);
				}
				
				if(char.IsNumber(c) || changed)
				{
					sb2.Append(c);
					changed = true;
				}
			}
			
			return string.Format("{0} {1}",sb1,sb2).Trim();
		}
		
		// ACTIONS
		
		void ACT_Back()
		{
			GVNavigationManager.GoTo(View.Main);
		}
		
		void ACT_Paid()
		{
			InFreeSection = false;
		}
		
		void ACT_Free()
		{
			InFreeSection = true;
		}
		
		void ACT_BuyCrystalsPack()
		{
			// Raised with the store item id; nothing happens when no one subscribes.
			if(OnBuyShopAction != null)
				OnBuyShopAction("pack.crystals.1");

		}
		
		void ACT_BuyCrystalsPack2()
		{
			if(OnBuyShopAction != null)
				OnBuyShopAction("pack.crystals.2");
		}
		
		void ACT_BuyPremium()
		{			
			if(OnBuyShopAction != null)
				OnBuyShopAction("pack.premium");
		}
		
		void ACT_LikeZalriro()
		{
			// Each free action sends its id, the same id OnItemBought later uses to hide that
			// offer.
			FreeShopActionEventArgs action = new FreeShopActionEventArgs("pack.free.like");
			OnFreeShopAction(action);
		}
		
		void ACT_Invite2Friends()
		{
			FreeShopActionEventArgs action = new FreeShopActionEventArgs("pack.free.invite");
			OnFreeShopAction(action);
		}
		
		void ACT_Follow()
		{
			FreeShopActionEventArgs action = new FreeShopActionEventArgs("pack.free.follow");
			OnFreeShopAction(action);
		}
		
		void ACT_Subscribe()
		{
			FreeShopActionEventArgs action = new FreeShopActionEventArgs("pack.free.subscribe");
			OnFreeShopAction(action);
		}
		
		void ACT_WatchTrailer()
		{
			FreeShopActionEventArgs action = new FreeShopActionEventArgs("pack.free.watch");
			OnFreeShopAction(action);
		}
		
		void ACT_ShowVideo()
		{
			OnShowAd();
		}
		
		//Events from Main
		private void OnFreeShopAction(FreeShopActionEventArgs args)
		{
			if (this.FreeShopAction != null)
			{
				this.FreeShopAction(this, args);
			}
		}

		private void OnShowAd()
		{
			if (this.ShowAd != null)
			{
				this.ShowAd(this, System.EventArgs.Empty);
			}
		}
	}
}
