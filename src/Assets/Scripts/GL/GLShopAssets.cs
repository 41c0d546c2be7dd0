/*
 * Defines the store catalog that the Soomla store loads: one crystal currency, two crystal packs
 * bought with real money, and a set of lifetime, single-use and equippable goods, most of them
 * priced in crystals. Each item is a public static field, built once when the class is first used.
 * The four Get methods wrap those same instances in new arrays on each call. Items refer to one
 * another only through item ID strings: every crystal price names "currency_crystal", and each
 * category lists the IDs of the goods it groups, so renaming an ID means editing every string that
 * repeats it.
 */
using System.Collections.Generic;

using UnityEngine;

using Soomla;
using Soomla.Store;
using JsonFx.Json;

namespace Zalriro.GameLogic {
	#region Assets

	/// <summary>
	/// Implements IStoreAssets, so the store reads the catalog through the Get methods, not by
	/// touching the static fields.
	/// </summary>
	public class GLShopAssets : IStoreAssets {
		
		/// <summary>
		/// Keeps no instance state; all data is in static fields, so every instance reports the
		/// same catalog.
		/// </summary>
		public GLShopAssets(){
		}

		public int GetVersion() {
			// Returns a constant, so the reported asset version stays 0 however the goods below
			// are changed.
			return 0;
		}

		/** Currencies **/
		public VirtualCurrency[] GetCurrencies() {
			// Has a single entry; its item ID is the one that every PurchaseWithVirtualItem price
			// below spends.
			return new VirtualCurrency[]{
				CRYSTAL_CURRENCY
			};
		}

        public VirtualGood[] GetGoods() {
			// Lists 38 goods: 5 free packs, the premium pack, 10 head, 6 mesosoma and 7 gaster
			// items, 6 bonuses and 3 level packs. Every ID named in the four categories has its
			// good in this array, and a good left out here is not handed to the store even if its
			// field exists.
			return new VirtualGood[]{
				FREE_LIKE,
				FREE_INVITE,
				FREE_FOLLOW,
				FREE_SUBSCRIBE,
				FREE_TRAILER,

				PACK_PREMIUM,

				EQUIP_ITEM_HEAD_EMPTY,
				EQUIP_ITEM_HEAD_HELMET,
				EQUIP_ITEM_HEAD_COSMONAUT_HELMET,
				EQUIP_ITEM_HEAD_WIG,
				EQUIP_ITEM_HEAD_STEAM_GLASSES,
				EQUIP_ITEM_HEAD_BATMAN,
				EQUIP_ITEM_HEAD_FEUILLE,
				EQUIP_ITEM_HEAD_ROUGE,
				EQUIP_ITEM_HEAD_PANDA,
				EQUIP_ITEM_HEAD_PREMIUM,

				EQUIP_ITEM_MESOSOMA_EMPTY,
				EQUIP_ITEM_MESOSOMA_JETPACK,
				EQUIP_ITEM_MESOSOMA_BATMAN,
				EQUIP_ITEM_MESOSOMA_FEUILLE,
				EQUIP_ITEM_MESOSOMA_ROUGE,
				EQUIP_ITEM_MESOSOMA_PANDA,

				EQUIP_ITEM_GASTER_EMPTY,
				EQUIP_ITEM_GASTER_CRYSTAL_WASHER,
				EQUIP_ITEM_GASTER_BATMAN,
				EQUIP_ITEM_GASTER_FEUILLE,
				EQUIP_ITEM_GASTER_ROUGE,
				EQUIP_ITEM_GASTER_PANDA,
				EQUIP_ITEM_GASTER_HONEYPOT,

				BONUS_FREEZE, 
				BONUS_PHEROMON, 
				BONUS_SHIELD, 
				BONUS_TOOLBOX,
                BONUS_REFILL_BAR,
                BONUS_FREECAM,

				LEVEL_BONUS_PACK_W1_1,
				LEVEL_BONUS_PACK_W1_2,
				LEVEL_BONUS_PACK_W1_3
			};
		}

		/** Virtual Currency Packs **/
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			// Currency packs are kept apart from goods, because each one turns a market purchase
			// into an amount of crystals rather than into an owned item.
			return new VirtualCurrencyPack[]{
				PACK_CRYSTALS_1,
				PACK_CRYSTALS_2
			};
		}

		/** Virtual Categories **/
		public VirtualCategory[] GetCategories() {
			// The four categories cover the 29 equippable and bonus goods (10 + 6 + 7 + 6); the
			// free packs, the premium pack and the level packs belong to none of them.
			return new VirtualCategory[]{
				HEAD_ITEMS_CATEGORY,
				MESOSOMA_ITEMS_CATEGORY,
				GASTER_ITEMS_CATEGORY,
				BONUSES_CATEGORY
			};
		}

		/// <summary>
		/// The ID "currency_crystal" has to match the string in every crystal price and the
		/// currency item ID of both currency packs.
		/// </summary>
		public static VirtualCurrency CRYSTAL_CURRENCY = new VirtualCurrency(
			"Crystal",												// Name
			"",														// Description
			"currency_crystal"										// Item ID
		);

		/** Free Packs */
		public static VirtualGood FREE_LIKE = new LifetimeVG(
			"Like Zalriro",															// Name
			"Pack to receive for liking the Facebook page",							// Description
			"pack.free.like",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 9999999)				// Purchase(Currency)
		);
		/// <summary>
		/// Like every free pack here, this is a LifetimeVG priced at 9999999 crystals. At the 2500
		/// crystals that PACK_CRYSTALS_2 gives, that is about 4000 market purchases, so normal
		/// crystal buying does not reach it.
		/// </summary>
		public static VirtualGood FREE_INVITE = new LifetimeVG(
			"Invite 2 friends",														// Name
			"Pack to receive for friends invite",									// Description
			"pack.free.invite",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 9999999)				// Purchase(Currency)
		);
		public static VirtualGood FREE_FOLLOW = new LifetimeVG(
			"Follow Zalriro",															// Name
			"Pack to receive for following on Twitter",								// Description
			"pack.free.follow",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 9999999)				// Purchase(Currency)
		);
		public static VirtualGood FREE_SUBSCRIBE = new LifetimeVG(
			"Subscribe to Zalriro",													// Name
			"Pack to receive for YouTube subscription",								// Description
			"pack.free.subscribe",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 9999999)				// Purchase(Currency)
		);
		/// <summary>
		/// The field name says trailer, but the item ID is "pack.free.watch", and lookups by ID
		/// must use that string.
		/// </summary>
		public static VirtualGood FREE_TRAILER = new LifetimeVG(
			"Watch the trailer",													// Name
			"Pack to receive for watching the trailer on YouTube",					// Description
			"pack.free.watch",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 9999999)				// Purchase(Currency)
		);

		/** Crystal Packs */
		public static VirtualCurrencyPack PACK_CRYSTALS_1 = new VirtualCurrencyPack(
			"Pack 1",																// Name
			"Simple pack with crystals",											// Description
			"pack.crystals.1",														// Item ID
			1000,																	// Currency amount
			"currency_crystal",														// Currency item ID
			new PurchaseWithMarket("pack.crystals.1", 1.0)							// Purchase(Market)
		);
		/// <summary>
		/// Gives 2500 crystals for a market price of 2.0, which is 1250 crystals per unit of price.
		/// PACK_CRYSTALS_1 gives 1000 crystals for 1.0, or 1000 per unit. In both packs the market
		/// product ID repeats the item ID.
		/// </summary>
		public static VirtualCurrencyPack PACK_CRYSTALS_2 = new VirtualCurrencyPack(
			"Pack 2",																// Name
			"Simple pack with crystals",											// Description
			"pack.crystals.2",														// Item ID
			2500,																	// Currency amount
			"currency_crystal",														// Currency item ID
			new PurchaseWithMarket("pack.crystals.2", 2.0)							// Purchase(Market)
		);

		/** Premium Pack */
		public static VirtualGood PACK_PREMIUM = new LifetimeVG(
			"Premium",																// Name
			"Premium pack",															// Description
			"pack.premium",															// Item ID
			new PurchaseWithMarket("pack.premium", 3.0)								// Purchase(Market)
		);

		/** Virtual Goods **/

		/** Bonus Freeze */
		public static VirtualGood BONUS_FREEZE = new SingleUseVG(
			"Bonus freeze",															// Name
			"Greeze",																// Description
			"bonus.freeze",															// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 10)						// Purchase(Currency)		
		);

		/** Bonus Shield */
		public static VirtualGood BONUS_SHIELD = new SingleUseVG(
			"Bonus shield",															// Name
			"Shield",																// Description
			"bonus.shield",															// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 45)						// Purchase(Currency)		
		);

		/** Bonus Pheromon */
		public static VirtualGood BONUS_PHEROMON = new SingleUseVG(
			"Bonus pheromon",														// Name
			"Pheromon",																// Description
			"bonus.pheromon",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 60)						// Purchase(Currency)		
		);

		/** Bonus Toolbox */
		public static VirtualGood BONUS_TOOLBOX = new SingleUseVG(
			"Bonus toolbox",														// Name
			"Toolbox",																// Description
			"bonus.toolbox",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 60)						// Purchase(Currency)		
		);

		/** Bonus Refill bar */
		public static VirtualGood BONUS_REFILL_BAR = new SingleUseVG(
			"Refill digging bar",													// Name
			"Digging bar",															// Description
			"bonus.refillBar",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 50)						// Purchase(Currency)		
		);

		/** Bonus Freecam */
		public static VirtualGood BONUS_FREECAM = new SingleUseVG(
			"Freecam",																// Name
			"Freecam",																// Description
			"bonus.freecam",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 30)						// Purchase(Currency)		
		);

		/** Head Items */
		public static VirtualGood EQUIP_ITEM_HEAD_EMPTY = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Empty",																// Name
			"Nude",																	// Description
			"customItem.head.empty",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 0)						// Purchase(Currency)
		);
		/// <summary>
		/// Costs 0 crystals, like the three "Empty" items, so buying it spends no currency. Its ID
		/// "customItem.helmet" lacks the "head" segment, and HEAD_ITEMS_CATEGORY lists it by that
		/// exact string.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_HEAD_HELMET = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Explorer",																// Name
			"Explorer",																// Description
			"customItem.helmet",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 0)						// Purchase(Currency)
		);
		/// <summary>
		/// Head, mesosoma and gaster pieces share one price ladder for matching sets: "Red" 500,
		/// "Coupe feuilles" 750, "Cephalotes atratus" 1000 and "Panda" 1500 crystals.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_HEAD_ROUGE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Red",																	// Name
			"Red",																	// Description
			"customItem.head.crematogaster",										// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 500)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_HEAD_FEUILLE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Coupe feuilles",														// Name
			"Cut cut cut",															// Description
			"customItem.head.tisserande",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 750)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_HEAD_BATMAN = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Cephalotes atratus",													// Name
			"Now you rock",															// Description
			"customItem.head.batman",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_HEAD_PANDA = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Panda",																// Name
			"Panda",																// Description
			"customItem.head.panda",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1500)					// Purchase(Currency)
		);
		/// <summary>
		/// Like the wig and the steam glasses, its ID has no "head" segment, so it belongs to the
		/// head slot only because HEAD_ITEMS_CATEGORY lists that string.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_HEAD_COSMONAUT_HELMET = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Cosmonaut helmet",														// Name
			"A beautiful cosmonaut helmet !",										// Description
			"customItem.cosmonautHelmet",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_HEAD_STEAM_GLASSES = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Steam glasses",														// Name
			"Glasses that make you see further",									// Description
			"customItem.steamGlasses",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1750)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_HEAD_WIG = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Wig",																	// Name
			"A beautiful einstein wig",												// Description
			"customItem.wig",														// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		/// <summary>
		/// Costs 99999 crystals, about 40 purchases of PACK_CRYSTALS_2 (99999 / 2500 ≈ 40). Unlike
		/// PACK_PREMIUM it is bought with crystals, not through the market.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_HEAD_PREMIUM = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Premium",																// Name
			"Premium",																// Description
			"customItem.head.premium",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 99999)					// Purchase(Currency)
		);

		/** Mesosoma Items */
		public static VirtualGood EQUIP_ITEM_MESOSOMA_EMPTY = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Empty",																// Name
			"Nude",																	// Description
			"customItem.mesosoma.empty",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 0)						// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_MESOSOMA_ROUGE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Red",																	// Name
			"Red",																	// Description
			"customItem.mesosoma.crematogaster",									// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 500)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_MESOSOMA_FEUILLE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Coupe feuilles",														// Name
			"Cut cut cut",															// Description
			"customItem.mesosoma.tisserande",										// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 750)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_MESOSOMA_BATMAN = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Cephalotes atratus",													// Name
			"Now you rock",															// Description
			"customItem.mesosoma.batman",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_MESOSOMA_PANDA = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Panda",																// Name
			"Panda",																// Description
			"customItem.mesosoma.panda",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1500)					// Purchase(Currency)
		);
		/// <summary>
		/// Costs 1250, which falls between the 1000 and 1500 tiers of the matching sets. Its ID
		/// "customItem.jetpack" is tied to the mesosoma slot only by the string in
		/// MESOSOMA_ITEMS_CATEGORY.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_MESOSOMA_JETPACK = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Jetpack",																// Name
			"I believe I can fly",													// Description
			"customItem.jetpack",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1250)					// Purchase(Currency)
		);

		/** Gaster Items */
		public static VirtualGood EQUIP_ITEM_GASTER_EMPTY = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Empty",																// Name
			"Nude",																	// Description
			"customItem.gaster.empty",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 0)						// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_GASTER_ROUGE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Red",																	// Name
			"Red",																	// Description
			"customItem.gaster.crematogaster",										// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 500)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_GASTER_FEUILLE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Coupe feuilles",														// Name
			"Cut cut cut",															// Description
			"customItem.gaster.tisserande",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 750)					// Purchase(Currency)
		);
		/// <summary>
		/// Costs 1000 crystals, the same as the "Cephalotes atratus" gaster piece.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_GASTER_HONEYPOT = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Honeypot",																// Name
			"Honeypot",																// Description
			"customItem.gaster.honeypot",											// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_GASTER_BATMAN = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Cephalotes atratus",													// Name
			"Now you rock",															// Description
			"customItem.gaster.batman",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1000)					// Purchase(Currency)
		);
		public static VirtualGood EQUIP_ITEM_GASTER_PANDA = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Panda",																// Name
			"Panda",																// Description
			"customItem.gaster.panda",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1500)					// Purchase(Currency)
		);
		/// <summary>
		/// The ID is spelled "customItem.cristalWasher", and GASTER_ITEMS_CATEGORY repeats that
		/// spelling; both must change together.
		/// </summary>
		public static VirtualGood EQUIP_ITEM_GASTER_CRYSTAL_WASHER = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,									// Equipping model
			"Crystal washer",														// Name
			"I believe I can fly",													// Description
			"customItem.cristalWasher",												// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 750)					// Purchase(Currency)
		);

		/** Level Bonus Packs */
		public static VirtualGood LEVEL_BONUS_PACK_W1_1 = new LifetimeVG(
			"Level bonus pack 1",													// Name
			"",																		// Description
			"levelbonus.w1.pack1",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 900)					// Purchase(Currency)
		);
		/// <summary>
		/// The level packs are LifetimeVGs with empty descriptions, priced 900, 1200 and 1400
		/// crystals from pack 1 to pack 3. As lifetime goods, each is owned at most once.
		/// </summary>
		public static VirtualGood LEVEL_BONUS_PACK_W1_2 = new LifetimeVG(
			"Level bonus pack 2",													// Name
			"",																		// Description
			"levelbonus.w1.pack2",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1200)					// Purchase(Currency)
		);
		public static VirtualGood LEVEL_BONUS_PACK_W1_3 = new LifetimeVG(
			"Level bonus pack 3",													// Name
			"",																		// Description
			"levelbonus.w1.pack3",													// Item ID
			new PurchaseWithVirtualItem("currency_crystal", 1400)					// Purchase(Currency)
		);

		/** Virtual Categories **/
		public static VirtualCategory HEAD_ITEMS_CATEGORY = new VirtualCategory(
			"Head items",															// Name
			new List<string>(new string[] {											// Item IDs
				"customItem.head.empty",
				"customItem.cosmonautHelmet",
				"customItem.wig",
				"customItem.steamGlasses",
				"customItem.head.batman",
				"customItem.head.tisserande",
				"customItem.head.crematogaster",
				"customItem.head.panda",
				"customItem.head.premium",
				"customItem.helmet"
			})
		);

		/// <summary>
		/// With EquippingModel.CATEGORY, equipping a good unequips any other equipped good in the
		/// same category. These three body-slot lists therefore decide which items replace each
		/// other, and each one starts with its slot's "Empty" item.
		/// </summary>
		public static VirtualCategory MESOSOMA_ITEMS_CATEGORY = new VirtualCategory(
			"Mesosoma items",														// Name
			new List<string>(new string[] {											// Item IDs
				"customItem.mesosoma.empty",
				"customItem.jetpack",
				"customItem.mesosoma.batman",
				"customItem.mesosoma.tisserande",
				"customItem.mesosoma.crematogaster",
				"customItem.mesosoma.panda"
			})
		);

		public static VirtualCategory GASTER_ITEMS_CATEGORY = new VirtualCategory(
			"Gaster items",															// Name
			new List<string>(new string[] {											// Item IDs
				"customItem.gaster.empty",
				"customItem.cristalWasher",
				"customItem.gaster.batman",
				"customItem.gaster.tisserande",
				"customItem.gaster.crematogaster",
				"customItem.gaster.panda",
				"customItem.gaster.honeypot"
			})
		);

		/// <summary>
		/// Groups the six SingleUseVG bonuses, priced at 10 (freeze), 45 (shield), 60 (pheromon),
		/// 60 (toolbox), 50 (refill bar) and 30 (freecam) crystals, where each purchase adds one
		/// unit. These goods are not equippable, so this category only groups them.
		/// </summary>
		public static VirtualCategory BONUSES_CATEGORY = new VirtualCategory(
			"Bonuses",																// Name
			new List<string>(new string[] {											// Item IDs							
				"bonus.freeze",
				"bonus.pheromon",
				"bonus.shield",
				"bonus.toolbox",
				"bonus.refillBar",
				"bonus.freecam"
			})
		);

	}
	#endregion
}
