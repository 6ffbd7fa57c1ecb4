// Stand-in for UnityEngine (Unity 4): the device's own features, which log what they were asked and return defaults.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum FullScreenMovieControlMode {
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode {
		Fill = 3
	}

	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Debug.Log("Handheld.PlayFullScreenMovie(" + path + ", " + bgColor + ", " + controlMode + ", " + scalingMode + ")");
			return true;
		}
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier {
			get {
				Debug.Log("SystemInfo.deviceUniqueIdentifier");
				return "";
			}
		}

		public static string operatingSystem {
			get {
				Debug.Log("SystemInfo.operatingSystem");
				return "";
			}
		}
	}

	public static class AndroidJNIHelper {
		public static bool debug;
	}

	public class AndroidJavaObject : IDisposable {
		// The methods called since the last reset, "class.method", oldest first.
		internal static readonly List<string> calls = new List<string>();

		private readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) {
			m_ClassName = className;
			Debug.Log("new AndroidJavaObject(" + className + Arguments(args) + ")");
		}

		internal static string Arguments(object[] args) {
			if (args == null || args.Length == 0) return "";
			string[] parts = new string[args.Length];
			for (int i = 0; i < args.Length; i++) parts[i] = args[i] == null ? "null" : args[i].ToString();
			return ", " + string.Join(", ", parts);
		}

		// The default of T: an empty string for a string, a new object named after where it came from for an AndroidJavaObject.
		internal T Default<T>(string source) {
			if (typeof(T) == typeof(string)) return (T)(object)"";
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName + "." + source);
			return default(T);
		}

		public void Call(string methodName, params object[] args) {
			Debug.Log("AndroidJavaObject(" + m_ClassName + ")." + methodName + "(" + Arguments(args).TrimStart(',', ' ') + ")");
			calls.Add(m_ClassName + "." + methodName);
		}

		public T Call<T>(string methodName, params object[] args) {
			Call(methodName, args);
			return Default<T>(methodName + "()");
		}

		public void CallStatic(string methodName, params object[] args) {
			Debug.Log("AndroidJavaObject(" + m_ClassName + ")." + methodName + "(" + Arguments(args).TrimStart(',', ' ') + ") [static]");
			calls.Add(m_ClassName + "." + methodName);
		}

		public T GetStatic<T>(string fieldName) {
			Debug.Log("AndroidJavaObject(" + m_ClassName + ").GetStatic(" + fieldName + ")");
			return Default<T>(fieldName);
		}

		// Nothing native is held.
		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}
}
