/*
 * Detail panel for a customization item. Assigning Model sets the title, subtitle and bonus keys
 * from the item id. It then picks the info panels, the button label and the button sprite from the
 * item's store ownership, its equipped state and its price.
 */
using UnityEngine;
using Zalriro.GameData.Models;
using Lib.GameEngine.States;
using Soomla.Store;

namespace Zalriro.GameView.Menu
{
    public class GVItemDescription : GameBehaviour
    {
		private const string spriteEquipped = "inventory-selection-control-equipped";
		private const string spriteBuy = "inventory-selection-control-buy";
		private const string spriteAvailable = "inventory-selection-control-equip";

		private const string keyEquipped = "menu.custom.equipped";
		private const string keyBuy = "menu.custom.buy";
		private const string keyAvailable = "menu.custom.equip";
        private const string keyOwned = "menu.custom.owned";
        private const string keyTryIt = "menu.lvlselect.guide.tryit";

        public tk2dTextMeshLocalized _title;
        public tk2dTextMeshLocalized _subtitle;
		public tk2dTextMeshLocalized _bonus;
		public tk2dTextMeshLocalized _button;
		public tk2dSprite _spriteButton;

        public GameObject _infoBuy;
        public GameObject _infoLocked;
        public GameObject _infoOwned;

        public GameObject _infoFree;
        public tk2dTextMeshLocalized _owned;

        public ModelCustomItem Model
		{
			set
			{
                _title.LocalizedKey = value.m_id + ".name";
                _subtitle.LocalizedKey = value.m_id + ".subtitle";
                _bonus.LocalizedKey = value.m_id + ".bonus";

                bool owned = StoreInventory.GetItemBalance(value.m_id) > 0;
                bool equipped = StoreInventory.IsVirtualGoodEquipped(value.m_id);
                // The buy and free panels are told apart by price, and neither shows once the item
                // is owned; the owned panel shows when the item is owned or equipped.
                _infoBuy.SetActive(!owned && value.m_price > 0);
                _infoFree.SetActive(!owned && value.m_price == 0);
                _infoLocked.SetActive(false);
                _infoOwned.SetActive(equipped || owned);


                _owned.LocalizedKey = equipped ? keyEquipped : keyOwned;
                // Label order: equipped wins; then an unowned item reads "try it" when free or
                // "buy" when priced; otherwise "equip". For example, an unowned free item gets the
                // try-it label but still the buy sprite below.
                _button.LocalizedKey = equipped ? keyEquipped : !owned ? (value.m_price == 0 ? keyTryIt : keyBuy) : keyAvailable;
                _spriteButton.SetSprite(equipped ? spriteEquipped : !owned ? spriteBuy : spriteAvailable);
			}
		}

        internal override void VAwake()
        {
        }
    }

}
