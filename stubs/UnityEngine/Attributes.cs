// Stand-in for UnityEngine (Unity 4): attributes the scripts are marked with.
using System;

namespace UnityEngine {

	// Instantiate copies a private field that has it.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	// AddComponent adds the required components first.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}
}
