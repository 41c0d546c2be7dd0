/*
 * A language picker. Each flag button asks Localize to switch to the SystemLanguage name, and the
 * language-changed callback then highlights the matching flag and stores the language on the
 * player model. The highlight is driven only by that callback, so a flag changes only if Localize
 * actually raises OnLanguageChanged.
 */
using System;
using System.Collections.Generic;
using Lib.Localization;
using Lib.Utils;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class	GVPopupLanguages: GVPopup
	{
		private IDictionary<string, tk2dSprite> selectableLang;

		/// <summary>
		/// This holds the flag currently drawn with the white outline; it is null until the first
		/// language change.
		/// </summary>
		private tk2dSprite activeSprite;
	
	
		#region MonoBehaviour


		internal override void VAwake()
		{
			base.VAwake();
			// Maps a language name to its flag background sprite. There are seven fixed lower-case
			// keys, found by transform paths under Flags.
			selectableLang = new Dictionary<String, tk2dSprite>();

			selectableLang.Add("english", transform.Find("Flags/English/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("dutch", transform.Find("Flags/Dutch/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("french", transform.Find("Flags/French/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("german", transform.Find("Flags/German/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("italian", transform.Find("Flags/Italian/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("portuguese", transform.Find("Flags/Portuguese/Flag bg").GetComponent<tk2dSprite>());
			selectableLang.Add("spanish", transform.Find("Flags/Spanish/Flag bg").GetComponent<tk2dSprite>());

			// The callback ignores its argument and reads CurrentLanguage back instead. That value
			// must match one of the seven keys exactly, or the dictionary indexer throws.
			Localize.instance.OnLanguageChanged += (string language) => 
			{
				ActivateFlag(Localize.instance.CurrentLanguage, selectableLang[Localize.instance.CurrentLanguage]);
			};
		}

		internal override void VStart()
		{
			base.VStart();
		}
		#endregion


		#region ClickCallback
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup(Popup);
		}


		private void ACT_English()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.English.ToString());
		}
		
		
		private void ACT_French()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.French.ToString());
		}
		
		
		private void ACT_German()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.German.ToString());
		}
		
		
		private void ACT_Italian()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.Italian.ToString());
		}
		
		
		private void ACT_Spanish()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.Spanish.ToString());
		}
		
		
		private void ACT_Portuguese()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.Portuguese.ToString());
		}
		
		
		private void ACT_Dutch()
		{
			Localize.instance.ChangeLanguage(SystemLanguage.Dutch.ToString());
		}
		#endregion

		
		
		private void ActivateFlag(string name, tk2dSprite sprite)
		{

			// The previous flag goes back to the dark outline before the new one turns white, so
			// at most one flag is highlighted. Choosing the same flag again ends white.
			if (activeSprite != null)
			{
				activeSprite.SetSprite("flag-dark-outline");
			}

			sprite.SetSprite ("flag-white-outline");

			// The language name is saved on the player's model.
			GameData.GDDataManager.ModelGame.player.language = name;

			activeSprite = sprite;
		}


	}
}
