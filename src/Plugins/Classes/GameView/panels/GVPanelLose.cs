/*
 * Drives the lose screen: it finds its child objects by fixed hierarchy paths, dresses the ant
 * figure with equipped item sprites, and shows a Facebook area whose look is picked by an integer
 * State parameter on the animator. Show picks Connected or Disconnected from the login status,
 * FBLoad switches to Loading, SetAchiever or its picture callback moves to Connected, and
 * SetFBError moves to Failed. The button handlers only forward to subscribed events.
 */
using Zalriro.GameLogic;
using Zalriro.GameView.HUD;
using Lib.Localization;
using Lib.Utils;
using UnityEngine;

namespace Zalriro.GameView.HUD
{
	public class GVPanelLose : GVPanel
	{
		public tk2dSprite _neck;
		public tk2dSprite _chest;
		public tk2dSprite _chestItem;
		public tk2dSprite _neckItem;
		public tk2dSprite _mesosomaUL;
		public tk2dSprite _gaster;
		public GameObject _premiumStar;

		tk2dTextMeshLocalized m_title;
		GameObject m_textFirst;
		GameObject m_textAchiever;

		GameObject myThumbnailLooseImage;
		GameObject panelLose_PictureMask;

		tk2dSprite m_itemHead;
		tk2dSprite m_itemMesosoma;
		tk2dSprite m_itemMesosomaBack;
		tk2dSprite m_itemGaster;

		public delegate void OnActionHandler();

		public event OnActionHandler OnReloadAction;
		public event OnActionHandler OnQuitAction;
		public event OnActionHandler OnFBConnectAction;

        public string LevelKey { get { return m_title.LocalizedKey; } set { m_title.LocalizedKey = value; } }
		public bool HasPremium { set { _premiumStar.SetActive(value); } }

		protected override void VGetReferences()
		{
			base.VGetReferences();

			// Paths are relative to this panel; if the prefab hierarchy is renamed, Find returns
			// null and the .gameObject access throws.
			m_title                                                   = GameObjectUtils.GetComponent <tk2dTextMeshLocalized>(transform.Find("Level Title Countainer/Level Title/Title")
																	    .gameObject);
			m_itemHead                                                = GameObjectUtils.GetComponent <tk2dSprite>(transform.Find("Panel Lose Ant/Chest/Neck/Head/_Head item")
																	    .gameObject);
			m_itemGaster                                              = GameObjectUtils.GetComponent <tk2dSprite>(transform.Find("Panel Lose Ant/Chest/Ass/_Gaster item")
																	    .gameObject);
			m_textFirst                                               = transform.Find("Facebook/Connected/Text First")
																	    .gameObject;
			m_textAchiever                                            = transform.Find("Facebook/Connected/Text Friend")
																	    .gameObject;
			// Both Facebook texts start hidden; SetAchiever later turns on exactly one of them.
			m_textFirst  .SetActive(false);
			m_textAchiever .SetActive(false);
			myThumbnailLooseImage                                     = transform.Find("Facebook/Connected/Picture/Picture Mask/ProfileImage")
																	    .gameObject;
			panelLose_PictureMask                                     = transform.Find("Facebook/Connected/Picture/Picture Mask")
					                                                    .gameObject;
		}

		public override void Show()
		{
			base.Show();
			_animator.SetTrigger("Lose animation");
			// The Facebook area starts from the current login state; later calls may move it to
			// Loading, Connected or Failed.
			if (FB.IsLoggedIn)
				_animator.SetInteger("State", (int)State.Connected);
			else
				_animator.SetInteger("State", (int)State.Disconnected);
		}

		public void EquipItem(string spriteName, string categoryName)
		{
			// Unknown categories are ignored. For body items, a name starting with "empty" does
			// nothing, so earlier sprites and zero scales stay in place; only the head maps such
			// names to the "empty-m" sprite.
			switch (categoryName)
			{
				case "Head items":
					if (spriteName.StartsWith("empty"))
						m_itemHead.SetSprite("empty-m");
					else
						m_itemHead.SetSprite(spriteName);
					break;
				case "Mesosoma items":
					if (!spriteName.StartsWith("empty"))
					{
						// Zero scale hides the bare chest and neck so the item sprites replace
						// them; e.g. "armor" sets "armor-chest", "armor-neck" and "armor-ul".
						_chest.scale = Vector3.zero;
						_neck.scale = Vector3.zero;

						_chestItem.SetSprite(spriteName + "-chest");
						_neckItem.SetSprite(spriteName + "-neck");
						_mesosomaUL.SetSprite(spriteName + "-ul");
					}
					break;
				case "Gaster items":
					if (!spriteName.StartsWith("empty"))
					{
						_gaster.scale = Vector3.zero;
						m_itemGaster.SetSprite(spriteName);
					}
					break;
			}
		}

		public void FBLoad()
		{
			_animator.SetInteger("State", (int)State.Loading);
		}


		public void SetAchiever(long id, string achieverName)
		{
			// An id of -1 means there is no friend to show, so the "first" text is shown instead
			// and no picture is requested.
			if (id != -1L)
			{
				// The variable is set before Refresh so the friend text is rebuilt with this name.
				Localize.instance.SetVariable("friendname", achieverName);
				m_textFirst.SetActive(false);
				m_textAchiever.SetActive(true);
				m_textAchiever.GetComponent<tk2dTextMeshLocalized>().Refresh();
				panelLose_PictureMask.SetActive(true);

				// The picture arrives asynchronously; the state moves to Connected only when the
				// callback has applied the texture.
				GLFacebookUtils.RequestProfilePicture(id.ToString(), delegate(FBResult result)
				{
					myThumbnailLooseImage.GetComponent<Renderer>().material.mainTexture = result.Texture;
					_animator.SetInteger("State", (int)State.Connected);
				});
			}
			else
			{
				m_textFirst.SetActive(true);
				m_textAchiever.SetActive(false);
				panelLose_PictureMask.SetActive(false);

				_animator.SetInteger("State", (int)State.Connected);
			}
		}

		public void SetFBError(int errorType, string message)
		{
			// Only login, logout and feed errors switch to Failed; other error types leave the
			// state unchanged.
			if (errorType == (int)ErrorType.LOGIN || errorType == (int)ErrorType.LOGOUT || errorType == (int)ErrorType.FEED)
				_animator.SetInteger("State", (int)State.Failed);
		}

		#region Callbacks

		/// <summary>
		/// Values are cast to int for the animator's State parameter, so member order fixes them
		/// (Loading 0, Connected 1, Disconnected 2, Failed 3) and must match the animator
		/// controller.
		/// </summary>
		enum State
		{
			Loading,
			Connected,
			Disconnected,
			Failed
		}

		void ACT_Connect()
		{
			if (OnFBConnectAction != null)
				OnFBConnectAction();
		}

		void ACT_Reload()
		{
			if (OnReloadAction != null)
				OnReloadAction();
		}

		void ACT_Quit()
		{
			if (OnQuitAction != null)
				OnQuitAction();
		}
		#endregion

	}
}
