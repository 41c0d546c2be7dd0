/*
 * One entry in the customization list. It shows a store item's icon, localized name and owned
 * badge, swaps its background sprite when Equipped changes, and forwards clicks on its button as
 * OnClick with itself as the argument. VAwake finds the child Button, Icon and Label objects and
 * hooks the button and the tween component, so it must run before Model is set or any scale method
 * is used. Show, Hide and ChangeScale all go through ScaleTo, which restarts a single "Tween"
 * animation.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Lib.InGame.FX.Tween;
using Zalriro.GameData.Models;

namespace Zalriro.GameView.Menu
{
    public class GVCustomItem : GameBehaviour
    {
		public const float ITEM_OFFSET = 1.75f; // unity units
		private const string ITEM_EQUIPED = "inventory-slider-bg-equipped";
		private const string ITEM_NOT_EQUIPED = "inventory-slider-bg";

        private const string STATUS_EQUIPED = "customize-icon-equiped";
		private const string STATUS_LOCKED = "customize-icon-locked";
		private const string STATUS_EMPTY = "empty";

		private const string KEY_EQUIPPED = "menu.custom.equipped";
		private const string KEY_AVAILABLE = "menu.custom.available";
		private const string KEY_LOCKED = "menu.custom.locked";

        private const string SPRITE_LOCKED = "";
        private const string SPRITE_OWNED = "inventory-selection-owned";

		public tk2dSprite m_statusSprite;
        public tk2dSprite m_statusBG;
        public GameObject m_selectedLayout;

        /// <summary>
        /// Shared tween runner; every scale change uses the key "Tween", so starting a new one
        /// stops the one in progress.
        /// </summary>
        internal Tweenable m_tweenable;

        public delegate void OnClickHandler (GVCustomItem item);

		public event OnClickHandler OnClick;
		private ModelCustomItem 		m_model;
		private tk2dSprite			 	m_buttonSprite;
		private tk2dSprite			 	m_iconSprite;
		private tk2dUIItem			 	m_item;
		private tk2dTextMeshLocalized 	m_loclabel;
        private bool m_equipped;
        private bool m_locked;
        private bool m_selected;

        internal bool Equipped
        {
            get { return m_equipped; }
            // The sprite changes only on a real transition, so assigning the same value again
            // leaves the background untouched.
            set
            {
                if (!Equipped && value) {
                    m_buttonSprite.SetSprite(ITEM_EQUIPED);
                } else if (Equipped && !value) {
					m_buttonSprite.SetSprite(ITEM_NOT_EQUIPED);
                }
                m_equipped = value;
            }
        }

        internal bool Locked
        {
            get { return m_locked; }
            set
            {
                m_locked = value;
            }
        }

        internal bool Selected
        {
            // m_selected only feeds ChangeScale, which grows a selected item to 0.8 instead of
            // 0.6.
            set { 
                m_selectedLayout.SetActive(value);
                m_selected = value;
            }
        }

        internal ModelCustomItem Model
        {
            get { return m_model; }
			set { m_model = value; RefreshModel(); }
        }

        internal override void VAwake()
        {
            base.VAwake();

            m_tweenable = GetComponent<Tweenable>();
            m_tweenable.OnTweenCompleted += OnTweenCompleted;

            m_buttonSprite = transform.Find("Button").GetComponent<tk2dSprite>();
            m_iconSprite = transform.Find("Icon").GetComponent<tk2dSprite>();
            m_item = m_buttonSprite.GetComponent<tk2dUIItem>();

            m_loclabel = transform.Find("Label").GetComponent<tk2dTextMeshLocalized>();

            m_item.sendMessageTarget = gameObject;
            m_item.OnClick += ACT_Click;

        }

		public void RefreshModel()
		{
			m_iconSprite.SetSprite(m_model.SpriteIcon);

            // An item counts as owned when the store inventory holds at least one unit of it; only
            // then is the status sprite shown.
            bool owned = Soomla.Store.StoreInventory.GetItemBalance(m_model.m_id) > 0;

			m_loclabel.LocalizedKey = m_model.m_id + ".name";

            m_statusSprite.gameObject.SetActive(owned);

		}

        private void ACT_Click()
        {
            if (OnClick != null)
                OnClick(this);
        }

        internal void Show(bool animate)
        {
            if (!animate)
            {
                transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            else
            {
                // An animated show scales from the current size to 0.6 over 0.4 seconds, so an
                // interrupted hide continues from where it stopped.
                ScaleTo(transform.localScale.x, 0.6f, 0.4f);
            }
        }

        internal void Hide(bool animate)
        {
            if (!animate)
            {
                transform.localScale = Vector3.zero;
            }
            else
            {
                ScaleTo(transform.localScale.x, 0.0f, 0.4f);
            }
        }

        internal void ChangeScale()
        {
            // Selected items target 0.8 (0.6 + 0.2) and others 0.6, over 0.3 seconds.
            ScaleTo(transform.localScale.x, 0.6f + (m_selected ? 0.2f : 0f), 0.3f);
        }

        internal void ScaleTo(float from, float to, float time)
        {
            // Stopping the running tween first keeps two tweens from writing the scale at once.
            m_tweenable.Stop("Tween");

            m_tweenable.Animate(
                "Tween",
                delegate(float value)
                {
                    // The tween runs value from 0 to 1 with quad easing, mapped linearly between
                    // from and to; e.g. from 0.6 to 0.8 at value 0.5 gives scale 0.7.
                    float s = from + value * (to - from);
                    transform.localScale = new Vector3(s,s,s);
                },
                0.0f,
                1.0f,
                time,
                Tweenable.EaseInOutQuad
            );
        }

		internal void Delete()
		{
			// Stops the scale tween first, since its delegate writes to this object's transform.
			m_tweenable.Stop("Tween");
			GameObject.Destroy(gameObject);
		}

        private void OnTweenCompleted(string key)
        {
        }
    }
}
