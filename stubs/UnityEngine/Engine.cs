// Stand-in for the Unity engine: time, input, chance, application, saved prefs, resources,
// physics queries, logging, screen and immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Time {
		internal static double now, real;
		static float scale = 1f;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		// Values outside 0..100 are refused, as in Unity.
		public static float timeScale {
			get { return scale; }
			set { if (value >= 0f && value <= 100f) scale = value; }
		}
	}

	public static class Input {
		internal static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
	}

	public static class Random {
		static int s;
		static System.Random rng = new System.Random(0);
		public static int seed { get { return s; } set { s = value; rng = new System.Random(value); } }

		// The max is excluded; with min above max the answer lies in (max, min].
		public static int Range(int min, int max) {
			if (min == max) return min;
			return min < max ? min + rng.Next(max - min) : min - rng.Next(min - max);
		}
		// Both ends included.
		public static float Range(float min, float max) {
			return min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
		}
	}

	public static class Application {
		public static void LoadLevel(string name) { Driver.pendingScene = name; }
		// Nothing is opened; the address is recorded.
		public static void OpenURL(string url) { Driver.Events.Add("open: " + url); }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		// The stand-in keeps prefs in a file, one "type<TAB>key<TAB>value" line each.
		public static void Load(string path) {
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				if (p[0] == "int") values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "float") values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else values[p[1]] = p[2];
			}
		}
		public static void Save() {
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values) {
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				lines.Add(type + "\t" + kv.Key + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(file, lines);
		}
		internal static void reset() { values.Clear(); file = null; }
	}

	// No art or audio ships, so every load finds nothing, as the engine answers for a missing asset.
	public static class Resources {
		public static Object Load(string path) { return null; }
		public static Object Load(string path, Type systemTypeInstance) { return null; }
	}

	public static class Physics {
		/// <summary>
		/// This stub counts a collider when its bounding box comes within the radius, whereas Unity
		/// tests against the collider's own shape.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Driver.liveColliders())
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}
	}

	public static class Debug {
		/// <summary>
		/// In this stub the message is added to the driver's event list instead of going to Unity's
		/// console and log.
		/// </summary>
		public static void Log(object message) { Driver.Events.Add("log: " + message); }
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed at 1280 by 720 in this stub, unlike Unity, which reports the real
		/// window or screen size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class QualitySettings {
		public static int antiAliasing = 0;
	}

	public static class RenderSettings {
		public static Color ambientLight = Color.gray;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState {
		public Color textColor = Color.black;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		// True on the frame the driver presses the button with this caption, if it has a size.
		public static bool Button(Rect position, string text) { return position.width > 0 && position.height > 0 && text == Driver.guiPress; }
		public static void Label(Rect position, string text) { Driver.GuiLabels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Driver.GuiLabels.Add(text); }
	}
}
