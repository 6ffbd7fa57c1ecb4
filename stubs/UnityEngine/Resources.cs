// Stand-in for UnityEngine (Unity 4): Resources (the assets the host added) and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class Resources {
		private static readonly List<string> paths = new List<string>();
		private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<Object> unloaded = new List<Object>();

		internal static void Add(string path, Object asset) {
			List<Object> list;
			if (!assets.TryGetValue(path, out list)) {
				list = new List<Object>();
				assets[path] = list;
				paths.Add(path);
			}
			list.Add(asset);
		}

		internal static void Clear() {
			paths.Clear();
			assets.Clear();
			unloaded.Clear();
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		// The first asset at the path of that type; null when there is none.
		public static Object Load(string path, Type systemTypeInstance) {
			List<Object> list;
			if (path == null || !assets.TryGetValue(path, out list)) return null;
			foreach (Object o in list) {
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		// The assets of that type at the path and under path + "/".
		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			List<Object> found = new List<Object>();
			string prefix = path.TrimEnd('/');
			foreach (string p in paths) {
				if (prefix.Length > 0 && !p.Equals(prefix, StringComparison.OrdinalIgnoreCase) && !p.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase)) continue;
				foreach (Object o in assets[p]) {
					if (systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
				}
			}
			Array array = Array.CreateInstance(systemTypeInstance, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}

		public static T[] LoadAll<T>(string path) where T : Object {
			return (T[])LoadAll(path, typeof(T));
		}

		// The host's assets stay available; a later Load serves them again. The host sees what was asked.
		public static void UnloadAsset(Object assetToUnload) {
			unloaded.Add(assetToUnload);
		}
	}

	// In memory; Save() writes them to a file in persistentDataPath, read back at the first access after a reset.
	public static class PlayerPrefs {
		private const string FileName = "PlayerPrefs.txt";
		private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		private static bool loaded;

		internal static void Clear() {
			values.Clear();
			loaded = false;
		}

		private static Dictionary<string, int> Values {
			get {
				if (!loaded) {
					loaded = true;
					Read();
				}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) {
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		// One line a key: the escaped key, a tab and the value.
		public static void Save() {
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, int> pair in Values) {
				text.Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
			}
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), text.ToString());
		}

		private static void Read() {
			values.Clear();
			string file = Path.Combine(Application.s_PersistentDataPath, FileName);
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				int value;
				if (parts.Length == 2 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) values[Uri.UnescapeDataString(parts[0])] = value;
			}
		}
	}
}
