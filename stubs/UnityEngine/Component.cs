// Stand-in for UnityEngine (Unity 4): components, behaviours and scripts.
using System;
using System.Collections;

namespace UnityEngine {

	public class Component : Object {
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_EngineEnabled;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }

		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }

		internal override void SetName(string value) {
			if (m_GameObject != null) m_GameObject.name = value;
			else base.SetName(value);
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Collider2D collider2D { get { return m_GameObject.collider2D; } }

		// Engine-side reactions of built-in components to their life cycle.
		internal virtual void EngineEnable() {
		}

		internal virtual void EngineDisable() {
		}

		// Whether the component counts as enabled (Behaviours and Renderers can be disabled).
		internal virtual bool IsEnabledSelf() { return true; }
	}

	public class Behaviour : Component {
		[SerializeField] private bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineState.RefreshComponent(this);
			}
		}

		internal override bool IsEnabledSelf() { return m_Enabled; }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_EnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		// Starts the method of that name (any access level) as a coroutine that StopCoroutine(methodName) can stop.
		public Coroutine StartCoroutine(string methodName, object value) {
			System.Reflection.MethodInfo method = Messages.FindCoroutineMethod(GetType(), methodName);
			if (method == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try {
				object[] args = null;
				System.Reflection.ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1) {
					Type parameterType = parameters[0].ParameterType;
					args = new object[] { value == null && parameterType.IsValueType ? Activator.CreateInstance(parameterType) : value };
				}
				routine = method.Invoke(this, args) as IEnumerator;
			} catch (System.Reflection.TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
			if (routine == null) return null;
			return Coroutines.Start(this, routine, methodName);
		}

		// Stops only the coroutines started by name with that name.
		public void StopCoroutine(string methodName) {
			Coroutines.StopByName(this, methodName);
		}

		public void StopAllCoroutines() {
			Coroutines.StopAll(this);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
