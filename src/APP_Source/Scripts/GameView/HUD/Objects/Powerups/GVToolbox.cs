/*
 * Manages a toolbox panel of draggable items of two kinds. Open spawns the configured number of
 * each prefab into two containers and turns off terrain digging. The panel's trigger collider then
 * tracks which spawned items lie inside it and shows the count per type. Confirming releases every
 * item and then closes the panel. Closing restores digging, destroys whatever is still parented in
 * the containers, and resumes the "Ingame" and "Camera" pause layers before raising OnPanelClosed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lib.GameEngine.Inputs.Interactions;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVToolbox : Lib.GameEngine.States.GameBehaviour {
		public delegate void OnPanelClosedHandler();
		public event OnPanelClosedHandler OnPanelClosed;

		public GameObject disabled;
		public Transform type1;
		public int numberOfType1;

		public Transform type2;
		public int numberOfType2;

		bool _opened;
		
		public bool IsOpen {
			get { return _opened; }
		}

		/// <summary>
		/// In all three arrays, index 0 belongs to type 1 and index 1 to type 2; item types map to
		/// an index as type - 1.
		/// </summary>
		Transform[] containers;
		tk2dTextMesh[] counters;
		/// <summary>
		/// Counts of items currently overlapping the panel, not the number spawned.
		/// </summary>
		int[] inventories;
		/// <summary>
		/// Instance IDs of items already counted, so repeated enter events for the same item add to
		/// a counter only once.
		/// </summary>
		List<int> itemsInToolbox;
		Animator animator;
		List<GVToolboxItem> items;

		internal override void VAwake () {
			animator = GetComponent<Animator>();
			items = new List<GVToolboxItem>();
			itemsInToolbox = new List<int>();

			containers = new Transform[2];
			containers[0] = transform.Find("Items/Type 1");
			containers[1] = transform.Find("Items/Type 2");

			counters = new tk2dTextMesh[2];
			counters[0] = transform.Find("Layout/Inventory 1/Counter").GetComponent<tk2dTextMesh>();
			counters[1] = transform.Find("Layout/Inventory 2/Counter").GetComponent<tk2dTextMesh>();

			inventories = new int[2];
			inventories[0] = 0;
			inventories[1] = 0;
		}

		private void ClearComponents () {
			inventories[0] = 0;
			inventories[1] = 0;

			for (int i = 0; i < containers.Length; i++) {
				// Destroy takes effect later in the frame, so the children are still present while
				// this loop walks them.
				foreach (Transform child in containers[i]) {
					GLLevelStates.instance.UnregisterBehaviour(child.gameObject, true);
					Destroy(child.gameObject);
				}
			}
		}

		private void PrepareComponents () {
			items.Clear();
			PrepareComponent(1, type1, numberOfType1);
			PrepareComponent(2, type2, numberOfType2);
			UpdateInventories();
		}

		private void PrepareComponent (int type, Transform component, int number) {
			// Items are stacked along z: with number 3 they sit at z -0.1, -0.2 and -0.3 inside
			// the container.
			for (int i = 1; i <= number; i++) {
					Transform instance = (Transform)GameObject.Instantiate(component);
					instance.name = "Toolbox item";
					instance.parent = containers[type - 1];
					instance.localPosition = new Vector3(0, 0, i * -.1f);
					GLLevelStates.instance.RegisterBehaviour(instance.gameObject, true, true, true);

					GVToolboxItem toolboxItem = instance.gameObject.AddComponent<GVToolboxItem>();
					Transform spriteDisabled = (Transform)GameObject.Instantiate(disabled.transform, Vector3.zero, Quaternion.identity);
					spriteDisabled.name = "Disabled";
					spriteDisabled.gameObject.SetActive(false);
					spriteDisabled.transform.parent = toolboxItem.transform;
					spriteDisabled.transform.localPosition = Vector3.zero;

					// Init runs after the "Disabled" child is attached, because the item looks
					// that child up by name.
					toolboxItem.Init(type);
					items.Add(toolboxItem);
			}
		}

		private void UpdateInventories () {
			counters[0].text = inventories[0].ToString();
			counters[1].text = inventories[1].ToString();
			counters[0].Commit();
			counters[1].Commit();
		}

		public void Open () {
			// Repeated Open or Close calls are ignored, so items are spawned and destroyed only
			// once per open cycle.
			if (_opened == true) {
				return;
			}
			_opened = true;
			PrepareComponents();
			GLTerrain.instance.DeactivateDig();
			animator.SetTrigger("Show");
		}
		
		public void Close () {
			if (_opened == false) {
				return;
			}
			_opened = false;
			GLTerrain.instance.ActivateDig();
			animator.SetTrigger("Hide");
			ClearComponents();
			GLLevelStates.instance.VResumeMultipleLayers(new int[]{
				Lib.GameEngine.States.PauseLayers.GetLayerIndex("Ingame"),
				Lib.GameEngine.States.PauseLayers.GetLayerIndex("Camera")
			});
			if (OnPanelClosed != null) {
				OnPanelClosed();
			}
		}

		public void Release() {
			for(int i = 0; i < items.Count; i++) {
				items[i].Release();
			}
		}

		public void Reset () {
			for(int i = 0; i < items.Count; i++) {
				items[i].GoBackToInitialPos();
				items[i].transform.localRotation = Quaternion.identity;
			}
		}
		
		void OnTriggerEnter2D(Collider2D collider) {
			GVToolboxItem item = collider.gameObject.GetComponent<GVToolboxItem>();
			if (item != null) {
				if (itemsInToolbox.IndexOf(item.gameObject.GetInstanceID()).Equals(-1)) {
					itemsInToolbox.Add(item.gameObject.GetInstanceID());
					inventories[item.type - 1]++;
					UpdateInventories();
				}
			}
		}

		void OnTriggerExit2D(Collider2D collider) {
			GVToolboxItem item = collider.gameObject.GetComponent<GVToolboxItem>();
			if (item != null) {
				if (!itemsInToolbox.IndexOf(item.gameObject.GetInstanceID()).Equals(-1)) {
					// Leaving removes the recorded ID, so the same item is counted again if it
					// re-enters later.
					itemsInToolbox.RemoveAt(itemsInToolbox.IndexOf(item.gameObject.GetInstanceID()));
					inventories[item.type - 1]--;
					UpdateInventories();
				}
			}
		}

		void ACT_EraseToolbox () {
			Reset();
		}
		
		void ACT_ConfirmToolbox () {
			// Release runs before Close, so items that Release detaches from their containers are
			// not destroyed by ClearComponents.
			Release();
			Close();
		}
	}
}
