/*
 * Holds a localization key; assigning LocalizedKey stores it and calls Refresh, while writing
 * m_localizedKey directly does not.
 */
using UnityEngine;
using Lib.GameEngine.States;

public class tk2dSpriteLocalized : GameBehaviour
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
		base.VAwake();
	}

	public void Refresh() {
	}
}
