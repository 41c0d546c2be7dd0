// Stand-in for UnityEngine (engine core): Input, set only through Host.Execute (touch, key, axis, accel). A touch per finger id (ended, or cancelled by the system); the mouse mirrors finger 0.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Touches, keys and the mouse change only when BeginFrame runs at each frame's start, so a
	/// queued key reads as held for one frame only, unlike Unity's GetKey, which stays true while
	/// the key is down.
	/// </summary>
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
		static readonly List<Touch> fingers = new();
		static bool mouseHeld, mouseDown, mouseUp;
		static Vector3 mouse;

		/// <summary>
		/// Setting this to false changes nothing here, while Unity then reports at most one touch.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get; internal set; }
		public static int touchCount { get { return fingers.Count; } }
		public static Touch[] touches { get { return fingers.ToArray(); } }
		public static Touch GetTouch(int index) {
			if (index < 0 || index >= fingers.Count) throw new ArgumentException("Index out of bounds.");
			return fingers[index];
		}
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0, which mirrors finger 0, ever reads as pressed; Unity also reports buttons
		/// 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// An axis never set gives 0 here, where Unity throws an ArgumentException, and GetAxisRaw
		/// returns the same value, without the smoothing Unity applies to GetAxis.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		internal static bool pending { get { return events.Count > 0; } }

		// Began or Moved touches become Stationary, Ended ones go; a key pressed last frame is up; then the next event.
		internal static void BeginFrame() {
			down.Clear();
			up.Clear();
			up.UnionWith(held);
			held.Clear();
			mouseDown = mouseUp = false;
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < fingers.Count; i++) {
				Touch t = fingers[i];
				t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
				fingers[i] = t;
			}
			if (events.Count > 0) events.Dequeue()();
		}

		static int Finger(int id) { return fingers.FindIndex(t => t.fingerId == id); }
		static void Begin(int finger, float x, float y) {
			Touch t = new Touch { fingerId = finger, position = new Vector2(x, y), phase = TouchPhase.Began, tapCount = 1 };
			int i = Finger(finger);
			if (i < 0) fingers.Add(t);
			else fingers[i] = t;
			if (finger == 0) mouseHeld = mouseDown = true;
		}

		internal static void TouchDown(float x, float y, int finger = 0) {
			events.Enqueue(() => {
				Begin(finger, x, y);
				if (finger == 0) mouse = new Vector3(x, y, 0f);
			});
		}
		internal static void TouchMove(float x, float y, int finger = 0) {
			events.Enqueue(() => {
				int i = Finger(finger);
				if (i < 0) Begin(finger, x, y);
				else { Touch t = fingers[i]; t.deltaPosition = new Vector2(x, y) - t.position; t.position = new Vector2(x, y); t.phase = TouchPhase.Moved; fingers[i] = t; }
				if (finger == 0) mouse = new Vector3(x, y, 0f);
			});
		}
		internal static void TouchUp(int finger = 0, TouchPhase phase = TouchPhase.Ended) {
			events.Enqueue(() => {
				int i = Finger(finger);
				if (i < 0) return;
				Touch t = fingers[i];
				t.phase = phase;
				fingers[i] = t;
				if (finger != 0) return;
				mouseHeld = false;
				mouseUp = true;
			});
		}
		internal static void Key(KeyCode key) { events.Enqueue(() => { held.Add(key); down.Add(key); }); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void Reset() {
			events.Clear(); held.Clear(); down.Clear(); up.Clear(); axes.Clear();
			fingers.Clear();
			mouseHeld = mouseDown = mouseUp = false;
			mouse = Vector3.zero;
			acceleration = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
