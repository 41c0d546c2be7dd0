// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh keeps its text; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public int maxChars = 16;

	public void Commit() {}

	internal override string ShowInfo() { return "text=" + text?.Replace("\n", "\\n"); }
}
