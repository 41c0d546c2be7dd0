/*
 * Runs the inventory menu, where three sliders (head, mesosoma, gaster) let the player scroll
 * through cosmetic items, buy and equip them, and share a screenshot on Facebook. The sliders are
 * built only after both the language-changed and store-initialized events have fired, in either
 * order. Showing the view rebuilds them and selects the part holding ItemToFind. Swipes, body-part
 * buttons and item clicks all end in SlideTo, which tweens the active container so the selected
 * item sits at the origin and refreshes the price and description. Purchases and equips go through
 * GLStore and are mirrored on both ant models, and each notable step is reported to CustomAction
 * subscribers as one of the integer codes below.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Lib.GameEngine.States;
using Lib.InGame.FX.Tween;
using Lib.Localization;
using Lib.Utils.Timer;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVViewInventory : GVView
	{
		/// <summary>
		/// Codes passed to CustomAction subscribers through OnCustomAction.
		/// </summary>
		internal const int SLIDER_MOVED = 1;
		internal const int ITEM_EQUIPED = 2;
		internal const int BODYPART_CHANGED = 3;
		internal const int ITEM_BOUGHT = 4;
		internal const int PICTURE = 5;

		/// <summary>
		/// A press and release count as a swipe only if they are at most this many seconds apart.
		/// </summary>
		const float _swipeTimeout = 0.75f;
		/// <summary>
		/// Minimum horizontal travel of a swipe, in the screen pixels reported by
		/// Input.mousePosition.
		/// </summary>
		const float _swipeMinDist = 100f;
		
		public GameObject customItemUIPrefab;
		public Transform _headItems;
		public Transform _gasterItems;
		public Transform _mesosomaItems;
		public tk2dUIItem _buyButton;
		public tk2dTextMesh selection_price;
		public GVItemDescription _itemDescription;
		private Tweenable skins_tween;
		private tk2dSprite custom_buttonHead;
		private tk2dSprite custom_buttonMesosoma;
		private tk2dSprite custom_buttonGaster;
		private tk2dSprite custom_selectedSprite;
		
		private GVCustomItem[] m_headItems;
		private GVCustomItem[] m_gasterItems;
		private GVCustomItem[] m_mesosomaItems;
		/// <summary>
		/// The item array currently shown. The ACT_ handlers compare it by reference against the
		/// three part arrays to tell which part is open.
		/// </summary>
		private GVCustomItem[] m_activeItems;
		private GVCustomItem _selectedItem;

		/// <summary>
		/// The Transform that SlideTo tweens; ActivateItems keeps it matched to m_activeItems.
		/// </summary>
		private Transform m_activeContainer;
		private GVAnt m_ant;
		private GVTutoAnt m_antTuto;
		/// <summary>
		/// Set while a body-part switch waits on its delay, so further switch requests are ignored
		/// until it ends.
		/// </summary>
		private bool m_processing;
		private bool _waitForShowOff;
		private bool _needAPicture;

		//language is ready?
		private bool _languageReady;
		//soomla is ready?
		private bool _soomlaReady;

		/// <summary>
		/// Set from the store initialization event and raised by a market purchase of
		/// "pack.premium". FillItems reads it to decide whether the premium head item is listed.
		/// </summary>
		private bool _hasPremium;

		private float _swipex0;
		private float _swipet0;

		private Tweenable m_tweenable;

		internal event CustomActionHandler CustomAction;

		public string ItemToFind { get; set; }

		/// <summary>
		/// Setting this always slides to the value. The interrupt flag is true only when nothing
		/// was selected before, so the first selection after a rebuild does not raise SLIDER_MOVED.
		/// </summary>
		private GVCustomItem SelectedItem
		{
			get { return _selectedItem; }
			set { SlideTo(value, _selectedItem == null); }
		}

		// Initialization
		internal override void VAwake ()
		{
			_languageReady = false;
			_soomlaReady = false;
			
			this.m_tweenable = this.GetComponent<Tweenable>();

			base.VAwake();
			
			custom_buttonHead          = this.transform.Find("Bodyparts/Head").GetComponent<tk2dSprite>();
			custom_buttonMesosoma      = this.transform.Find("Bodyparts/Mesosoma").GetComponent<tk2dSprite>();
			custom_buttonGaster        = this.transform.Find("Bodyparts/Gaster").GetComponent<tk2dSprite>();
			
			custom_selectedSprite = custom_buttonHead;

			m_mesosomaItems = this.transform.Find("Slider/Mesosoma items").GetComponentsInChildren<GVCustomItem>();

			m_ant = GameObject.FindObjectOfType<GVAnt>();
			m_antTuto = GameObject.FindObjectOfType<GVTutoAnt>();

			this.m_processing = false;
			this._waitForShowOff = false;
			
			// Whichever of the two readiness events fires second builds the slider.
			Localize.instance.OnLanguageChanged += lang => {
				this._languageReady = true;
				if(this._soomlaReady && this._languageReady) {
					CreateSlider();
				}
			};
			
			GLStore.MenuInstance.LocalStoreInitialized += (object sender, LocalStoreInitializedEventArgs e) => {
				this._hasPremium = e.HasPremium;
				this._soomlaReady = true;
				if(this._soomlaReady && this._languageReady) {
					CreateSlider();
				}
			};

			// Refreshes the shown price after a crystal purchase; this assumes an item is
			// currently selected.
			GLStore.MenuInstance.OnVirtualItemPurchased += (string itemId, int priceInCrystals) => {
				this.UpdateItemInfo(this.SelectedItem.Model);
				GVNavigationManager.OpenPopup(Popup.PurchaseSuccessful);
			};

			GLStore.MenuInstance.OnMarketItemPurchased += (string item, decimal price, string currency) => {
				GVNavigationManager.OpenPopup(Popup.PurchaseSuccessful);
				if(!this._hasPremium) {
					
					// Once true, the flag stays true; later purchases cannot clear it.
					this._hasPremium = item == "pack.premium";
				}
			};

			GLStore.MenuInstance.OnInsufficientFunds += () => {
				GVNavigationManager.OpenPopup(Popup.NoCrystal);
			};

			GLFacebookManager.instance.OnFacebookLogged += (GLFacebookProfile facebookProfile) => {
				this.OnFacebookLoggedIn();
			};

			// The buy button acts as a click with buying allowed on the selected item, so it buys
			// and equips rather than only selecting.
			this._buyButton.OnClick += () => {
				this.OnItemClicked(this.SelectedItem, true);
			};
		}

		// Behaviour
		internal override void VUpdate ()
		{
			base.VUpdate();
			
			// Swipes are ignored while the view is inactive or any popup is open.
			if (!this._isActive) {
				return;
			}

			if(GVNavigationManager.Instance.CurrentPopup != null) {
				return;
			}

			if(Input.GetMouseButtonDown(0)) {
				this._swipet0 = Time.time;
				this._swipex0 = Input.mousePosition.x;
			}
			else if(Input.GetMouseButtonUp(0)) {
				// Example: press at x=200 and release at x=350 within 0.75 s gives dist 150 ≥ 100,
				// so SlideToLeft moves to the previous item. Dragging left by the same amount
				// moves to the next item. Releases after the timeout are ignored.
				if(Time.time - this._swipet0 <= _swipeTimeout) {
					float x1 = Input.mousePosition.x;
					float dist = (x1 - this._swipex0);
					
					if(dist >= _swipeMinDist) {
						this.SlideToLeft();
					} else if(dist <= -_swipeMinDist) {
						this.SlideToRight();
					}
				}
				this._swipet0 = 0;
			}
		}

		/// <summary>
		/// Destroys any existing item objects and builds new ones from the model and store state.
		/// It then resets the body-part buttons so Head is highlighted. With activateDefault false,
		/// the caller chooses which part to activate.
		/// </summary>
		private void CreateSlider(bool activateDefault = true)
		{
			if(this.m_headItems != null) {
				foreach(GVCustomItem item in this.m_headItems) {
					item.Delete();
				}
			}

			if(this.m_gasterItems != null) {
				foreach(GVCustomItem item in this.m_gasterItems) {
					item.Delete();
				}
			}

			if(this.m_mesosomaItems != null) {
				foreach(GVCustomItem item in this.m_mesosomaItems) {
					item.Delete();
				}
			}

			this.ReleaseSelected();
			
			this.FillItems();
			this.HideItems(this.m_headItems, false);
			this.HideItems(this.m_mesosomaItems, false);
			this.HideItems(this.m_gasterItems, false);

			this.custom_selectedSprite.SetSprite("button-blue-round");
			this.custom_buttonHead.SetSprite("button-yellow-round");
			this.custom_selectedSprite = this.custom_buttonHead;

			if(activateDefault) {
				this.ActivateItems(this.m_headItems);
			}
		}

		override protected void VShow()
		{
			base.VShow();

			this.SelectDefaultItem();
		}

		/// <summary>
		/// Searches head, then mesosoma, then gaster items for ItemToFind, and activates and
		/// selects the first match. If nothing matches, the head part opens on its default item.
		/// ItemToFind is cleared only when a match was found, so an unmatched id is kept for the
		/// next show.
		/// </summary>
		private void SelectDefaultItem()
		{
			GVCustomItem item = null;
			tk2dSprite sprite = null;
			
			this.CreateSlider(false);

			this.TryFindItem(this.ItemToFind, this.m_headItems, ref item);
			if(item != null) {
				this.ActivateItems(this.m_headItems);
				sprite = this.custom_buttonHead;
				this.SelectedItem = item;
			} else {
				this.TryFindItem(this.ItemToFind, this.m_mesosomaItems, ref item);
				if(item != null) {
					this.ActivateItems(this.m_mesosomaItems);
					sprite = this.custom_buttonMesosoma;
					this.SelectedItem = item;
				} else {
					this.TryFindItem(this.ItemToFind, this.m_gasterItems, ref item);
					if(item != null) {
						this.ActivateItems(this.m_gasterItems);
						sprite = this.custom_buttonGaster;
						this.SelectedItem = item;
					} else {
						this.ActivateItems(this.m_headItems);
					}
				}
			}

			if(sprite != null) {
				this.custom_selectedSprite.SetSprite("button-blue-round");
				sprite.SetSprite("button-yellow-round");
				this.custom_selectedSprite = sprite;
				this.ItemToFind = string.Empty;
			}
		}

		private void TryFindItem(string ItemToFind, GVCustomItem[] items, ref GVCustomItem item)
		{
			// SingleOrDefault throws if two items in one part share the id; with no match, item
			// keeps the value the caller passed in.
			GVCustomItem foundItem = items.SingleOrDefault(i => i.Model.m_id == ItemToFind);

			if(foundItem != null) {
				item = foundItem;
				return;
			}
		}

		private void FillItems()
		{
			IList<GVCustomItem> headItems     = new List<GVCustomItem>();
			IList<GVCustomItem> mesosomaItems = new List<GVCustomItem>();
			IList<GVCustomItem> gasterItems   = new List<GVCustomItem>();

			string headItem        = GLStore.MenuInstance.GetItemEquippedInCategory(GLShopAssets.HEAD_ITEMS_CATEGORY);
			string mesosomaItem    = GLStore.MenuInstance.GetItemEquippedInCategory(GLShopAssets.MESOSOMA_ITEMS_CATEGORY);
			string gasterItem      = GLStore.MenuInstance.GetItemEquippedInCategory(GLShopAssets.GASTER_ITEMS_CATEGORY);

			foreach(ModelCustomItem modelItem in GDDataManager.ModelGame.customItems) {

				// Items are left out of the slider when: the premium head is not unlocked; the
				// helmet's PlayerPrefs entry is still at its default "a"; or the player does not
				// own the cosmonaut helmet, crystal washer or jetpack.
				if (modelItem.m_id == "customItem.head.premium" && !this._hasPremium ||
				    modelItem.m_id == "customItem.helmet" && PlayerPrefs.GetString("06f6d60830ca421c95d86f5073a8e940", "a") == "a" ||
				    modelItem.m_id == "customItem.cosmonautHelmet" && !GLStore.MenuInstance.HasGood("customItem.cosmonautHelmet") ||
				    modelItem.m_id == "customItem.cristalWasher" && !GLStore.MenuInstance.HasGood("customItem.cristalWasher") ||
				    modelItem.m_id == "customItem.jetpack" && !GLStore.MenuInstance.HasGood("customItem.jetpack")) {
					continue;
				}
				
				GameObject go = Instantiate(customItemUIPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				go.name = Localize.instance.GetString(modelItem.m_id + ".name");
				GameManager.instance.RegisterBehaviour(go, true, true, true);
				
				GVCustomItem item = go.GetComponent<GVCustomItem>();
				item.Model = modelItem;

				// Locked is only ever cleared here, never set, so items with a zero balance keep
				// whatever lock state the prefab has.
				if(Soomla.Store.StoreInventory.GetItemBalance(item.Model.m_id) > 0) {
					item.Locked = false;
				}
				item.Equipped = Soomla.Store.StoreInventory.IsVirtualGoodEquipped(item.Model.m_id);
				
				switch(modelItem.m_bodyPart) {
					case BodyParts.Head:
						go.transform.parent = this._headItems;
						// Each item is placed at its index times ITEM_OFFSET along x within its
						// part's container. Index 2 lands at 2×ITEM_OFFSET. SlideTo relies on this
						// when it centres an item.
						go.transform.localPosition = new Vector3(headItems.Count * GVCustomItem.ITEM_OFFSET, 0, 0);
						// The ant and the tutorial ant are dressed with the item the store reports
						// equipped for each category, so both models match the store after every
						// rebuild.
						if(headItem == item.Model.m_id) {
							this.m_ant.Equip(item.Model);
							this.m_antTuto.Equip(item.Model);
						}
						headItems.Add(item);
						break;
					case BodyParts.Mesosoma:
						go.transform.parent = this._mesosomaItems;
						go.transform.localPosition = new Vector3(mesosomaItems.Count * GVCustomItem.ITEM_OFFSET, 0, 0);
						if(mesosomaItem == item.Model.m_id) {
							this.m_ant.Equip(item.Model);
							this.m_antTuto.Equip(item.Model);
						}
						mesosomaItems.Add(item);
						break;
					case BodyParts.Gaster:
						go.transform.parent = this._gasterItems;
						go.transform.localPosition = new Vector3(gasterItems.Count * GVCustomItem.ITEM_OFFSET, 0, 0);
						if(gasterItem == item.Model.m_id) {
							this.m_ant.Equip(item.Model);
							this.m_antTuto.Equip(item.Model);
						}
						gasterItems.Add(item);
						break;
				}
			}

			this.m_headItems = headItems.ToArray();
			this._headItems.localPosition = this.GetContainerPosition(this._headItems, this.m_headItems.Length);
			
			this.m_mesosomaItems = mesosomaItems.ToArray();
			this._mesosomaItems.localPosition = this.GetContainerPosition(this._mesosomaItems, this.m_mesosomaItems.Length);
			
			this.m_gasterItems = gasterItems.ToArray();
			this._gasterItems.localPosition = this.GetContainerPosition(this._gasterItems, this.m_gasterItems.Length);
		}

		/// <summary>
		/// Starts the container at minus half the row width, length × ITEM_OFFSET / 2. Odd counts
		/// get an extra 0.875 added to x. The container's y and z are kept.
		/// </summary>
		private Vector3 GetContainerPosition(Transform container, int length)
		{
			bool even = length%2 == 0;

			Vector3 pos = new Vector3(0f, container.localPosition.y, container.localPosition.z);
			pos.x -= length*GVCustomItem.ITEM_OFFSET/2;
			pos.x += (!even) ? 0.875f : 0;

			return pos;
		}

		private void HideItems(GVCustomItem[] items, bool animate)
		{
			if(this.m_activeItems == null) {
				return;
			}

			foreach(GVCustomItem item in items) {
				item.Hide(animate);
			}
		}

		/// <summary>
		/// Removing the handler before adding it again keeps an item that is activated more than
		/// once from firing OnCustomItemClicked several times per click.
		/// </summary>
		private void ActivateItems(GVCustomItem[] items)
		{
			foreach(GVCustomItem item in items) {
				item.OnClick -= this.OnCustomItemClicked;
			}

			this.m_activeItems = items;

			if(items == this.m_gasterItems) {
				this.m_activeContainer = this._gasterItems;
			}

			if(items == this.m_mesosomaItems) {
				this.m_activeContainer = this._mesosomaItems;
			}
			
			if(items == this.m_headItems) {
				this.m_activeContainer = this._headItems;
			}

			int firstIndex = 0;
			IEnumerable<GVCustomItem> equippedItem = items.Where(i => i.Equipped);

			// The slider opens on the first equipped item in array order, or on index 0 if none is
			// equipped. With an empty array, the last line would index out of range.
			if(equippedItem.Count() > 0)
			{
				int index = System.Array.IndexOf(this.m_activeItems, equippedItem.ToList()[0]);
			
				if(index != -1) {
					firstIndex = index;
				}
			}

			foreach(GVCustomItem item in items) {
				item.Show(true);
				item.OnClick += this.OnCustomItemClicked;
			}

			// Going through the setter runs SlideTo, which moves m_activeContainer. That is why
			// the container is chosen above first.
			this.SelectedItem = this.m_activeItems[firstIndex];
		}

		private void SlideToRight()
		{
			int nextIndex = this.GetCurrentIndex() + 1;

			if(nextIndex < this.m_activeItems.Length) {
				this.SlideTo(this.m_activeItems[nextIndex], false);
			}
		}

		private void SlideToLeft()
		{
			int prevIndex = this.GetCurrentIndex() - 1;
			
			if(prevIndex >= 0) {
				this.SlideTo(this.m_activeItems[prevIndex], false);
			}
		}

		private int GetCurrentIndex()
		{
			// IndexOf returns -1 when the selection is not in the active array. Clamping makes
			// that 0, so a right swipe then goes to index 1.
			int index = System.Array.IndexOf(this.m_activeItems, this.SelectedItem);
			return Mathf.Clamp(index, 0, int.MaxValue);
		}

		private void SlideTo(GVCustomItem target, bool interrupt)
		{
			// The previous item is deselected and rescaled before the new one is, so only one item
			// is shown enlarged.
			if(this._selectedItem != null) {
				this._selectedItem.Selected = false;
				this._selectedItem.ChangeScale();
			}

			this._selectedItem = target;
			this._selectedItem.Selected = true;
			this._selectedItem.ChangeScale();

			float fromX = this.m_activeContainer.localPosition.x;
			// Moving the container to minus the item's local x puts the target at the container
			// parent's origin. An item at 3×ITEM_OFFSET ends with the container at −3×ITEM_OFFSET.
			this.SlideContent(this.m_activeContainer, fromX, -target.transform.localPosition.x);
			
			this.UpdateItemInfo(this.SelectedItem.Model);
			
			// Dispatch action
			if(!interrupt) {
				this.OnCustomAction(SLIDER_MOVED);
			}
		}

		internal void SlideContent(Transform container, float fromX, float toX)
		{
			float time = 0.3f;
			
			// Stopping the running "Tween" first keeps two slides from fighting over the same
			// container; the new one starts from the current x.
			this.m_tweenable.Stop("Tween");
			this.m_tweenable.Animate("Tween", (float value) => {
				container.localPosition = new Vector3(value, container.localPosition.y, container.localPosition.z);
			}, fromX, toX, time, Tweenable.EaseInOutQuad);
		}

		private void UpdateItemInfo(ModelCustomItem itemModel)
		{
			// Only equippable goods bought with a virtual item get a price. For anything else, the
			// text keeps its previous value but is still committed.
			Soomla.Store.EquippableVG item = Soomla.Store.StoreInfo.GetItemByItemId(itemModel.m_id) as Soomla.Store.EquippableVG;

			if(item != null) {
				string str = (item.PurchaseType as Soomla.Store.PurchaseWithVirtualItem).Amount.ToString();
				this.selection_price.maxChars = str.Length;
				this.selection_price.text = str;
				// The store amount is written back into the model, so the description set just
				// below shows the store price.
				itemModel.m_price = int.Parse(str);
			}

			this.selection_price.Commit();
			this.SelectedItem.RefreshModel();
			this._itemDescription.Model = itemModel;
		}

		// Actions
		void ACT_Back()
		{
			GVNavigationManager.GoTo(View.Main);
		}
		
		void ACT_CustomHead()
		{
			if(this.m_activeItems != this.m_headItems) {
				this.SwitchToBodyPart(this.custom_buttonHead, this.m_headItems);
			}
		}

		void ACT_CustomMesosoma()
		{
			if(this.m_activeItems != this.m_mesosomaItems) {
				this.SwitchToBodyPart(this.custom_buttonMesosoma, this.m_mesosomaItems);
			}
		}
		
		void ACT_CustomGaster()
		{
			if(this.m_activeItems != this.m_gasterItems) {
				this.SwitchToBodyPart(this.custom_buttonGaster, this.m_gasterItems);
			}
		}

		/// <summary>
		/// Opens the shared confirm popup and subscribes to its answer; the Facebook flow continues
		/// in OnPopupConfirmAction.
		/// </summary>
		void ACT_ShowOff()
		{
			GVPopupConfirm popup = GVNavigationManager.OpenPopup(Popup.Confirm) as GVPopupConfirm;
			popup.ConfirmAction += this.OnPopupConfirmAction;
			popup.LocalizedKey = "menu.confirmation.facebook";
		}

		private void OnPopupConfirmAction(object sender, ConfirmPopupActionEventArgs args)
		{
			GVPopupConfirm popup = GVNavigationManager.GetPopup(Popup.Confirm) as GVPopupConfirm;
			// Unsubscribing here stops later uses of the same confirm popup from triggering a
			// screenshot.
			popup.ConfirmAction -= this.OnPopupConfirmAction;

			if(args.ConfirmAction == ConfirmPopupAction.Confirm) {
				if(FB.IsLoggedIn) {
					TakeAPicture();
				} else {
					// Without a Facebook session, the picture is deferred until OnFacebookLoggedIn
					// sees this flag.
					_waitForShowOff = true;
					GLFacebookManager.instance.Login(false, false, false);
				}
			}
		}

		private void SwitchToBodyPart(tk2dSprite sprite, GVCustomItem[] itemsToActivate)
		{
			if(!this.m_processing) {
				this.m_processing = true;
				
				this.custom_selectedSprite.SetSprite("button-blue-round");
				sprite.SetSprite("button-yellow-round");
				this.custom_selectedSprite = sprite;
				
				// The old part hides with animation, and the new part is shown after 0.25 s.
				// BODYPART_CHANGED is raised right away, before that delay runs out.
				this.HideItems(this.m_activeItems, true);
				this.ReleaseSelected();
				
				TimerUtil.instance.CreateDelay(0.25f, () => {
					this.ActivateItems(itemsToActivate);
					this.m_processing = false;
				});
				
				this.OnCustomAction(BODYPART_CHANGED);
			}
		}

		/// <summary>
		/// Clears the selection without rescaling, so the next SlideTo treats the next item as a
		/// first selection.
		/// </summary>
		private void ReleaseSelected()
		{
			if(this._selectedItem != null) {
				this._selectedItem.Selected = false;
				this._selectedItem = null;
			}
		}
		
		// Show off on facebook
		private void TakeAPicture()
		{
			GVNavigationManager.TakeAPicture();
			this.OnCustomAction(PICTURE);

			// StartCoroutine runs DoScreenshot only up to its first yield. The flag set on the
			// next line is therefore already true when the coroutine resumes at end of frame.
			TimerUtil.instance.CreateDelay(2.4f, () => {
				this.StartCoroutine(this.DoScreenshot());
				this._needAPicture = true;
			});

		}

		// Events
		private void OnCustomItemClicked(GVCustomItem item)
		{
			this.OnItemClicked(item, false);
		}

		/// <summary>
		/// A click on an unselected item only selects it. A click on the selected item does nothing
		/// unless canBuy is set. Then, if the good is not owned it is bought, and only a successful
		/// buy unlocks it and continues. If it is not already equipped and the store equips it,
		/// every active item is marked unequipped before this one is marked equipped. Both ant
		/// models then wear it.
		/// </summary>
		private void OnItemClicked(GVCustomItem item, bool canBuy)
		{
			if(item == this.SelectedItem) {
				if(canBuy) {

					bool ok = true;

					if(!GLStore.MenuInstance.HasGood(item.Model.m_id)) {
						ok = GLStore.MenuInstance.BuyItem(item.Model.m_id);

						if(ok) {
							item.Locked = false;
							this.OnCustomAction(ITEM_BOUGHT);
						}
					}

					if(ok) {
						if(!Soomla.Store.StoreInventory.IsVirtualGoodEquipped(item.Model.m_id) &&
						   GLStore.MenuInstance.EquipItem(item.Model.m_id)) {		
							foreach(GVCustomItem customItem in this.m_activeItems) {
								customItem.Equipped = false;
							}
							
							this.m_ant.Equip(item.Model);
							this.m_antTuto.Equip(item.Model);
							
							this.UpdateItemInfo(this.SelectedItem.Model);
							item.Equipped = true;
						
							this.OnCustomAction(ITEM_EQUIPED);
						}
					}
				}
			} else {
				this.SelectedItem = item;
			}
		}

		// Actions
		private void OnCustomAction(int customAction)
		{
			if(this.CustomAction != null) {
				this.CustomAction(customAction); 
			}
		}

		// Logged in to facebook
		private void OnFacebookLoggedIn()
		{
			// The flag is cleared after every login, so only the login started by the show-off
			// confirmation takes a picture.
			if(_waitForShowOff) {
				TakeAPicture();
			}

			_waitForShowOff = false;
		}

		// Real take
		IEnumerator DoScreenshot()
		{
			// Waiting for the end of the frame lets ReadPixels capture the fully rendered frame.
			yield return new WaitForEndOfFrame();
			
			if(_needAPicture) {
				// Captures the whole screen as RGB24, encodes it as PNG and posts it to the user's
				// Facebook photos. The texture is destroyed once encoded. The flag is then cleared
				// and the flash effect played.
				Texture2D snap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
				snap.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
				snap.Apply();
				byte[] screenshot = snap.EncodeToPNG();
				Destroy(snap);
				
				var wwwForm = new WWWForm();
				wwwForm.AddBinaryData("image", screenshot, "zalriro.png");
				FB.API("me/photos", Facebook.HttpMethod.POST, null, wwwForm);
				
				_needAPicture = false;
				FindObjectOfType<GVFlash>().Flash();
			}
			
		}

		// Action delegate
		internal delegate void CustomActionHandler(int change);
	}
}
