/*
 * Loads semicolon-separated translation tables from text assets in the Resources "Lang" folder and
 * returns translated strings by key. ChangeLanguage calls Load, which uses GetDictionary to merge
 * the assets, check the header for the language column and replace the active table. GetString
 * reads that table and fills in '#name' variables set through SetVariable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Lib.GameEngine.States;

namespace Lib.Localization {

	public delegate void OnLanguageChangedHandler(String language);

	public class Localize : GameBehaviour, ILocalize {

		private const int KEY_COLUMN = 0;
		private const char DELIMITER = ';'; 
		private const char VAR_PREFIX = '#';
		private const char NEW_LINE = '\n';
		private const string LANG_FOLDER = "Lang";
		private const string COMMENT_START = "//";

		public static ILocalize instance { get; private set; }

		public SystemLanguage m_fallbackLanguage;

		private IDictionary<String, String> _texts;

		/// <summary>
		/// Variable values keyed by name without the '#' prefix; created in VAwake, which must run
		/// before SetVariable or GetString.
		/// </summary>
		private IDictionary<String, String> m_variables;

		private IDictionary<String, String> Texts {

			get {

				if (_texts == null) {
					GameManager.instance.LogWarning("Localize not initialized. Texts dictionary was null.", this);
				}

				return _texts; 
			}
			set { 
				_texts = value;
			}
		}

		public event OnLanguageChangedHandler OnLanguageChanged;

		private String m_currentLanguage;

		public String CurrentLanguage {

			get { return m_currentLanguage; }

			// Each assignment lower-cases the name and raises OnLanguageChanged.
			private set {
				
				m_currentLanguage = value.ToLower();

				if (OnLanguageChanged != null) {
					OnLanguageChanged(m_currentLanguage);
				}
			}
		}

		private void Awake() {
			instance = this;
		}

		internal override void VAwake() {
			m_variables = new Dictionary<String, String>();
		}

		/// <summary>
		/// Returns true only when the requested language is found. Otherwise it switches to the
		/// system language, or failing that to m_fallbackLanguage, and returns false. Asking for
		/// the current language returns false without reloading.
		/// </summary>
		public bool ChangeLanguage(String language) {

			if (language == null) {
				throw new ArgumentNullException();
			}

			language = language.ToLower();

			if (language == CurrentLanguage) {
				GameManager.instance.LogInfo("Language " + language + " already selected.", this);
				return false;
			}

			if (Load(language)) {

				CurrentLanguage = language;

				GameManager.instance.LogInfo("Switched to language " + language + ".", this);

				return true;

			} else {

				GameManager.instance.LogWarning("Language " + language + " has not been found in either texts or sprites. Trying system language instead.", this);

				if (!Load(Application.systemLanguage.ToString())) {

					GameManager.instance.LogWarning("Language " + Application.systemLanguage.ToString() + " has not been found. Loaded English.", this);
					Load(m_fallbackLanguage.ToString());

					CurrentLanguage = m_fallbackLanguage.ToString();

				} else {
					CurrentLanguage = Application.systemLanguage.ToString();
				}

				return false;
			}
		}

		/// <summary>
		/// Unknown keys give an empty string. Each '#'+name is replaced, so with score=5 the text
		/// 'Points: #score' becomes 'Points: 5'.
		/// </summary>
		public String GetString(String key){

			String value;

			if (Texts.TryGetValue(key, out value)) {

				foreach (var variable in m_variables) {
					value = value.Replace(VAR_PREFIX + variable.Key, variable.Value);
				}

				return value;
			}

			return String.Empty;
		}

		public void SetVariable(String variable, String value) {
			
			if (m_variables.ContainsKey(variable)) {
				m_variables[variable] = value;
			} else {
				m_variables.Add(variable, value);
			}
		}

		/// <summary>
		/// When the language is missing, Texts is still set to null, so the previous table is
		/// dropped.
		/// </summary>
		private bool Load(String language) {

			Dictionary<String, String> texts = GetDictionary(language, LANG_FOLDER);

			Texts = texts;

			return (texts != null);
		}

		/// <summary>
		/// Each asset after the first loses its first line, so its rows are appended under the
		/// first file's header.
		/// </summary>
		private Dictionary<String, String> GetDictionary(String language, String folder) {

			var sources = Resources.LoadAll(folder);
			var data = String.Empty;
			var ignoreHeaderOfCombinedFiles = false;

			for (var source = 0; source < sources.Length; source++) {

				var textAsset = (TextAsset) sources[source];

				if (textAsset != null && ignoreHeaderOfCombinedFiles) {

					var dataLines = textAsset.text.Split(NEW_LINE).Skip(1).ToArray();

					data += NEW_LINE + String.Join(NEW_LINE.ToString(), dataLines);
				}
				else if (textAsset != null) {
					data += textAsset.text;
					ignoreHeaderOfCombinedFiles = true;
				}
			}

			var text = new StringReader(data);
			String result = text.ReadLine();
			// The header row names a language for each column; column 0 holds the key.
			String[] languages = result.ToLower().Split(DELIMITER);

			if (Array.IndexOf(languages, language.ToLower()).Equals(-1)) {
				return null;
			}

			var texts = new Dictionary<String, String>();

			language = language.ToLower();

			while ((result = text.ReadLine()) != null) {

				if (result.StartsWith(COMMENT_START) || result.Equals(String.Empty)) {
					continue;
				}

				String[] values;

				if ((values = result.Split(DELIMITER)) != null) {

					// With header 'key;en;fr', the row 'HELLO;Hello;Bonjour' and language 'fr',
					// index 2 gives 'Bonjour'. A repeated key keeps its first text, and a row too
					// short to reach the column adds nothing.
					for (var index = 0; index < values.Length; index++) {
						if (language.Equals(languages[index]) && !texts.ContainsKey(values[0])) {
							texts.Add(values[0], FormatValue(values[index]));
							break;
						}
					}
				}
			}

			return texts;
		}

		/// <summary>
		/// Turns the two characters backslash and n into a real line break.
		/// </summary>
		private String FormatValue(String value) {
			return value.Replace("\\n", NEW_LINE.ToString());
		}
	}
}
