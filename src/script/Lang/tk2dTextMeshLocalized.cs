/*
 * Shows the Localize text for a key on the sibling tk2dTextMesh. It subscribes to language changes
 * in Init, redraws on each change and unsubscribes on destroy.
 */
using UnityEngine;

using Lib.GameEngine.States;
using Lib.Localization;


public class tk2dTextMeshLocalized : GameBehaviour
{

	private tk2dTextMesh m_textMesh;

	public string m_localizedKey;

	public string LocalizedKey {
		get {
			return m_localizedKey;
		}
		set { 
			m_localizedKey = value;
			Refresh();
		}
	}


	internal override void VAwake() {

		if (m_textMesh == null) {
			Init();
		}
	}

	/// <summary>
	/// Refreshes only if VAwake did not initialize; otherwise the first text comes from a key
	/// change or language switch.
	/// </summary>
	private void Start() {

		if (m_textMesh == null) {
			Init();
			Refresh();
		}
	}

	private void Init() {

		m_textMesh = GetComponent<tk2dTextMesh>();

		if (m_textMesh != null && Localize.instance != null) {
			Localize.instance.OnLanguageChanged += OnLanguageChanged;
		} else {
			Debug.LogWarning(GetType() + ": tk2dTextMesh was not found on " + gameObject.name + " or Localize instance was null.");
		}
	}

	private void OnLanguageChanged(string language) {
		Refresh();
	}

	private void OnDestroy() {
		if (Localize.instance != null) {
			Localize.instance.OnLanguageChanged -= OnLanguageChanged;
		}
	}

	public void Refresh() {

		string text = Localize.instance.GetString(m_localizedKey);

		// maxChars is set to the text length so every character fits, then Commit rebuilds the
		// mesh.
		m_textMesh.maxChars = text.Length;
		m_textMesh.text = text;
		m_textMesh.Commit();
	}
}
