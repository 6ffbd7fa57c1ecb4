// Stand-in for UnityEngine (Unity 4): touches and mouse, fed by the host, and OnMouseDown/OnMouseUp.
using System.Collections.Generic;

namespace UnityEngine {

	public enum TouchPhase {
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch {
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public static class Input {
		internal enum HostEvent {
			Down,
			Move,
			Up,
			Cancel
		}

		private struct QueuedEvent {
			public HostEvent kind;
			public Vector2 position;
		}

		// One finger: its queued host events and the touch it shows this frame.
		private class Finger {
			public int id;
			public bool down;
			public Vector2 position;
			public Vector2 delta;
			public TouchPhase phase;
			public readonly Queue<QueuedEvent> events = new Queue<QueuedEvent>();
		}

		private static readonly List<Finger> fingers = new List<Finger>();
		private static Touch[] s_Touches = new Touch[0];

		private static readonly Queue<QueuedEvent> mouseEvents = new Queue<QueuedEvent>();
		private static Vector2 s_MousePosition;
		private static bool s_MouseHeld;
		private static bool s_MouseDownThisFrame;
		private static bool s_MouseUpThisFrame;
		private static GameObject mouseTarget;

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index) {
			if (index < 0 || index >= s_Touches.Length) throw new UnityException("Index out of bounds.");
			return s_Touches[index];
		}

		public static Vector3 mousePosition { get { return new Vector3(s_MousePosition.x, s_MousePosition.y, 0f); } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDownThisFrame; }
		public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUpThisFrame; }

		internal static void QueueTouch(HostEvent kind, int fingerId, Vector2 position) {
			Finger finger = null;
			foreach (Finger f in fingers) {
				if (f.id == fingerId) finger = f;
			}
			if (finger == null) {
				finger = new Finger();
				finger.id = fingerId;
				fingers.Add(finger);
			}
			QueuedEvent e;
			e.kind = kind;
			e.position = position;
			finger.events.Enqueue(e);
		}

		internal static void QueueMouse(HostEvent kind, Vector2 position) {
			QueuedEvent e;
			e.kind = kind;
			e.position = position;
			mouseEvents.Enqueue(e);
		}

		// A touch that went down and up between two frames shows Began, then Ended on the next frame.
		internal static void BeginFrame() {
			List<Touch> current = new List<Touch>();
			foreach (Finger f in fingers.ToArray()) {
				if (f.down && (f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled)) f.down = false;
				if (!f.down) {
					while (f.events.Count > 0 && f.events.Peek().kind != HostEvent.Down) f.events.Dequeue();
					if (f.events.Count == 0) {
						fingers.Remove(f);
						continue;
					}
					f.down = true;
					f.position = f.events.Dequeue().position;
					f.delta = Vector2.zero;
					f.phase = TouchPhase.Began;
				} else {
					Vector2 previous = f.position;
					TouchPhase phase = TouchPhase.Stationary;
					while (f.events.Count > 0) {
						QueuedEvent e = f.events.Dequeue();
						if (e.kind == HostEvent.Down) continue;
						if (e.kind == HostEvent.Cancel) {
							phase = TouchPhase.Canceled;
							break;
						}
						f.position = e.position;
						if (e.kind == HostEvent.Up) {
							phase = TouchPhase.Ended;
							break;
						}
					}
					f.delta = f.position - previous;
					if (phase == TouchPhase.Stationary && f.delta != Vector2.zero) phase = TouchPhase.Moved;
					f.phase = phase;
				}
				Touch t = new Touch();
				t.m_FingerId = f.id;
				t.m_Position = f.position;
				t.m_Phase = f.phase;
				current.Add(t);
			}
			s_Touches = current.ToArray();
			UpdateMouse();
		}

		private static void UpdateMouse() {
			s_MouseDownThisFrame = false;
			s_MouseUpThisFrame = false;
			while (mouseEvents.Count > 0) {
				QueuedEvent e = mouseEvents.Dequeue();
				s_MousePosition = e.position;
				if (e.kind == HostEvent.Down && !s_MouseHeld) {
					s_MouseHeld = true;
					s_MouseDownThisFrame = true;
					break;
				}
				if (e.kind == HostEvent.Up && s_MouseHeld) {
					s_MouseHeld = false;
					s_MouseUpThisFrame = true;
					break;
				}
			}
			if (s_MouseDownThisFrame) {
				mouseTarget = ObjectUnderMouse();
				SendMouse(mouseTarget, "OnMouseDown");
			}
			if (s_MouseUpThisFrame) {
				GameObject target = mouseTarget;
				mouseTarget = null;
				SendMouse(target, "OnMouseUp");
			}
		}

		private static void SendMouse(GameObject target, string message) {
			if (target == null) return;
			foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>()) {
				if (b.m_EnableCalled && !b.m_Destroyed) Messages.Send(b, message);
			}
		}

		// A GUITexture under the mouse wins; else the collider nearest the camera (smallest z).
		private static GameObject ObjectUnderMouse() {
			Vector3 mouse = mousePosition;
			for (int i = EngineState.guiTextures.Count - 1; i >= 0; i--) {
				GUITexture gt = EngineState.guiTextures[i];
				if (gt.enabled && gt.m_GameObject.activeInHierarchy && gt.HitTest(mouse)) return gt.m_GameObject;
			}
			Camera cam = Camera.main;
			if (cam == null) return null;
			Vector3 world = cam.ScreenToWorldPoint(mouse);
			GameObject best = null;
			float bestZ = 0f;
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(new Vector2(world.x, world.y), Vector2.zero)) {
				float z = hit.transform.position.z;
				if (best == null || z < bestZ) {
					best = hit.collider.m_GameObject;
					bestZ = z;
				}
			}
			return best;
		}

		internal static void Clear() {
			fingers.Clear();
			s_Touches = new Touch[0];
			mouseEvents.Clear();
			s_MousePosition = Vector2.zero;
			s_MouseHeld = false;
			s_MouseDownThisFrame = false;
			s_MouseUpThisFrame = false;
			mouseTarget = null;
		}
	}
}
