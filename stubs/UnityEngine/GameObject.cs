// Stand-in for UnityEngine (Unity 4): game objects and their components.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsTemplate;
		internal bool m_PendingAwake;
		private string m_Tag = "Untagged";

		public bool isStatic;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			m_IsTemplate = EngineState.templateDepth > 0;
			m_Transform = new Transform();
			EngineState.RegisterObject(this);
			EngineState.Attach(this, m_Transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag {
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent) {
					if (!t.m_GameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineState.RefreshActiveState(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			if (componentType == typeof(Transform)) return null;
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				RequireComponent require = (RequireComponent)attribute;
				foreach (Type required in new Type[] { require.m_Type0 }) {
					if (required != null && GetComponent(required) == null) AddComponent(required);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if (component is Collider2D && spriteRenderer != null && spriteRenderer.sprite != null) ((Collider2D)component).FitToSprite(spriteRenderer.sprite.bounds);
			EngineState.Attach(this, component);
			return component;
		}

		// Adds a component by its class name, searching the loaded assemblies.
		public Component AddComponent(string className) {
			Type type = EngineState.FindComponentType(className);
			if (type == null) {
				Debug.LogError("AddComponent: no component class named '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// Matches the class name, any base class name or any implemented interface name.
		public Component GetComponent(string type) {
			foreach (Component c in m_Components) {
				if (EngineState.TypeHasName(c.GetType(), type)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in m_Components) {
				if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		// Self first, then the children depth first; active objects only.
		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_Transform.m_Children) {
				c = child.m_GameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) {
				if (c is T) found.Add((T)(object)c);
			}
			foreach (Transform child in go.m_Transform.m_Children) {
				CollectInChildren(child.m_GameObject, includeInactive, found);
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// Finds an active scene object by name, or by an "a/b" path.
		public static GameObject Find(string name) {
			return EngineState.FindGameObject(name);
		}
	}
}
