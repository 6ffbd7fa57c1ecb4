// Stand-in for UnityEngine (Unity 4): application, levels, time, randomness, screen and logging.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public enum RuntimePlatform {
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		LinuxPlayer = 13
	}

	public enum NetworkReachability {
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum ThreadPriority {
		BelowNormal = 1,
		Normal = 2
	}

	public enum SystemLanguage {
		English
	}

	public static class Application {
		internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

		internal static NetworkReachability s_InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static readonly List<string> openedURLs = new List<string>();

		internal static void ResetSettings() {
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.BelowNormal;
			s_InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			openedURLs.Clear();
		}

		// Outside a frame the level loads at once; inside one, at the end of that frame.
		public static void LoadLevel(string name) { EngineState.LoadLevel(name); }

		// Index = the order in which the host registered the levels.
		public static void LoadLevel(int index) { EngineState.LoadLevel(index); }

		// Loads at the end of the frame in which it is complete and allowed to activate.
		public static AsyncOperation LoadLevelAsync(string levelName) {
			if (!EngineState.levelBuilders.ContainsKey(levelName)) {
				Debug.LogError("Level '" + levelName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.m_LevelName = levelName;
			op.allowSceneActivation = true;
			EngineState.asyncLoads.Add(op);
			return op;
		}

		public static string loadedLevelName { get { return EngineState.loadedLevelName; } }
		public static int loadedLevel { get { return EngineState.loadedLevel; } }

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform {
			get {
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static NetworkReachability internetReachability { get { return s_InternetReachability; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void OpenURL(string url) {
			Debug.Log("Application.OpenURL: " + url);
			openedURLs.Add(url);
		}
	}

	public static class Time {
		public static float time { get { return (float)EngineState.time; } }
		public static float deltaTime { get { return EngineState.deltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)(EngineState.time - EngineState.levelLoadTime); } }
	}

	public static class Random {
		private static System.Random generator = new System.Random();
		private static int s_Seed;

		public static int seed {
			get { return s_Seed; }
			set {
				s_Seed = value;
				generator = new System.Random(value);
			}
		}

		// The maximum is exclusive.
		public static int Range(int min, int max) {
			if (max <= min) return min;
			return generator.Next(min, max);
		}

		// Both ends inclusive.
		public static float Range(float min, float max) {
			return min + (max - min) * (generator.Next(0, 0x1000001) / (float)0x1000000);
		}
	}

	public static class Screen {
		internal static int s_Width = 1024;
		internal static int s_Height = 768;
		internal static float s_Dpi = 132f;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return s_Dpi; } }
	}

	// Writes to standard error.
	public static class Debug {
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) {
		}

		private static void Write(string prefix, object message) {
			Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}
	}

	public class UnityException : Exception {
		public UnityException(string message) : base(message) {
		}
	}
}
