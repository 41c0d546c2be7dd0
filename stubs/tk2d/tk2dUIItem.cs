// Stand-in for 2D Toolkit (tk2d): tk2dUIItem (a button: events and SendMessage when pressed), tk2dUIManager (touches press the items under them) and tk2dUIScrollableArea.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

	public bool IsPressed { get; private set; }

	// A tap: the finger goes down on the item, then up on it.
	public void SimulateClick() {
		SimulateDown();
		SimulateUpClick();
	}

	public void SimulateDown() {
		if (IsPressed || !isActiveAndEnabled) return;
		IsPressed = true;
		Raise(OnDown, OnDownUIItem, SendMessageOnDownMethodName);
	}

	// The finger lifts over the item: up, click, release.
	public void SimulateUpClick() {
		if (!IsPressed) return;
		IsPressed = false;
		Raise(OnUp, OnUpUIItem, SendMessageOnUpMethodName);
		Raise(OnClick, OnClickUIItem, SendMessageOnClickMethodName);
		Raise(OnRelease, OnReleaseUIItem, SendMessageOnReleaseMethodName);
	}

	void Raise(Action e, Action<tk2dUIItem> eItem, string method) {
		e?.Invoke();
		eItem?.Invoke(this);
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
			sendMessageTarget.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}

// The scene's UI input: a touch that begins on a tk2dUIItem's collider presses the item (held controls); its end releases it.
public class tk2dUIManager : MonoBehaviour {
	tk2dUIItem pressed;

	void Update() {
		if (Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began) {
			Camera cam = Camera.main;
			Vector2 point = cam != null ? (Vector2)cam.ScreenToWorldPoint(touch.position) : touch.position;
			RaycastHit2D hit = Physics2D.Raycast(point, Vector2.zero);
			pressed = hit.collider != null ? hit.collider.GetComponent<tk2dUIItem>() : null;
			if (pressed != null) pressed.SimulateDown();
		} else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && pressed != null) {
			pressed.SimulateUpClick();
			pressed = null;
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour {
	public float ContentLength;
	float value;

	public float Value {
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}
