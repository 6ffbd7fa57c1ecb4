// Stand-in for AKFingerGestures (the maker's kit, FingerGestures-style): finger events raised from the engine's input each frame.
using System.Collections.Generic;
using UnityEngine;

public static class AKFingerGestures {
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

	// Positions are screen pixels, origin at the bottom left.
	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;

	static readonly Dictionary<int, float> downTimes = new Dictionary<int, float>();
	static Vector2 lastMousePosition;

	static AKFingerGestures() {
		EngineHost.FrameUpdate += Update;
	}

	// Touches first; the mouse is finger 0 when no finger touches the screen.
	static void Update() {
		if (Input.touchCount > 0) {
			foreach (Touch touch in Input.touches) {
				switch (touch.phase) {
				case TouchPhase.Began:
					FingerDown(touch.fingerId, touch.position);
					break;
				case TouchPhase.Moved:
					FingerMove(touch.fingerId, touch.position);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					FingerUp(touch.fingerId, touch.position);
					break;
				}
			}
			return;
		}

		Vector2 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) {
			FingerDown(0, mousePosition);
		} else if (Input.GetMouseButton(0) && mousePosition != lastMousePosition) {
			FingerMove(0, mousePosition);
		}
		if (Input.GetMouseButtonUp(0)) {
			FingerUp(0, mousePosition);
		}
		lastMousePosition = mousePosition;
	}

	static void FingerDown(int fingerIndex, Vector2 position) {
		downTimes[fingerIndex] = Time.time;
		if (OnFingerDown != null) {
			OnFingerDown(fingerIndex, position);
		}
	}

	static void FingerMove(int fingerIndex, Vector2 position) {
		if (OnFingerMove != null) {
			OnFingerMove(fingerIndex, position);
		}
	}

	static void FingerUp(int fingerIndex, Vector2 position) {
		float downTime;
		float timeHeldDown = downTimes.TryGetValue(fingerIndex, out downTime) ? Time.time - downTime : 0f;
		downTimes.Remove(fingerIndex);
		if (OnFingerUp != null) {
			OnFingerUp(fingerIndex, position, timeHeldDown);
		}
	}
}
