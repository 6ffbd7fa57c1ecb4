// Stand-in for UnityEngine (Unity 4): Instantiate, a deep copy that follows Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	internal static class Cloner {
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).m_GameObject;
			if (source == null) {
				Object asset = original is Material ? new Material((Material)original) : original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			EngineState.BeginDefer();
			try {
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				GameObject root = CopyObject(source, null, map, pairs);
				foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map, 0);
				root.name = source.name + "(Clone)";
				Transform t = root.m_Transform;
				t.localPosition = position.HasValue ? position.Value : source.m_Transform.position;
				t.localRotation = rotation.HasValue ? rotation.Value : source.m_Transform.rotation;
				t.localScale = source.m_Transform.localScale;
				return original is GameObject ? root : map[original];
			} finally {
				EngineState.EndDefer();
			}
		}

		private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject go = new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.isStatic = source.isStatic;
			map[source] = go;
			map[source.m_Transform] = go.m_Transform;
			Transform t = go.m_Transform;
			t.AttachRaw(parent);
			t.localPosition = source.m_Transform.localPosition;
			t.localRotation = source.m_Transform.localRotation;
			t.localScale = source.m_Transform.localScale;
			foreach (Component c in source.m_Components.ToArray()) {
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				EngineState.Attach(go, copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.m_Transform.m_Children.ToArray()) {
				CopyObject(child.m_GameObject, t, map, pairs);
			}
			return go;
		}

		private static bool IsEngineType(Type t) {
			return t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
		}

		// Engine components copy all their state; scripts copy what Unity serializes.
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth) {
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = IsEngineType(t);
				foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && !IsSerialized(field)) continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
				}
			}
		}

		private static bool IsSerialized(FieldInfo field) {
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) return false;
			return CanSerialize(field.FieldType, 0);
		}

		private static bool CanSerialize(Type t, int depth) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (IsEngineType(t) && t.IsValueType) return true;
			if (depth > 0) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType(), depth + 1) || t.GetArrayRank() == 1 && IsSerializableClass(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type element = t.GetGenericArguments()[0];
				return CanSerialize(element, depth + 1) || IsSerializableClass(element);
			}
			return IsSerializableClass(t);
		}

		private static bool IsSerializableClass(Type t) {
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null) return null;
			Object obj = value as Object;
			if ((object)obj != null) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return value;
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (IsSerializableClass(t) && depth < 7) {
				object copy = CreateInstance(t);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		// A script stored in a scene or a prefab never holds null in a serialized string, array, list or serializable class.
		internal static void FillSerializedDefaults(Component c) {
			if (!(c is MonoBehaviour)) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerialized(field) || field.GetValue(c) != null) continue;
					Type ft = field.FieldType;
					if (ft == typeof(string)) field.SetValue(c, "");
					else if (ft.IsArray) field.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (!typeof(Object).IsAssignableFrom(ft) && (ft.IsGenericType || IsSerializableClass(ft))) field.SetValue(c, CreateInstance(ft));
				}
			}
		}

		private static object CreateInstance(Type t) {
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
