// Stand-in for UnityEngine (Unity 4): the base of every engine object, with Unity's null.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		private static int nextInstanceID = 1;

		private string m_Name = "";
		private int m_InstanceID;
		internal bool m_Destroyed;

		public Object() {
			m_InstanceID = nextInstanceID++;
		}

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? ""; }

		// A destroyed object compares equal to null and converts to false.
		private static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other) {
			if (other == null) return IsNull(this);
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() {
			return (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original) {
			return Cloner.Instantiate(original, null, null);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			EngineState.ScheduleDestroy(obj, t);
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in EngineState.FindLive(type)) return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return (T[])FindObjectsOfType(typeof(T));
		}

		// The array's element type is the requested type, so the result can be cast to T[].
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>(EngineState.FindLive(type));
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}

		internal Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = nextInstanceID++;
			return copy;
		}
	}
}
