// Stand-in for HOTween (Holoville.HOTween V1): the plugin that tweens one field or property of a target by reflection.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins {
	// Vector3, float, Color and Quaternion values, all handled as a row of float components.
	// A Quaternion is tweened through its Euler angles: a Vector3 end value is taken as Euler angles
	// and followed as given (so 1080 on z is three turns); a Quaternion end value takes the shortest way.
	public sealed class PlugProperty {
		readonly string propName;
		readonly object endVal;
		readonly bool isRelative;
		readonly object target;
		PropertyInfo property;
		FieldInfo field;
		Type valueType;
		float[] startVals;
		float[] changeVals;

		internal PlugProperty(string p_propName, object p_endVal, bool p_isRelative) : this(p_propName, p_endVal, p_isRelative, null) {
		}

		PlugProperty(string p_propName, object p_endVal, bool p_isRelative, object p_target) {
			propName = p_propName;
			endVal = p_endVal;
			isRelative = p_isRelative;
			target = p_target;
		}

		internal PlugProperty Bind(object p_target) {
			return new PlugProperty(propName, endVal, isRelative, p_target);
		}

		// Reads the start value and works out the change; called once, when the tween first starts.
		internal void Startup() {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			property = target.GetType().GetProperty(propName, flags);
			if (property != null) {
				valueType = property.PropertyType;
			} else {
				field = target.GetType().GetField(propName, flags);
				if (field == null) {
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property named " + propName + ": it is not tweened");
					return;
				}
				valueType = field.FieldType;
			}

			startVals = ToComponents(GetValue());
			float[] end = ToComponents(endVal);
			changeVals = new float[startVals.Length];
			for (int i = 0; i < startVals.Length; i++) {
				changeVals[i] = isRelative ? end[i] : end[i] - startVals[i];
			}
			if (valueType == typeof(Quaternion) && endVal is Quaternion && !isRelative) {
				for (int i = 0; i < changeVals.Length; i++) {
					changeVals[i] = ShortestAngle(changeVals[i]);
				}
			}
		}

		// Sets the value at the eased fraction of the way from the start value.
		internal void Apply(float p_fraction) {
			if (startVals == null) {
				return;
			}
			float[] v = new float[startVals.Length];
			for (int i = 0; i < v.Length; i++) {
				v[i] = startVals[i] + changeVals[i] * p_fraction;
			}
			SetValue(FromComponents(v));
		}

		object GetValue() {
			return property != null ? property.GetValue(target, null) : field.GetValue(target);
		}

		void SetValue(object p_value) {
			if (property != null) {
				property.SetValue(target, p_value, null);
			} else {
				field.SetValue(target, p_value);
			}
		}

		static float[] ToComponents(object p_value) {
			if (p_value is Vector3) {
				Vector3 v = (Vector3)p_value;
				return new float[] { v.x, v.y, v.z };
			}
			if (p_value is Quaternion) {
				Vector3 e = ((Quaternion)p_value).eulerAngles;
				return new float[] { e.x, e.y, e.z };
			}
			if (p_value is Color) {
				Color c = (Color)p_value;
				return new float[] { c.r, c.g, c.b, c.a };
			}
			return new float[] { Convert.ToSingle(p_value) };
		}

		object FromComponents(float[] v) {
			if (valueType == typeof(Vector3)) {
				return new Vector3(v[0], v[1], v[2]);
			}
			if (valueType == typeof(Quaternion)) {
				return Quaternion.Euler(new Vector3(v[0], v[1], v[2]));
			}
			if (valueType == typeof(Color)) {
				return new Color(v[0], v[1], v[2], v[3]);
			}
			return v[0];
		}

		static float ShortestAngle(float p_angle) {
			float a = p_angle % 360f;
			if (a > 180f) {
				a -= 360f;
			} else if (a < -180f) {
				a += 360f;
			}
			return a;
		}
	}
}
