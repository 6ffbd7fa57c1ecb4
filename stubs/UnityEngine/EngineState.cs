// Stand-in for UnityEngine (Unity 4): the scene, the life cycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	internal static class EngineState {
		// Objects made while templateDepth > 0 are prefab templates; while deferDepth > 0, Awake and OnEnable wait.
		internal static int templateDepth;
		internal static int deferDepth;
		internal static bool inFrame;

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Component> sceneComponents = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<GUITexture> guiTextures = new List<GUITexture>();
		private static readonly List<GameObject> pendingAwake = new List<GameObject>();

		private struct PendingDestroy {
			public Object obj;
			public double time;
		}

		private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

		// Time
		internal static double time;
		internal static float deltaTime;
		internal static int frameCount;
		internal static double levelLoadTime;

		// Levels
		internal static readonly List<string> levelNames = new List<string>();
		internal static readonly Dictionary<string, Action> levelBuilders = new Dictionary<string, Action>();
		internal static string loadedLevelName = "";
		internal static int loadedLevel;
		private static string pendingLevel;
		internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();

		internal static event Action FrameUpdate;

		// ---- objects and components ----

		internal static void RegisterObject(GameObject go) {
			if (!go.m_IsTemplate) sceneObjects.Add(go);
		}

		internal static void Attach(GameObject go, Component c) {
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.m_IsTemplate || deferDepth > 0) Cloner.FillSerializedDefaults(c);
			if (go.m_IsTemplate) return;
			sceneComponents.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (c is Camera) cameras.Add((Camera)c);
			if (c is Collider2D) colliders.Add((Collider2D)c);
			if (c is GUITexture) guiTextures.Add((GUITexture)c);
			if (deferDepth > 0) MarkPending(go);
			else SyncComponent(c, go.activeInHierarchy);
		}

		private static void Detach(Component c) {
			sceneComponents.Remove(c);
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			if (c is Camera) cameras.Remove((Camera)c);
			if (c is Collider2D) colliders.Remove((Collider2D)c);
			if (c is GUITexture) guiTextures.Remove((GUITexture)c);
		}

		private static void MarkPending(GameObject go) {
			if (go.m_IsTemplate || go.m_PendingAwake) return;
			go.m_PendingAwake = true;
			pendingAwake.Add(go);
		}

		internal static void BeginDefer() {
			deferDepth++;
		}

		// Runs the waiting Awake/OnEnable calls object by object once nothing defers them any more.
		internal static void EndDefer() {
			deferDepth--;
			while (deferDepth == 0 && pendingAwake.Count > 0) {
				GameObject[] batch = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (GameObject go in batch) go.m_PendingAwake = false;
				foreach (GameObject go in batch) {
					if (!go.m_Destroyed) Sync(go);
				}
			}
		}

		// Brings the components of one object in line with its active state.
		private static void Sync(GameObject go) {
			bool active = go.activeInHierarchy;
			foreach (Component c in go.m_Components.ToArray()) {
				if (c.m_Destroyed) continue;
				SyncComponent(c, active);
				if (go.m_Destroyed) return;
				active = go.activeInHierarchy;
			}
			if (!active) Coroutines.StopAllOn(go);
		}

		internal static void SyncComponent(Component c, bool active) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (active) {
					if (!b.m_Awoken) {
						b.m_Awoken = true;
						Messages.Send(b, "Awake");
						if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
					}
					if (b.enabled && !b.m_EnableCalled) {
						b.m_EnableCalled = true;
						Messages.Send(b, "OnEnable");
					} else if (!b.enabled && b.m_EnableCalled) {
						b.m_EnableCalled = false;
						Messages.Send(b, "OnDisable");
					}
				} else if (b.m_EnableCalled) {
					b.m_EnableCalled = false;
					Messages.Send(b, "OnDisable");
				}
				return;
			}
			bool on = active && c.IsEnabledSelf();
			if (on == c.m_EngineEnabled) return;
			c.m_EngineEnabled = on;
			if (on) c.EngineEnable();
			else c.EngineDisable();
		}

		internal static void RefreshActiveState(GameObject root) {
			if (root.m_IsTemplate || root.m_Destroyed) return;
			List<GameObject> subtree = Subtree(root);
			if (deferDepth > 0) {
				foreach (GameObject go in subtree) MarkPending(go);
				return;
			}
			foreach (GameObject go in subtree) {
				if (!go.m_Destroyed) Sync(go);
			}
		}

		internal static void RefreshComponent(Component c) {
			GameObject go = c.m_GameObject;
			if (go == null || go.m_IsTemplate || c.m_Destroyed) return;
			if (deferDepth > 0 || go.m_PendingAwake) {
				MarkPending(go);
				return;
			}
			SyncComponent(c, go.activeInHierarchy);
		}

		internal static List<GameObject> Subtree(GameObject root) {
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root, list);
			return list;
		}

		private static void AddSubtree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) AddSubtree(child.m_GameObject, list);
		}

		// ---- lookups ----

		internal static IEnumerable<Object> FindLive(Type type) {
			if (typeof(GameObject).IsAssignableFrom(type)) {
				foreach (GameObject go in sceneObjects.ToArray()) {
					if (go.activeInHierarchy) yield return go;
				}
				yield break;
			}
			foreach (Component c in sceneComponents.ToArray()) {
				if (type.IsInstanceOfType(c) && !c.m_Destroyed && c.m_GameObject.activeInHierarchy) yield return c;
			}
		}

		internal static GameObject FindGameObject(string name) {
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in sceneObjects) {
					if (go.name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in sceneObjects) {
				if (go.name != parts[0] || (fromRoot && go.m_Transform.m_Parent != null)) continue;
				Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		internal static Type FindComponentType(string className) {
			Type found;
			if (componentTypes.TryGetValue(className, out found)) return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
					if (t.Name != className && t.FullName != className) continue;
					// The engine's own class wins over a game class of the same name.
					if (found == null || t.Namespace == "UnityEngine") found = t;
				}
			}
			if (found != null) componentTypes[className] = found;
			return found;
		}

		internal static bool TypeHasName(Type type, string name) {
			for (Type t = type; t != null; t = t.BaseType) {
				if (t.Name == name) return true;
			}
			foreach (Type i in type.GetInterfaces()) {
				if (i.Name == name) return true;
			}
			return false;
		}

		internal static Camera MainCamera() {
			foreach (Camera cam in cameras) {
				if (cam.enabled && cam.m_GameObject.activeInHierarchy && (cam.m_GameObject.tag == "MainCamera" || cam.m_GameObject.name == "Main Camera")) return cam;
			}
			return null;
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay) {
			PendingDestroy entry;
			entry.obj = obj;
			entry.time = time + Math.Max(0f, delay);
			pendingDestroys.Add(entry);
		}

		private static void ProcessDestroys() {
			bool any = true;
			while (any) {
				any = false;
				for (int i = 0; i < pendingDestroys.Count; i++) {
					if (pendingDestroys[i].time > time + 1E-6) continue;
					Object obj = pendingDestroys[i].obj;
					pendingDestroys.RemoveAt(i);
					DestroyNow(obj);
					any = true;
					break;
				}
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				if (c.m_GameObject == null || c.m_GameObject.m_IsTemplate) {
					c.m_Destroyed = true;
					if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
					return;
				}
				DisableForDestroy(c);
				if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Messages.Send((MonoBehaviour)c, "OnDestroy");
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				Detach(c);
				if (c is MonoBehaviour) Coroutines.StopAll((MonoBehaviour)c);
				return;
			}
			obj.m_Destroyed = true;
		}

		private static void DisableForDestroy(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (b.m_EnableCalled) {
					b.m_EnableCalled = false;
					Messages.Send(b, "OnDisable");
				}
			} else if (c.m_EngineEnabled) {
				c.m_EngineEnabled = false;
				c.EngineDisable();
			}
		}

		// OnDisable for the whole hierarchy, then OnDestroy, then the objects are gone.
		private static void DestroyGameObject(GameObject root) {
			if (root.m_IsTemplate) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			List<GameObject> subtree = Subtree(root);
			foreach (GameObject go in subtree) {
				foreach (Component c in go.m_Components.ToArray()) DisableForDestroy(c);
			}
			foreach (GameObject go in subtree) {
				foreach (Component c in go.m_Components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.m_Awoken && !b.m_Destroyed) Messages.Send(b, "OnDestroy");
				}
			}
			foreach (GameObject go in subtree) {
				go.m_Destroyed = true;
				sceneObjects.Remove(go);
				foreach (Component c in go.m_Components) {
					c.m_Destroyed = true;
					Detach(c);
				}
				Coroutines.StopAllOn(go);
			}
			Transform parent = root.m_Transform.m_Parent;
			if (parent != null) parent.m_Children.Remove(root.m_Transform);
		}

		private static void DestroyScene() {
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
			}
			foreach (GameObject go in sceneObjects.ToArray()) {
				if (!go.m_Destroyed) DestroyGameObject(go);
			}
			pendingDestroys.Clear();
		}

		// ---- levels ----

		internal static void RegisterLevel(string name, Action build) {
			if (!levelBuilders.ContainsKey(name)) levelNames.Add(name);
			levelBuilders[name] = build;
		}

		internal static void LoadLevel(string name) {
			if (!levelBuilders.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (inFrame) pendingLevel = name;
			else PerformLoad(name);
		}

		internal static void LoadLevel(int index) {
			if (index < 0 || index >= levelNames.Count) {
				Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(levelNames[index]);
		}

		private static void PerformLoad(string name) {
			DestroyScene();
			loadedLevelName = name;
			loadedLevel = levelNames.IndexOf(name);
			levelLoadTime = time;
			BeginDefer();
			try {
				levelBuilders[name]();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				EndDefer();
			}
		}

		private static void ProcessLevelLoads() {
			foreach (AsyncOperation op in asyncLoads.ToArray()) {
				op.m_Progress = 0.9f;
				if (!op.allowSceneActivation) continue;
				asyncLoads.Remove(op);
				PerformLoad(op.m_LevelName);
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
			if (pendingLevel != null) {
				string name = pendingLevel;
				pendingLevel = null;
				PerformLoad(name);
			}
		}

		// ---- frames ----

		internal static void Step() {
			inFrame = true;
			try {
				frameCount++;
				deltaTime = EngineHost.FrameTime;
				time += EngineHost.FrameTime;
				Input.BeginFrame();

				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (b.m_Started || !b.m_EnableCalled || b.m_Destroyed) continue;
					b.m_Started = true;
					IEnumerator routine = Messages.Send(b, "Start") as IEnumerator;
					if (routine != null && !b.m_Destroyed) b.StartCoroutine(routine);
				}
				SendToStarted("Update");
				Action frameUpdate = FrameUpdate;
				if (frameUpdate != null) {
					try {
						frameUpdate();
					} catch (Exception e) {
						Debug.LogException(e);
					}
				}
				Coroutines.ResumeFrame();
				SendToStarted("LateUpdate");
				Coroutines.ResumeEndOfFrame();
				GUI.drawn.Clear();
				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (b.m_EnableCalled && !b.m_Destroyed) Messages.Send(b, "OnGUI");
				}
				ProcessDestroys();
				ProcessLevelLoads();
			} finally {
				inFrame = false;
			}
		}

		private static void SendToStarted(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.m_Started && b.m_EnableCalled && !b.m_Destroyed) Messages.Send(b, message);
			}
		}

		internal static void Quit() {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.m_Destroyed && b.m_Awoken) Messages.Send(b, "OnApplicationQuit");
			}
		}

		internal static void Reset() {
			inFrame = false;
			deferDepth = 0;
			templateDepth = 0;
			DestroyScene();
			sceneObjects.Clear();
			sceneComponents.Clear();
			behaviours.Clear();
			cameras.Clear();
			colliders.Clear();
			guiTextures.Clear();
			pendingAwake.Clear();
			pendingDestroys.Clear();
			Coroutines.Clear();
			time = 0;
			deltaTime = 0f;
			frameCount = 0;
			levelLoadTime = 0;
			levelNames.Clear();
			levelBuilders.Clear();
			loadedLevelName = "";
			loadedLevel = 0;
			pendingLevel = null;
			asyncLoads.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			Input.Clear();
			Application.ResetSettings();
			AndroidJavaObject.calls.Clear();
			GUI.color = Color.white;
			GUI.depth = 0;
			GUI.drawn.Clear();
		}
	}

	// Finds messages by name on the runtime type, at any access level; the most-derived declaration wins.
	internal static class Messages {
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo Find(Type type, string name) {
			Dictionary<string, MethodInfo> methods;
			if (!cache.TryGetValue(type, out methods)) {
				methods = new Dictionary<string, MethodInfo>();
				cache[type] = methods;
			}
			MethodInfo found;
			if (methods.TryGetValue(name, out found)) return found;
			found = FindDeclared(type, name, 0);
			methods[name] = found;
			return found;
		}

		private static MethodInfo FindDeclared(Type type, string name, int maxParameters) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name == name && m.GetParameters().Length <= maxParameters && !m.IsGenericMethodDefinition) return m;
				}
			}
			return null;
		}

		internal static MethodInfo FindCoroutineMethod(Type type, string name) {
			return FindDeclared(type, name, 1);
		}

		// Calls the message if the behaviour defines it; an exception is logged, as the engine does.
		internal static object Send(MonoBehaviour b, string name) {
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(b, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
