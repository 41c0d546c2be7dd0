/*
 * Drives the menu ant: it shows the equipped items and plays animations chosen by navigation and
 * inventory events. VAwake blanks all item sprites and subscribes to the inventory view found in
 * the scene and to the navigation manager. The suffix constants are also used by GVPanelWin to
 * build mesosoma sprite names.
 */
using System;
using UnityEngine;
using Lib.Utils.Timer;
using Lib.GameEngine.States;
using Zalriro.GameData.Models;
using Zalriro.GameLogic.Interactive;


namespace Zalriro.GameView.Menu
{
	public class GVAnt : GameBehaviour
	{
		public const string neckSuffix = "-neck";
		public const string chestSuffix = "-chest";
		public const string underlaySuffix = "-ul";
		
		public GameObject _star;
		public tk2dSprite _headItem;
		
		public tk2dSprite _neck;
		public tk2dSprite _chest;
		public tk2dSprite _chestItem;
		public tk2dSprite _neckItem;
		public tk2dSprite _mesosomaUL;
		
		public tk2dSprite _gaster;
		public tk2dSprite _gasterItem;
		
		public Animator _animator;
		
		public bool HasPremium
		{
			set
			{ 
				_star.SetActive(value);
			}
		}
		
		#region MONO
		internal override void VAwake ()
		{	
			base.VAwake ();
			
			// Item sprites start as "empty" so the ant shows no items until Equip is called.
			_headItem.SetSprite("empty");
			_neckItem.SetSprite("empty");
			_mesosomaUL.SetSprite("empty");
			_gasterItem.SetSprite("empty");
			
			// Only the first inventory found in the scene is used; the ant reacts to its actions
			// from then on.
			GVViewInventory inventory = UnityEngine.Object.FindObjectOfType<GVViewInventory>();
			inventory.CustomAction += OnInventoryAction;
			
			GVNavigationManager.Instance.ViewChanged += OnViewChanged;
		}
		
		protected override void VGetReferences ()
		{
			base.VGetReferences ();
			// The animator is taken from this object, replacing whatever was set on the public
			// field.
			_animator = GetComponent<Animator>();
		}
		#endregion
		
		#region METHODS
		internal void Equip(ModelCustomItem item)
		{
			switch(item.m_bodyPart)
			{
				case BodyParts.Head:
					EquipHead(item.SpriteMenu);
					break;
				case BodyParts.Mesosoma:
					EquipdMesosoma(item.SpriteMenu);
					break;
				case BodyParts.Gaster:
					EquipGaster(item.SpriteMenu);
					break;
			}
		}
		
		private void EquipHead(string sprite)
		{
			if (!sprite.StartsWith("empty"))				
				_headItem.SetSprite(sprite);
			else
				_headItem.SetSprite("empty-m");
		}
		
		/// <summary>
		/// An item zero-scales the base chest and neck and sets three sprites from the suffixes; an
		/// empty item restores scale one and blanks all three with "empty-m", so removing an item
		/// undoes equipping it. EquipGaster follows the same pattern.
		/// </summary>
		private void EquipdMesosoma(string sprite)
		{
			if (!sprite.StartsWith("empty"))
			{
				_chest.scale = Vector3.zero;
				_neck.scale = Vector3.zero;
				
				_chestItem.SetSprite(sprite+chestSuffix);
				_neckItem.SetSprite(sprite+neckSuffix);
				_mesosomaUL.SetSprite(sprite+underlaySuffix);
			}
			else
			{
				_chest.scale = Vector3.one;
				_neck.scale = Vector3.one;
				
				_chestItem.SetSprite("empty-m");
				_neckItem.SetSprite("empty-m");
				_mesosomaUL.SetSprite("empty-m");
			}
		}
		
		private void EquipGaster(string sprite)
		{
			if (!sprite.StartsWith("empty"))
			{
				_gaster.scale = Vector3.zero;
				_gasterItem.SetSprite(sprite);
			}
			else
			{
				_gaster.scale = Vector3.one;
				_gasterItem.SetSprite("empty-m");
			}
		}
		#endregion
		
		#region ACTIONS
		private void OnViewChanged(object sender, ViewChangedEventArgs e)
		{	
			_animator.SetInteger("View", (int) e.View);
		}
		
		/// <summary>
		/// Actions are ignored unless the inventory view is current; ITEM_BOUGHT plays no
		/// animation.
		/// </summary>
		void OnInventoryAction (int customAction)
		{
			if (GVNavigationManager.Instance.CurrentView == View.Inventory)
			{
				switch(customAction)
				{
				case GVViewInventory.SLIDER_MOVED:
					_animator.SetTrigger("Ant try to reach item");
					break;
				case GVViewInventory.ITEM_EQUIPED:
					_animator.SetTrigger("Ant buy item");
					break;
				case GVViewInventory.BODYPART_CHANGED:
					_animator.SetTrigger("Ant switch bodypart");
					break;
				case GVViewInventory.ITEM_BOUGHT:
					break;
				case GVViewInventory.PICTURE:
					_animator.SetTrigger("Ant cheese");
					break;
				}
			}
		}

		#endregion
	}
}
