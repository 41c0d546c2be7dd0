namespace Zalriro.GameView
{
	/// <summary>
	/// Keys shared by the view scripts.
	/// </summary>
	public static class GVConstants
	{
		// PlayerPrefs key: the digging bar helper has been shown once.
		public const string DIGGING_DONE = "tuto.digging.done";
	}
}
