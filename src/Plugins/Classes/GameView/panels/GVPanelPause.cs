/*
 * Runs the pause menu: it finds its level title text and instructions animator, plays the
 * instructions in or out whenever the panel is shown or hidden, and turns each button action into
 * an event for its owner. The help action opens an external web page in the system browser.
 */
using Zalriro.GameLogic;
using Lib.Localization;
using Lib.Utils;
using UnityEngine;

namespace Zalriro.GameView.HUD
{
	public class GVPanelPause : GVPanel
	{
		public delegate void OnActionHandler();

		public event OnActionHandler OnResumeAction;
		public event OnActionHandler OnReloadAction;
		public event OnActionHandler OnQuitAction;

		tk2dTextMeshLocalized m_title;
		Animator m_instructions;

		/// <summary>
		/// Reads and writes the title component directly, so it needs VGetReferences to have run
		/// first, or m_title is still null.
		/// </summary>
		public string LevelKey { get { return m_title.LocalizedKey; } set { m_title.LocalizedKey = value; } }

		#region GamePanel
		protected override void VGetReferences()
		{
			base.VGetReferences();
			m_title = GameObjectUtils.GetComponent<tk2dTextMeshLocalized>(transform.Find("Level Title").gameObject);
			m_instructions = GameObjectUtils.GetComponent<Animator>(transform.Find("Instructions").gameObject);
		}

		public override void Show()
		{
			base.Show();
			// "On" and "Off" must match trigger parameters in the Instructions animator.
			m_instructions.SetTrigger("On");
		}

		public override void Hide()
		{
			base.Hide();
			m_instructions.SetTrigger("Off");
		}
		#endregion

		#region GUI Actions
		void ACT_Resume()
		{
			// The null check keeps a press with no subscribers from throwing.
			if (OnResumeAction != null)
				OnResumeAction();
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

		void ACT_Help()
		{
			Application.OpenURL("http://route.studio.example/?location=antyzreddit");
		}

		#endregion
	}
}
