// Stand-in for UnityEngine (Unity 4): yield instructions and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal Coroutines.Wait m_Wait;
		internal object m_WaitObject;
		internal double m_ResumeTime;
		internal int m_YieldFrame;
		internal long m_YieldSerial;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine() {
		}
	}

	// A level loading in the background (Application.LoadLevelAsync).
	public class AsyncOperation : YieldInstruction {
		internal string m_LevelName;
		internal float m_Progress;
		internal bool m_IsDone;

		internal AsyncOperation() {
		}

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; }
	}

	internal static class Coroutines {
		internal enum Wait {
			NextFrame,
			Seconds,
			EndOfFrame,
			Child,
			Download,
			Operation
		}

		private static readonly List<Coroutine> active = new List<Coroutine>();
		private static long serial;

		// Runs the routine up to its first yield; coroutines need an active object, as in Unity.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_GameObject.m_IsTemplate) {
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			active.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co) {
			if (co.m_Done) return;
			bool more;
			try {
				more = co.m_Routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (co.m_Done) return;
			if (!more) {
				Finish(co);
				return;
			}
			object yielded = co.m_Routine.Current;
			co.m_YieldFrame = EngineState.frameCount;
			co.m_YieldSerial = ++serial;
			co.m_WaitObject = yielded;
			co.m_Wait = Wait.NextFrame;
			if (yielded is WaitForSeconds) {
				co.m_Wait = Wait.Seconds;
				co.m_ResumeTime = EngineState.time + ((WaitForSeconds)yielded).m_Seconds;
			} else if (yielded is WaitForEndOfFrame) {
				co.m_Wait = Wait.EndOfFrame;
			} else if (yielded is Coroutine) {
				WaitFor(co, (Coroutine)yielded);
			} else if (yielded is IEnumerator) {
				Coroutine child = Start(co.m_Owner, (IEnumerator)yielded, null);
				if (co.m_Done) return;
				co.m_YieldSerial = ++serial;
				if (child != null) WaitFor(co, child);
			} else if (yielded is WWW) {
				co.m_Wait = Wait.Download;
			} else if (yielded is AsyncOperation) {
				co.m_Wait = Wait.Operation;
			}
		}

		private static void WaitFor(Coroutine co, Coroutine child) {
			co.m_WaitObject = child;
			if (child.m_Done) return;
			co.m_Wait = Wait.Child;
			child.m_Waiters.Add(co);
		}

		// A finished coroutine resumes the ones that wait for it at once.
		private static void Finish(Coroutine co) {
			co.m_Done = true;
			active.Remove(co);
			foreach (Coroutine waiter in co.m_Waiters.ToArray()) {
				if (!waiter.m_Done && waiter.m_Wait == Wait.Child && waiter.m_WaitObject == co && OwnerAlive(waiter)) Advance(waiter);
			}
			co.m_Waiters.Clear();
		}

		private static bool OwnerAlive(Coroutine co) {
			return !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.activeInHierarchy;
		}

		private static void Kill(Coroutine co) {
			co.m_Done = true;
			active.Remove(co);
		}

		// After the Update calls: null, WaitForSeconds, WWW and AsyncOperation waits.
		internal static void ResumeFrame() {
			long startSerial = serial;
			foreach (Coroutine co in active.ToArray()) {
				if (co.m_Done || co.m_YieldSerial > startSerial) continue;
				if (!OwnerAlive(co)) {
					Kill(co);
					continue;
				}
				switch (co.m_Wait) {
				case Wait.NextFrame:
					if (EngineState.frameCount > co.m_YieldFrame) Advance(co);
					break;
				case Wait.Seconds:
					if (EngineState.frameCount > co.m_YieldFrame && EngineState.time >= co.m_ResumeTime - 1E-6) Advance(co);
					break;
				case Wait.Download:
					// The download finishes within the frame that waits for it.
					((WWW)co.m_WaitObject).WaitUntilDone();
					Advance(co);
					break;
				case Wait.Operation:
					if (((AsyncOperation)co.m_WaitObject).isDone) Advance(co);
					break;
				}
			}
		}

		internal static void ResumeEndOfFrame() {
			long startSerial = serial;
			foreach (Coroutine co in active.ToArray()) {
				if (co.m_Done || co.m_Wait != Wait.EndOfFrame || co.m_YieldSerial > startSerial) continue;
				if (!OwnerAlive(co)) {
					Kill(co);
					continue;
				}
				Advance(co);
			}
		}

		internal static void StopByName(MonoBehaviour owner, string methodName) {
			foreach (Coroutine co in active.ToArray()) {
				if ((object)co.m_Owner == owner && co.m_MethodName == methodName) Kill(co);
			}
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine co in active.ToArray()) {
				if ((object)co.m_Owner == owner) Kill(co);
			}
		}

		internal static void StopAllOn(GameObject go) {
			foreach (Coroutine co in active.ToArray()) {
				if ((object)co.m_Owner.m_GameObject == go) Kill(co);
			}
		}

		internal static void Clear() {
			active.Clear();
		}
	}
}
