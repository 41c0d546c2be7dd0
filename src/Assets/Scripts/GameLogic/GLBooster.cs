/*
 * Turns an equipped item's id into gameplay changes. ApplyModifier looks the id up in a fixed
 * table and assigns values through write-only properties, each of which pushes its value onto a
 * shared singleton: the hero, the terrain, the rewards or the in-game store. Each id is applied at
 * most once per instance, tracked in _appliedItems, which VAwake must create before any call. The
 * two price reducers read the current store price first, so reductions from several items stack on
 * whatever price is already set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lib.GameEngine.States;
using Lib.InGame.Collectables;
using Soomla.Store;

namespace Zalriro.GameLogic{

    // GLBooster applies item's modifier to our world
    public class GLBooster : GameBehaviour
    {

        /// <summary>
        /// Write-only pass-throughs: each setter below stores nothing on this object and only
        /// assigns to a singleton, so every assignment takes effect at once and nothing here can be
        /// read back.
        /// </summary>
        private float AddSpeed {
            set {
                GLHero.instance.AddSpeed = value;
            }
        }

        private float AddResistance {
            set {
                GLHero.instance.AddResistance = value;
            }
        }

        private float MultCollectZone {
            set {
                GLHero.instance.CollectorsZoneMultiplier = value;
            }
        }

        private float MultDiggingPower {
            set {
                // The terrain takes the inverse as its gauge coefficient: a power of 1.1 gives
                // about 0.909, so stronger digging lowers the coefficient; a value of zero gives
                // positive infinity under float division rather than an exception.
                GLTerrain.instance.JaugeCoeffMult = 1 / value;
            }
        }

        private int AddCrystalsPerHighscore {
            set {
                GLRewards.instance.HighscoreAdd = value;
            }
        }

        private int AddCrystalsPerLarva {
            set {
                GLRewards.instance.PerLarvaAdd = value;
            }
        }

        private int AddCrystalsPerCompletion {
            set {
                GLRewards.instance.Completion3Add = value;
            }
        }

        private int AddCrystalsPerVictory {
            set {
                GLRewards.instance.BaseAdd = value;
            }
        }

        private float AddShieldDuration {
            set {
                GLHero.instance.ShieldDurationAdd = value;
            }
        }

        private int ReduceDiggingBarCostBy {
            set {
                // Subtracts from the live price and floors at zero: a price of 20 reduced by 15
                // becomes 5, and a price of 10 reduced by 15 becomes 0. If the price lookup fails
                // it returns 0, so the new price is also 0.
                int newMedicinePrice = Mathf.Clamp(GetVirtualPricePriceOfSingleUseVG("bonus.refillBar") - value, 0, int.MaxValue);

                GLStore.InGameInstance.ChangeItemPrice("bonus.refillBar", newMedicinePrice);
            }
        }

        private int ReducePreviewCostBy {
            set {
                // Same rule as the digging bar: a preview price of 12 reduced by 9 becomes 3, and
                // two items that each cut the price both apply, one after the other.
                int newMedicinePrice = Mathf.Clamp(GetVirtualPricePriceOfSingleUseVG("bonus.freecam") - value, 0, int.MaxValue);
                
                GLStore.InGameInstance.ChangeItemPrice("bonus.freecam", newMedicinePrice);
            }
        }

		private int FreeDiggingBar {
			set {
				// The assigned number is ignored; every assignment grants exactly one digging bar.
				GLStore.InGameInstance.GiveADiggingBar();
			}
		}


		// iList to remember which item has been applied
		private IList<String> _appliedItems;

		internal override void VAwake() {
            base.VAwake();
            _appliedItems = new List<string>();
        }

        /// <summary>
        /// Applies the modifier to our game world.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        internal void ApplyModifier(String itemId) {
            // Repeat ids return early, except the premium head, which passes every time, so each
            // call with it grants another free digging bar.
            if (_appliedItems.Contains(itemId) && itemId != "customItem.head.premium")
                return;

            // Recorded before the switch, so the empty slots and any id the switch does not list
            // are also marked as applied.
            _appliedItems.Add(itemId);

            switch (itemId) {
                case "customItem.head.empty":
                    break;
                // ---- Heads -----
                case "customItem.cosmonautHelmet":
                    AddShieldDuration = 3f;
                    break;
                case "customItem.wig":
                    break;
                case "customItem.steamGlasses":
                    ReducePreviewCostBy = 5;
                    break;
                // ---- Heads ants-----
                case "customItem.head.crematogaster":
                    ReducePreviewCostBy = 10;
                    break;
                case "customItem.head.tisserande":
                    AddShieldDuration = 2f;
                    break;
                case "customItem.head.batman":
                    ReduceDiggingBarCostBy = 10;
                    break;
                case "customItem.head.panda":
                    ReduceDiggingBarCostBy = 15;
                    ReducePreviewCostBy = 9;
                    break;
				case "customItem.head.premium":
					FreeDiggingBar = 1;
					break;
                // ---- Mesosomas -----
                case "customItem.mesosoma.empty":
                    break;
                case "customItem.mesosoma.batman":
                    AddResistance = 0.8f;
                    break;
                case "customItem.mesosoma.tisserande":
                    AddSpeed = 0.1f;
                    break;
                case "customItem.mesosoma.crematogaster":
                    MultCollectZone = 1.5f; // 50% bigger
                    break;
                case "customItem.mesosoma.panda":
                    MultDiggingPower = 1.1f; // 10% better
                    break;
                // ---- Other -----
                case "customItem.jetpack":
                    AddSpeed = 0.2f;
                    break;
                // ---- Gaster -----
                case "customItem.gaster.empty":
                    break;
                case "customItem.gaster.batman":
                    AddCrystalsPerLarva = 1;
                    break;
                case "customItem.gaster.tisserande":
                    AddCrystalsPerCompletion = 5;
                    break;
                case "customItem.gaster.crematogaster":
                    AddCrystalsPerHighscore = 5;
                    break;
                case "customItem.gaster.panda":
                    AddCrystalsPerVictory = 10;
                    break;
                case "customItem.gaster.honeypot":
                    AddCrystalsPerVictory = 5;
                    break;
                case "customItem.cristalWasher":
                    AddCrystalsPerHighscore = 10;
                    break;
            }
        }

        /// <summary>
        /// Gets the virtual currency price of the single use item whose id is itemId.
        /// </summary>
        /// <returns>The price, or 0 if it could not be read.</returns>
        /// <param name="itemId">Item identifier.</param>
        private int GetVirtualPricePriceOfSingleUseVG(String itemId) {
            PurchaseWithVirtualItem purchaseType;

            // Any exception from the lookup or from either cast, such as an item that is not a
            // single-use good or is not bought with a virtual item, is logged and turns into a
            // price of 0.
            try {
                VirtualItem virtualItem = StoreInfo.GetItemByItemId(itemId);
                SingleUseVG currentItemSingleUse = (SingleUseVG)virtualItem;
                purchaseType = (PurchaseWithVirtualItem)currentItemSingleUse.PurchaseType;
            } catch (Exception e) {
                Debug.LogWarningFormat("Something went wrong when trying to get the current price of item {0}. Exception message: {1}.", itemId, e.Message);
                return 0;
            }

            return purchaseType.Amount;
        }
    }
}
