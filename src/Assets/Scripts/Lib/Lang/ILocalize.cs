using System;

namespace Lib.Localization {
	public interface ILocalize {
		event OnLanguageChangedHandler OnLanguageChanged;
		String CurrentLanguage { get; }
		bool ChangeLanguage(String language);
		String ThatString(String key);
		void SetVariable(String variable, String value);
	}
}
