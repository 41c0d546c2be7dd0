/*
 * Wraps the Soomla store in one scene-wide instance and exposes it through two interfaces. It
 * turns Soomla's static store events into this class's own events for menu and in-game code.
 * Startup runs Awake (singleton check), then VAwake (subscribes to Soomla and data-manager
 * events), then VStart, which either reports an already-initialized store at once or initializes
 * Soomla so that onSoomlaStoreInitialized does that reporting later. Purchases, gifts and equips
 * go through StoreInventory, and owned goods are copied into the player model before each save.
 * When remote data loads, the local inventory and crystal balance are reset to match the saved
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Lib.GameEngine.States;
using Soomla;
using Soomla.Store;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zalriro.GameLogic
{
    public class GLStore : GameBehaviour, IGLIngameStore,IGLMenuStore
    {
        public event EventHandler<LocalStoreInitializedEventArgs> LocalStoreInitialized;
        public event OnInsufficientFundsHandler OnInsufficientFunds = null;
        public event OnVirtualItemPurchasedHandler OnVirtualItemPurchased = null;
        public event OnMarketItemPurchasedHandler OnMarketItemPurchased = null;
        public event OnItemEquippedHandler OnItemEquipped = null;
        public event OnCurrencyAmountChangedHandler OnCurrencyAmountChanged = null;
        public event OnItemPriceChangedHandler OnItemPriceChanged = null;              

        public bool IsStoreInitialized
        {
            get { return SoomlaStore.Initialized; }
        }

        public static int CurrencyBalance = 0;
		public static List<VirtualCurrency> VirtualCurrencies;
		public static GLShopEventHandler handler= null;
        /// <summary>
        /// Set by GiveADiggingBar while the refill bar costs 0; the next refill bar purchase clears
        /// it and restores the price.
        /// </summary>
        private bool _freeDiggingBar;
		private static GLStore m_instance;

        /// <summary>
        /// Both properties return the same instance stored in Awake, and their setters do nothing.
        /// </summary>
        public static IGLMenuStore MenuInstance { get { return m_instance; } private set {}}
		public static IGLIngameStore InGameInstance { get { return m_instance; } private set {} }

		internal void Awake()
		{
            // A duplicate instance clears the three Soomla event delegates and every subscriber of
            // the existing instance's events except OnItemPriceChanged. It then destroys only this
            // component, not its GameObject.
            if (m_instance != null)
            {
                StoreEvents.OnItemPurchased = null;
                StoreEvents.OnGoodEquipped = null;
                StoreEvents.OnCurrencyBalanceChanged = null;
                m_instance.LocalStoreInitialized = null;
                m_instance.OnInsufficientFunds = null;
                m_instance.OnVirtualItemPurchased = null;
                m_instance.OnMarketItemPurchased = null;
                m_instance.OnItemEquipped = null;
                m_instance.OnCurrencyAmountChanged = null;
                DestroyImmediate(this);
				return;
			}
			m_instance = this;
		}

		internal override void VAwake()
		{
			base.VAwake ();
		    _freeDiggingBar = false;
            // OnSoomlaStoreInitialized fires after SoomlaStore.Initialize in VStart, so the
            // handlers must already be attached here.
            StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		    // OnBeforeSavingData snapshots owned goods into the model, and ICloudDataLoaded
		    // rebuilds the inventory from loaded data.
		    GDDataManager.instance.BeforeSavingData += OnBeforeSavingData;
		    GDDataManager.instance.RemoteDataLoaded += ICloudDataLoaded;
		}
			

        internal override void VStart()
		{
			base.VStart ();
			// The already-initialized path raises the same notifications as
			// onSoomlaStoreInitialized but does not call GiveDefaultItems.
			if (SoomlaStore.Initialized)
			{
				// An amount added of 0 marks this as a report of the current balance rather than a
				// change.
				if (OnCurrencyAmountChanged != null)
					OnCurrencyAmountChanged(GetAmountCrystals(),0);
				OnLocalStoreInitialized(GetInitializedArgs());
				GetEquippedItems();
			}
			else
			{
				handler= new GLShopEventHandler();
				SoomlaStore.Initialize (new GLShopAssets());
			}
		}

		/// <summary>
		/// Caches the currencies, makes sure each body category has something equipped, then raises
		/// the balance, init and equipped-item notifications.
		/// </summary>
		internal void onSoomlaStoreInitialized()
		{
			VirtualCurrencies = StoreInfo.Currencies;
			GiveDefaultItems ();
			if (OnCurrencyAmountChanged != null) {
				OnCurrencyAmountChanged(GetAmountCrystals(), 0);
			}
			OnLocalStoreInitialized(GetInitializedArgs())	;
			GetEquippedItems();
		}

	    private void ICloudDataLoaded(object sender, EventArgs e)
	    {
            GiveSavedItems();
        }

        /// <summary>
        /// Writes every Soomla balance change into the player model, so the next save holds it,
        /// then forwards the new balance and the delta.
        /// </summary>
        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency,int balance,int amountAdded)
		{
			GDDataManager.ModelGame.player.currencyBalance = balance;
			if (OnCurrencyAmountChanged != null) {
				OnCurrencyAmountChanged(balance,amountAdded);
			}


		}

		/// <summary>
		/// Crystal purchases pass their price to OnItemBoughtHandler, and market purchases grant
		/// pack contents; any other purchase type is ignored.
		/// </summary>
		public void onItemPurchased(PurchasableVirtualItem pvi,string payload)
		{
			if(pvi.PurchaseType is PurchaseWithVirtualItem)
			{
				int price = (pvi.PurchaseType as PurchaseWithVirtualItem).Amount;
				OnItemBoughtHandler(pvi.ItemId, price);
			}
			else if(pvi.PurchaseType is PurchaseWithMarket)
			{
				// The whole market branch, including granting contents in OnMarketItemBought and
				// saving, runs only when OnMarketItemPurchased has a subscriber.
				if(OnMarketItemPurchased != null)
				{
					MarketItem market = (pvi.PurchaseType as PurchaseWithMarket).MarketItem;
					OnMarketItemBought(pvi.ItemId);
					OnMarketItemPurchased(pvi.ItemId,(decimal)market.Price, market.MarketCurrencyCode);
				}
			}

		}

		public void onGoodEquipped(EquippableVG good)
		{
            ModelCustomItem model = GetCustomItemModel(good.ItemId);
			if (OnItemEquipped != null) {
                // Passes true here, whereas GetEquippedItems passes false when it reports the
                // startup state.
                OnItemEquipped(good.ItemId, model.SpriteIngame, model.SpriteMenu, StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name, true);
			}
		}

        /// <summary>
        /// Does nothing while that power-up is active. Ids 2 and 3 are also skipped while the hero
        /// is teleporting, ids outside 0 to 5 do nothing, and BuyItem's result is discarded.
        /// </summary>
        public void BuyBonus(int bonusId)
        {
            bool isActive = GLHero.instance.IsPowerupActive(bonusId);
            if (isActive) {
                return;
            }


            switch (bonusId)
			{
				case 0:
					BuyItem("bonus.freeze");
                    break;
				case 3:
				    if (!GLHero.instance.Teleporting)
				    {
				        BuyItem("bonus.pheromon");
				        
				    }
					
					break;
				case 1:
					BuyItem("bonus.shield");
					break;
				case 2:
                    if (!GLHero.instance.Teleporting)
                        BuyItem("bonus.toolbox");
					break;
				case 4:
					BuyItem("bonus.refillBar");
					break;
				case 5:
					BuyItem("bonus.freecam");
					break;
			}

        }

        /// <summary>
        /// Returns false and raises OnInsufficientFunds for any exception, not only
        /// InsufficientFundsException.
        /// </summary>
        public bool BuyItem(string itemId)
        {
            bool purchased;
			try
			{
				StoreInventory.BuyItem(itemId);
                purchased = true;
			}
			catch (InsufficientFundsException e){
				Debug.LogWarning(e.Message);
                purchased = false;
				if (OnInsufficientFunds != null)
					OnInsufficientFunds();
			}
			catch(Exception e)
			{
				Debug.LogWarning(e.Message);
			    purchased = false;
                if(OnInsufficientFunds != null)
                    OnInsufficientFunds();
			} 
            return purchased;
			
			
        }

        /// <summary>
        /// Grants a free-action pack only if it is not owned yet. The invite pack adds 150 crystals
        /// and any other id adds 50, so 200 crystals become 250 for a like. The price of -1 marks
        /// it as free for OnItemBoughtHandler.
        /// </summary>
        public void DoFreeAction(string storeId)
        {
            if(HasGood(storeId))
                return;
            GiveItem(storeId, 1);
            if (storeId == "pack.free.invite")
            {
                GiveCrystals(150);
            }
            else
            {
                GiveCrystals(50);
            }
            OnItemBoughtHandler(storeId,-1);
            
        }

        /// <summary>
        /// Returns false instead of throwing when the item is unknown, not owned, or equipping
        /// fails for any other reason.
        /// </summary>
        public bool EquipItem(string itemId)
        {
            bool equipped = false;
			try
			{
				StoreInventory.EquipVirtualGood (itemId);
                equipped = true;
			}
			catch (VirtualItemNotFoundException ex)
			{
				Debug.Log(ex.Message);
			}
			catch (NotEnoughGoodsException ex)
			{
				Debug.Log(ex.Message);
			}
			catch (Exception ex)
			{
				Debug.Log(ex.Message);
            }
            return equipped;
        }

	    private void OnItemBoughtHandler(string itemId, int priceInCrystals)
	    {
	        if (OnVirtualItemPurchased != null)
	        {
	            OnVirtualItemPurchased(itemId,priceInCrystals);
            }

	        // Example: after GiveADiggingBar the refill bar costs 0, and buying it here clears the
	        // flag and sets the price back to 50, so only one bar is free.
	        if (itemId == "bonus.refillBar" && _freeDiggingBar)
	        {
	            _freeDiggingBar = false;
	            ChangeItemPrice("bonus.refillBar", 50);
	        }

            GDDataManager.SaveGameData();
	    }

	    /// <summary>
	    /// Only the premium pack has contents: 3000 crystals, the premium head item and three
	    /// level-bonus packs. Any other market id only saves.
	    /// </summary>
	    private void OnMarketItemBought(string itemId)
	    {
	        switch (itemId)
	        {
	            case "pack.premium":
	                GiveCrystals(3000);
	                GiveItem("customItem.head.premium",1);
	                GiveItem("levelbonus.w1.pack1",1);
	                GiveItem("levelbonus.w1.pack2", 1);
	                GiveItem("levelbonus.w1.pack3", 1);
	                break;
	        }
            GDDataManager.SaveGameData();
        }

	    public void GiveADiggingBar()
	    {
            ChangeItemPrice("bonus.refillBar", 0);
	        _freeDiggingBar = true;
	    }

		/// <summary>
		/// Unknown ids only log a warning, and other exceptions propagate.
		/// </summary>
		public  void GiveItem(string itemId,int amount=1)
		{
			try{
				StoreInventory.GiveItem(itemId,amount);
			}
			catch (VirtualItemNotFoundException){
				GameManager.instance.LogWarning("Item not found.",this);
			}
		}

		/// <summary>
		/// For each body category with nothing equipped, gives the empty item if it is not owned
		/// and equips it. Each category then has an item equipped, provided equipping succeeds.
		/// </summary>
		private void GiveDefaultItems()
		{
			if (GetItemEquippedInCategory (GLShopAssets.HEAD_ITEMS_CATEGORY) == null) {
                if (!HasGood("customItem.head.empty")) {
                    GiveItem("customItem.head.empty", 1);
                }
                EquipItem ("customItem.head.empty");
			}

			if (GetItemEquippedInCategory (GLShopAssets.MESOSOMA_ITEMS_CATEGORY) == null) {
                if (!HasGood("customItem.mesosoma.empty"))
                {
                    GiveItem("customItem.mesosoma.empty", 1);
                }
                EquipItem ("customItem.mesosoma.empty");
			}

			if (GetItemEquippedInCategory (GLShopAssets.GASTER_ITEMS_CATEGORY) == null) {
                if (!HasGood("customItem.gaster.empty"))
                {
                    GiveItem("customItem.gaster.empty", 1);
                }
                EquipItem ("customItem.gaster.empty");
			}				
		}

        /// <summary>
        /// Rebuilds the inventory from the loaded save. The empty items are given and equipped
        /// first, then each good's balance is taken down by 999999, and only the saved ids are
        /// given back, one each.
        /// </summary>
        private void GiveSavedItems()
        {
            ModelGame game = GDDataManager.ModelGame;

            GiveItem("customItem.head.empty", 1);
            GiveItem("customItem.mesosoma.empty", 1);
            GiveItem("customItem.gaster.empty", 1);
            EquipItem("customItem.head.empty");
            EquipItem("customItem.mesosoma.empty");
            EquipItem("customItem.gaster.empty");
            GiveDefaultItems();
            string[] itemsBought = game.player.itemsBought;
            foreach (var item in StoreInfo.Goods)
            {
                StoreInventory.TakeItem(item.ItemId, 999999);
            }

            foreach (var item in itemsBought)
            {
                GiveItem(item, 1);
            }
            int currentCrystals = GetAmountCrystals();
            // Read before the take, because onCurrencyBalanceChanged writes Soomla balance changes
            // into this same field. Example: current 500 and saved 120 means take 500, then give
            // 120.
            int savedCrystal = game.player.currencyBalance;
            StoreInventory.TakeItem("currency_crystal", currentCrystals);
            GiveCrystals(savedCrystal);
            // SingleOrDefault throws if world 1 or level 109 appears more than once. A succeeded
            // level 109 writes a fixed PlayerPrefs entry.
            World w = game.worlds.SingleOrDefault(w1 => w1.number == 1);
            if (w != null)
            {
                Level l = w.levels.SingleOrDefault(l1 => l1.levelId == "109");
                if (l != null && l.succeed)
                {
                    PlayerPrefs.SetString("06f6d60830ca421c95d86f5073a8e940", "6583e1342e7171de626b7ce8de0a0d10");
                }
            }
        }

	    /// <summary>
	    /// Reports each body category's equipped item, skipping any category that has nothing
	    /// equipped.
	    /// </summary>
	    private void GetEquippedItems()
	    {
			string head = MenuInstance.GetItemEquippedInCategory(GLShopAssets.HEAD_ITEMS_CATEGORY);
			string mesosoma = MenuInstance.GetItemEquippedInCategory(GLShopAssets.MESOSOMA_ITEMS_CATEGORY);
			string gaster = MenuInstance.GetItemEquippedInCategory(GLShopAssets.GASTER_ITEMS_CATEGORY);
			if (head != null)
			{
                ModelCustomItem model = GetCustomItemModel(head);
				if (OnItemEquipped != null)
				{
                    OnItemEquipped(head, model.SpriteIngame, model.SpriteMenu, GLShopAssets.HEAD_ITEMS_CATEGORY.Name, false);
                }
			}
			if (mesosoma != null)
			{
                ModelCustomItem model = GetCustomItemModel(mesosoma);
				if (OnItemEquipped != null)
				{
                    OnItemEquipped(mesosoma, model.SpriteIngame, model.SpriteMenu, GLShopAssets.MESOSOMA_ITEMS_CATEGORY.Name, false);
                }
			}
			if (gaster != null)
			{
                ModelCustomItem model = GetCustomItemModel(gaster);
				if (OnItemEquipped != null)
				{
                    OnItemEquipped(gaster, model.SpriteIngame, model.SpriteMenu, GLShopAssets.GASTER_ITEMS_CATEGORY.Name, false);
                }
			}
		}

	    /// <summary>
	    /// An unknown currency id is only logged.
	    /// </summary>
	    public  void GiveCrystals(int amount)
	    {
	        try
	        {
	            StoreInventory.GiveItem("currency_crystal", amount);
	        }
	        catch (VirtualItemNotFoundException ex)
	        {
	            SoomlaUtils.LogDebug("SOOMLA ExampleEventHandler", ex.Message);
	        }
	    }

        /// <summary>
        /// Replaces the item's purchase type with a crystal price and saves the item. The item must
        /// be a SingleUseVG, or itemVG is null and the assignment throws. The new purchase type
        /// needs AssociatedItem so that it refers back to the good it buys.
        /// </summary>
        public  void ChangeItemPrice(string itemId, int price)
        {
			VirtualItem item = StoreInfo.GetItemByItemId (itemId);
			SingleUseVG itemVG = item as SingleUseVG;
			itemVG.PurchaseType =
				new PurchaseWithVirtualItem ("currency_crystal", price);
			itemVG.PurchaseType.AssociatedItem = itemVG;
			itemVG.Save(true);
            if (OnItemPriceChanged != null)
            {
                OnItemPriceChanged(itemId, price);
            }
		}

	    public bool HasGood(string itemId)
	    {
	        // Owned means a balance above zero.
	        return StoreInventory.GetItemBalance(itemId) > 0;
	    }

        private LocalStoreInitializedEventArgs GetInitializedArgs()
	    {
	        LocalStoreInitializedEventArgs args =
	            new LocalStoreInitializedEventArgs(HasGood("pack.premium"), GetFreeActionsDone());
            return args;
	    }

	    /// <summary>
	    /// Lists the owned free-action packs in StoreInfo.Goods order. An id that is absent from
	    /// Goods is never listed.
	    /// </summary>
	    private IList<string> GetFreeActionsDone()
	    {
	        IList<string> freeGoods = new List<string>();
            string[] freeItems = new[] {"pack.free.like","pack.free.invite","pack.free.subscribe","pack.free.follow","pack.free.watch"};
            foreach (VirtualGood vg in StoreInfo.Goods)
            {
                if (freeItems.Contains(vg.ItemId) && HasGood(vg.ItemId))
                {
                    freeGoods.Add(vg.ItemId);
                }
            }
	        return freeGoods;
	    }

        public  int GetAmountCrystals()
        {
            return StoreInventory.GetItemBalance("currency_crystal");
        }

        /// <summary>
        /// Returns the first equipped good in the category's list order, or null if none is
        /// equipped.
        /// </summary>
        public string GetItemEquippedInCategory(VirtualCategory category)
        {
            string equipedItemId = null;
            for (int i = 0; i < category.GoodItemIds.Count; i++)
            {
                if (StoreInventory.IsVirtualGoodEquipped(category.GoodItemIds[i]))
                {
                    equipedItemId = category.GoodItemIds[i];
                    break;
                }
            }
            return equipedItemId;
        }

	    /// <summary>
	    /// True when the id is in any of the three body categories, and Union drops duplicate ids.
	    /// </summary>
	    public bool IsEquippableItem(string id)
	    {
            bool isEquipable = false;
	        VirtualCategory head = GLShopAssets.HEAD_ITEMS_CATEGORY;
            VirtualCategory mesosoma = GLShopAssets.MESOSOMA_ITEMS_CATEGORY;
            VirtualCategory gaster = GLShopAssets.GASTER_ITEMS_CATEGORY;
	        List<string> allEquipable =
	            head.GoodItemIds.Union(mesosoma.GoodItemIds.Union(gaster.GoodItemIds).ToList()).ToList();
	        for (int i = 0; i < allEquipable.Count; i++)
	        {
	            if (allEquipable[i].Equals(id))
	            {
	                isEquipable = true;
	                break;
	            }
	        }
	        return isEquipable;
	    }

	    public bool IsBonus(string bonusId)
	    {
	        bool isBonus = false;
	        VirtualCategory bonuses = GLShopAssets.BONUSES_CATEGORY;
	        for (int i = 0; i < bonuses.GoodItemIds.Count; i++)
	        {
	            if (bonuses.GoodItemIds[i].Equals(bonusId))
	            {
	                isBonus = true;
	                break;
	            }
	        }
	        return isBonus;
	    }

	    /// <summary>
	    /// Reads from the level's game data while a level state exists, and from the saved game
	    /// model otherwise.
	    /// </summary>
	    public ModelCustomItem GetCustomItemModel(string ItemId)
	    {
		    if (GLLevelStates.instance != null)
		    {
                return GLLevelStates.instance.GameData.GetItem(ItemId);
            }
		    return GDDataManager.ModelGame.GetItem(ItemId);
        }

	    public List<VirtualGood> GetVirtualGoods()
	    {
	        return StoreInfo.Goods;
	    }

        /// <summary>
        /// Overwrites the saved list with every good whose balance is above zero, including the
        /// default empty items.
        /// </summary>
        private void OnBeforeSavingData(object sender, EventArgs e)
        {
            List<string> itemBoughtList = new List<string>();
            for (int j = 0; j < StoreInfo.Goods.Count; j++)
            {
                string boughtItem = StoreInfo.Goods[j].ItemId;
                if (HasGood(boughtItem))
                {
                    itemBoughtList.Add(StoreInfo.Goods[j].ItemId);
                }
            }
            GDDataManager.ModelGame.player.ItemBoughtList = itemBoughtList;
	    }

	    private void OnLocalStoreInitialized(LocalStoreInitializedEventArgs args)
	    {
	        // Copies the delegate so that an unsubscribe between the null check and the call
	        // cannot null it.
	        var handler = LocalStoreInitialized;
	        if (handler != null) handler(this, args);
	    }
    }
}
