// Stand-in for UnityEngine (engine core): Input, set only through Host.Execute (touch, key, axis, accel). One finger; the mouse mirrors it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319
	}

	public static class Input {
		// Each queued event takes effect at the start of the next frame, one a frame.
		static readonly Queue<Action> events = new();
		static readonly HashSet<KeyCode> held = new(), down = new(), up = new();
		static readonly Dictionary<string, float> axes = new();
		static Touch touch;
		static bool touching, mouseHeld, mouseDown, mouseUp;
		static Vector3 mouse;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get; internal set; }
		public static int touchCount { get { return touching ? 1 : 0; } }
		public static Touch[] touches { get { return touching ? new[] { touch } : new Touch[0]; } }
		public static Touch GetTouch(int index) {
			if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
			return touch;
		}
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		internal static bool pending { get { return events.Count > 0; } }

		// A Began or Moved touch becomes Stationary, an Ended one goes; a key pressed last frame is up; then the next event.
		internal static void BeginFrame() {
			down.Clear();
			up.Clear();
			up.UnionWith(held);
			held.Clear();
			mouseDown = mouseUp = false;
			if (touching) {
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) touching = false;
				else { touch.phase = TouchPhase.Stationary; touch.deltaPosition = Vector2.zero; }
			}
			if (events.Count > 0) events.Dequeue()();
		}

		internal static void TouchDown(float x, float y) {
			events.Enqueue(() => {
				touch = new Touch { fingerId = 0, position = new Vector2(x, y), phase = TouchPhase.Began, tapCount = 1 };
				touching = mouseHeld = mouseDown = true;
				mouse = new Vector3(x, y, 0f);
			});
		}
		internal static void TouchMove(float x, float y) {
			events.Enqueue(() => {
				if (!touching) { touch = new Touch { fingerId = 0, position = new Vector2(x, y), phase = TouchPhase.Began, tapCount = 1 }; touching = mouseHeld = mouseDown = true; }
				else { touch.deltaPosition = new Vector2(x, y) - touch.position; touch.position = new Vector2(x, y); touch.phase = TouchPhase.Moved; }
				mouse = new Vector3(x, y, 0f);
			});
		}
		internal static void TouchUp() {
			events.Enqueue(() => {
				if (!touching) return;
				touch.phase = TouchPhase.Ended;
				mouseHeld = false;
				mouseUp = true;
			});
		}
		internal static void Key(KeyCode key) { events.Enqueue(() => { held.Add(key); down.Add(key); }); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void Reset() {
			events.Clear(); held.Clear(); down.Clear(); up.Clear(); axes.Clear();
			touching = mouseHeld = mouseDown = mouseUp = false;
			touch = default;
			mouse = Vector3.zero;
			acceleration = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
