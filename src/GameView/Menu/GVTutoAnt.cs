/*
 * Shows a guide ant in the menu that announces the item tied to a milestone level. Entering a
 * navigation state named Play schedules Appear one frame later. Appear turns the current level id
 * into a signed number; if the level succeeded, is a milestone and has no marker stored under the
 * MD5 of its key, it sets the bubble text and animator, raises Appeared, picks the item and then
 * stores the marker. Equip dresses the body part slots, and ACT_Inventory raises Confirmed.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using System.Linq;
using Lib.GameEngine.States;
using Lib.Utils;
using Zalriro.GameData.Models;
using Zalriro.GameData;
using Zalriro.GameLogic;


namespace Zalriro.GameView.Menu
{
	public class GVTutoAnt : GameBehaviour
	{
		#region Events

		public event EventHandler Confirmed;

		public event EventHandler Appeared;

		#endregion

		#region consts
		
		/// <summary>
		/// These are appended to a mesosoma item's sprite name to pick its parts: for an item
		/// sprite x, EquipdMesosoma sets x-neck, x-chest and x-ul.
		/// </summary>
		public const string neckSuffix      = "-neck";
		public const string chestSuffix     = "-chest";
		public const string underlaySuffix  = "-ul";
		
		private const string CRISTAL_WASHER_SPRITE = "cristal-washer-i";
		private const string COSMONAUT_HELMET_SPRITE = "cosmonaut-helmet-i";
		private const string JETPACK_SPRITE = "jetpack-i";
		private const string HELMET_SPRITE = "helmet-i";
		
		/// <summary>
		/// KEY_BASE is the bubble's localization key, with .bonus added for bonus levels.
		/// KEY_PREFIX plus the signed level number forms the text that is hashed into the
		/// per-milestone preference key.
		/// </summary>
		private const string KEY_BASE = "menu.lvlselect.guide.item.unlocked";
		private const string KEY_PREFIX = "tutoant";
		
		#endregion
		
		#region Public Fields
		
		public Animator _animator;
		
		public GameObject _star;
		
		public tk2dSprite _headItem;
		
		public tk2dSprite _neck;
		
		public tk2dSprite _chest;
		
		public tk2dSprite _chestItem;
		
		public tk2dSprite _neckItem;
		
		public tk2dSprite _mesosomaUL;
		
		public tk2dSprite _gaster;
		
		public tk2dSprite _gasterItem;
		
		public tk2dSprite _item;
		
		#endregion


		private tk2dTextMeshLocalized _textLocalized;

		#region Properties

		public string ItemId{
			get;
			set;
		}

		/// <summary>
		/// Write-only: it shows or hides the star object and is set by the menu events handler once
		/// the premium state is known.
		/// </summary>
		public bool HasPremium
		{
			set { this._star.SetActive(value); }
		}
		
		#endregion
		
		#region Private Properties
		
		// milestones: list of levels where unlocking for new item is done
		private static int[] TutoLevelsInt
		{
			// 109 is a normal level and negative values are bonus levels, so -103 matches a level
			// id of 103X as converted in Appear.
			get { return new int[] { 109, -103, -106, -109 }; }
		}
		
		#endregion

		/// <summary>
		/// Gets the references.
		/// </summary>
		protected override void VGetReferences()
		{
			base.VGetReferences();
			this._textLocalized = transform.Find("Bubble/Text").GetComponent<tk2dTextMeshLocalized>();
		}

		/// <summary>
		/// Handles components when this game object Awake is called
		/// </summary>
		internal override void VAwake()
		{
			base.VAwake();
			
			
			// Only a state whose short name hash matches Play triggers the appearance; other view
			// nodes are ignored.
			GVNavigationManager.Instance.ViewNodeEntered += (object sender, StateChangedEventArgs e) =>
			{
				int playHash = Animator.StringToHash("Play");
				if (e.StateInfo.shortNameHash == playHash)
				{
					StartCoroutine(WaitAFrameThenAppear());
				}
			};
		}

		/// <summary>
		/// Yielding 0 waits one frame, so Appear runs on the frame after the Play state is entered.
		/// </summary>
		private IEnumerator WaitAFrameThenAppear(){
			yield return 0;
			Appear();
		}

		/// <summary>
		/// Example: the level id 103X contains X, so isBonus is true, the X is trimmed to 103 and
		/// negated to -103, and the key is tutoant-103. An id whose X is not at the end still
		/// contains X after the trim, fails to parse and shows nothing.
		/// </summary>
		public void Appear()
		{
			var lastLevel                = GDDataManager.ModelGame.currentLevelData.levelId;
			var lastResult               = GDDataManager.ModelGame.currentLevelData.succeed;
			
			var parseInput               = -1;
			var isBonus                  = false;
			var lastLevelString          = lastLevel;
			if (lastLevelString.IndexOf("X") != -1)
			{
				isBonus                  = true;
				lastLevelString          = lastLevelString.TrimEnd('X');
			}
			
			var result = int.TryParse (lastLevelString, out parseInput);
			if (result) 
			{
				parseInput               = isBonus ? parseInput * -1 : parseInput;
				
				var key                  = KEY_PREFIX + parseInput;
				var hash                 = ToHash(key);
				
				// The stored-marker test makes each milestone announce only once while the
				// preference remains. A failed level, or one not in TutoLevelsInt, leaves
				// everything unchanged.
				if (lastResult &&
				    PlayerPrefs.GetString (hash) == string.Empty && 
				    GDDataManager.ModelGame.currentLevelData.succeed &&
				    TutoLevelsInt.Contains (parseInput)) 
				{
					this._textLocalized.LocalizedKey = KEY_BASE + (isBonus ? ".bonus" : string.Empty);
					this._animator.SetInteger ("Level", parseInput);

					this.OnAppeared();

					SetItemSprite(parseInput);
					// The marker is written right after SetItemSprite, before the player confirms.
					// The next Appear for this level finds a non-empty value and skips.
					PlayerPrefs.SetString (hash, "65e6609a73e41f92ebea7dac6c3f5d6c"); // mark this milestone as shown
				}
			}
		}
		
		public void Stop()
		{
			this._animator.SetInteger ("Level", -1);
		}
		
		/// <summary>
		/// Each body part sends the item's menu sprite to its own slots. Parts other than Head,
		/// Mesosoma and Gaster leave the ant unchanged.
		/// </summary>
		internal void Equip(ModelCustomItem item)
		{
			switch (item.m_bodyPart) {
			case BodyParts.Head:
				this.EquipHead(item.SpriteMenu);
				break;
			case BodyParts.Mesosoma:
				this.EquipdMesosoma(item.SpriteMenu);
				break;
			case BodyParts.Gaster:
				this.EquipGaster(item.SpriteMenu);
				break;
			}
		}
		
		private void EquipHead(string sprite)
		{
			// A sprite name starting with empty means no item, so the slot gets the empty-m
			// sprite.
			if (!sprite.StartsWith("empty"))
			{
				this._headItem.SetSprite(sprite);
			}else
			{
				this._headItem.SetSprite("empty-m");
			}
		}
		
		private void EquipdMesosoma(string sprite)
		{
			if (!sprite.StartsWith("empty"))
			{
				// Scaling the base chest and neck to zero hides them under the item parts; the
				// empty branch restores scale one. EquipGaster does the same for the gaster.
				this._chest.scale = Vector3.zero;
				this._neck.scale = Vector3.zero;
				this._chestItem.SetSprite(sprite + GVTutoAnt.chestSuffix);
				this._neckItem.SetSprite(sprite + GVTutoAnt.neckSuffix);
				this._mesosomaUL.SetSprite(sprite + GVTutoAnt.underlaySuffix);
			}else
			{
				this._chest.scale = Vector3.one;
				this._neck.scale = Vector3.one;
				this._chestItem.SetSprite("empty-m");
				this._neckItem.SetSprite("empty-m");
				this._mesosomaUL.SetSprite("empty-m");
			}
		}
		
		private void EquipGaster(string sprite)
		{
			if (!sprite.StartsWith("empty"))
			{
				this._gaster.scale = Vector3.zero;
				this._gasterItem.SetSprite(sprite);
			}else
			{
				this._gaster.scale = Vector3.one;
				this._gasterItem.SetSprite("empty-m");
			}
		}

		/// <summary>
		/// Maps a milestone level to its item. The three bonus milestones set ItemId and grant the
		/// item through the store; 109 writes a fixed preference entry and sets ItemId without a
		/// GiveItem call.
		/// </summary>
		private void SetItemSprite(int levelId)
		{
			var found = false;
			var spriteId = this._item.GetSpriteIdByName ("empty");
			switch (levelId) {
			case -103:
				spriteId = this._item.GetSpriteIdByName(CRISTAL_WASHER_SPRITE);
				this.ItemId = "customItem.cristalWasher";
				GLStore.MenuInstance.GiveItem(this.ItemId);
				found = true;
				break;
			case -106:
				spriteId = this._item.GetSpriteIdByName(COSMONAUT_HELMET_SPRITE);
				this.ItemId = "customItem.cosmonautHelmet";
				GLStore.MenuInstance.GiveItem(this.ItemId);
				found = true;
				break;
			case -109:
				spriteId = this._item.GetSpriteIdByName(JETPACK_SPRITE);
				this.ItemId = "customItem.jetpack";
				GLStore.MenuInstance.GiveItem(this.ItemId);
				found = true;
				break;
			case 109:
				PlayerPrefs.SetString ("06f6d60830ca421c95d86f5073a8e940", "65e6609a73e41f92ebea7dac6c3f5d6c");
				spriteId = this._item.GetSpriteIdByName(HELMET_SPRITE);
				this.ItemId = "customItem.helmet";
				found = true;
				break;
			}
			
			// The popup opens only for the four listed levels; any other number leaves found
			// false.
			if (found)
			{
				GVNavigationManager.OpenPopup(Popup.AntTutorial);
			}
			
			// This runs for every level, so an unmatched number shows the empty sprite looked up
			// at the start.
			this._item.spriteId = spriteId;
		}

		void ACT_Inventory()
		{
			this.OnConfirmed();
		}

		/// <summary>
		/// Compute MD5 Hash from the bytes of the string value
		/// </summary>
		/// <returns>Hash string</returns>
		/// <param name="value">String value to compute hash</param>
		private string ToHash(string value) {			
			// compute hash from the bytes of the string
			byte[] hashBytes = MD5.Create().ComputeHash(StringUtils.GetBytes(value));
			
			// get string representation of hex values
			string result = BitConverter.ToString(hashBytes).Replace("-", string.Empty);
			
			// BitConverter gives pairs such as 0A-1B; removing the dashes yields 32 uppercase hex
			// characters for the 16-byte digest.
			return result;
		}

		/// <summary>
		/// Raises the confirmed event.
		/// </summary>
		private void OnConfirmed()
		{
			var handler = Confirmed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void OnAppeared()
		{
			var handler = Appeared;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
