/*
 * Localization contract: the current language, switching it with a change event, keyed string
 * lookup and variables.
 */
using System;

namespace Lib.Localization {
	public interface ILocalize {
		event OnLanguageChangedHandler OnLanguageChanged;
		String CurrentLanguage { get; }
		bool ChangeLanguage(String language);
		String GetString(String key);
		void SetVariable(String variable, String value);
	}
}
