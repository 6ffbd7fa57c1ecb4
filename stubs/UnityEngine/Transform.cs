// Stand-in for UnityEngine (Unity 4): transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	// World = parent world × local (translation, rotation, scale).
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform() {
		}

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalized(value); }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		// Setting the parent keeps the world position, rotation and (lossy) scale.
		public Transform parent {
			get { return m_Parent; }
			set {
				if (value == m_Parent) return;
				if (value != null && value.IsChildOf(this)) {
					Debug.LogError("Cannot make a transform a child of itself or of its own child");
					return;
				}
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				bool wasActive = m_GameObject.activeInHierarchy;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				if (value != null) {
					Vector3 parentScale = value.lossyScale;
					m_LocalScale = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
				} else {
					m_LocalScale = worldScale;
				}
				if (wasActive != m_GameObject.activeInHierarchy) EngineState.RefreshActiveState(m_GameObject);
			}
		}

		// Links a child without keeping its world placement (for copies).
		internal void AttachRaw(Transform newParent) {
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if (newParent != null) newParent.m_Children.Add(this);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) {
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		// A direct child by name, or a descendant by an "a/b" path; inactive children are found too.
		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in current.m_Children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public bool IsChildOf(Transform parent) {
			for (Transform t = this; t != null; t = t.m_Parent) {
				if (t == parent) return true;
			}
			return false;
		}

		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(SafeDivide(p.x, m_LocalScale.x), SafeDivide(p.y, m_LocalScale.y), SafeDivide(p.z, m_LocalScale.z));
		}

		private static float SafeDivide(float a, float b) { return b == 0f ? 0f : a / b; }

		public IEnumerator GetEnumerator() {
			return new List<Transform>(m_Children).GetEnumerator();
		}
	}
}
