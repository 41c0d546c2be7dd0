using UnityEngine;
using Lib.GameEngine.States;
using Lib.InGame.Terrain2D;

namespace Zalriro.GameLogic
{
	// The level camera: follows the hero down; in preview (freecam) the preview bar drives it from the
	// start of the level (ratio 1) to the bottom of the terrain (ratio 0).
	public class GLCamera : PausableBehaviour
	{
		private const float FOLLOW_SPEED = 5f;

		public static GLCamera instance { get; private set; }

		public float PreviewTargetRatio { get; set; }

		private Vector3 _home;
		private bool _preview;
		private float _bottom;

		internal void Awake()
		{
			instance = this;
		}

		internal override void VAwake()
		{
			base.VAwake();
			_home = transform.position;
			GLLevelStates.instance.OnLevelStateChanged += (LevelState state) => {
				if (state == LevelState.Reloaded) {
					_preview = false;
					transform.position = _home;
				}
			};
		}

		public void SwitchToPreview()
		{
			Terrain2D terrain = FindObjectOfType<Terrain2D>();
			_bottom = terrain != null ? Mathf.Min(terrain.transform.position.y, _home.y) : _home.y;
			_preview = true;
		}

		public void EndPreview()
		{
			_preview = false;
		}

		internal override void VLateUpdate()
		{
			if (!_preview && GLHero.instance.Teleporting)
				return;
			float targetY = _preview ? Mathf.Lerp(_bottom, _home.y, PreviewTargetRatio) : GLHero.instance.Position.y;
			Vector3 position = transform.position;
			position.y = Mathf.Lerp(position.y, targetY, Mathf.Clamp01(Time.deltaTime * FOLLOW_SPEED));
			transform.position = position;
		}
	}
}
