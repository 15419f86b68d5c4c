// Stand-in for the Unity engine: the frame loop, scene loading and prefab copying, with the small
// driver that the player program and the tests use to register scenes, step frames and feed keys,
// clicks and GUI presses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Driver {
		public const float FrameTime = 1f / 60f;

		public static readonly List<string> Events = new List<string>();
		public static readonly List<string> GuiLabels = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		// True from a scene load until the scene's first frame, which runs its Starts.
		public static bool FirstFrameDue;
		internal static string pendingScene;
		internal static string guiPress;

		class Timed { public MonoBehaviour b; public string name; public double due; public float rate; }
		class Routine { public MonoBehaviour b; public string name; public IEnumerator e; public long frame; public double due; public bool done; }
		static readonly List<Timed> invokes = new List<Timed>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static long frame;

		public static void Reset() {
			foreach (GameObject g in objects) kill(g);
			objects.Clear(); behaviours.Clear(); colliders.Clear(); scenes.Clear();
			invokes.Clear(); routines.Clear(); doomed.Clear(); contacts.Clear();
			Events.Clear(); GuiLabels.Clear();
			Input.down.Clear(); Input.up.Clear();
			pendingScene = null; guiPress = null; frame = 0;
			Time.now = 0; Time.real = 0; Time.deltaTime = 0; Time.timeScale = 1f;
			Random.seed = 0;
			PlayerPrefs.reset();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Replaces every scene object with the named scene at once.
		public static void LoadScene(string name) {
			foreach (GameObject g in objects.ToArray())
				if (!g.asset) kill(g);
			objects.RemoveAll(g => g.destroyed);
			contacts.Clear();
			Events.Add("scene: " + name);
			scenes[name]();
			FirstFrameDue = true;
		}

		// Turns the hierarchy into a prefab asset: out of the scene, copied only by Instantiate.
		public static GameObject Asset(GameObject go) { markAsset(go); return go; }
		internal static void markAsset(GameObject go) {
			go.asset = true;
			for (int i = 0; i < go.transform.childCount; i++) markAsset(go.transform.GetChild(i).gameObject);
		}

		public static void Wait(float seconds) {
			int n = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < n; i++) Step();
		}

		public static void Key(string name) {
			Input.down.Add(name);
			Step();
			Input.up.Add(name);
			Step();
		}

		// Sends OnClick to the first active object of that name, as NGUI delivers a click.
		public static bool Click(string name) {
			GameObject g = GameObject.Find(name);
			if (g == null) return false;
			g.SendMessage("OnClick");
			return true;
		}

		public static void Gui(string caption) {
			guiPress = caption;
			Step();
		}

		// One frame: Starts, trigger contacts, Update, Invokes and coroutines, LateUpdate, OnGUI,
		// then destroys and a scene load.
		public static void Step() {
			FirstFrameDue = false;
			frame++;
			// Every frame here lasts exactly 1/60 s of unscaled time; in Unity, deltaTime follows
			// the real length of each frame.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.real += FrameTime;

			foreach (MonoBehaviour b in running(false)) {
				if (b.started || !b.enabled || !b.gameObject.activeInHierarchy || b.destroyed) continue;
				b.started = true;
				call(b, "Start");
			}
			triggers();
			foreach (MonoBehaviour b in running(true)) if (live(b)) call(b, "Update");
			runInvokes();
			runRoutines();
			foreach (MonoBehaviour b in running(true)) if (live(b)) call(b, "LateUpdate");
			GuiLabels.Clear();
			// OnGUI runs once per frame here; Unity calls it at least twice a frame, for layout
			// and repaint, and again for each input event.
			foreach (MonoBehaviour b in running(true)) if (live(b)) call(b, "OnGUI");
			guiPress = null;
			Input.down.Clear();
			Input.up.Clear();

			foreach (KeyValuePair<Object, double> d in doomed.ToArray())
				if (d.Value <= Time.now + 1e-6) { doomed.Remove(d); kill(d.Key); }
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		static bool live(MonoBehaviour b) { return b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }
		static MonoBehaviour[] running(bool started) {
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.FindAll(b => !b.gameObject.asset && (!started || b.started)).ToArray();
		}

		internal static void added(Component c) {
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (c is Collider) colliders.Add((Collider)c);
		}

		// The active scene objects, in creation order.
		internal static IEnumerable<GameObject> sceneObjects() {
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.asset && g.activeInHierarchy) yield return g;
		}

		internal static List<Collider> liveColliders() {
			colliders.RemoveAll(c => c.destroyed);
			return colliders.FindAll(c => c.enabled && !c.gameObject.asset && c.gameObject.activeInHierarchy);
		}

		// OnTriggerEnter goes to both objects when two colliders begin to overlap and one of the
		// two has a Rigidbody; once per contact.
		static void triggers() {
			List<Collider> live = liveColliders();
			Bounds[] box = new Bounds[live.Count];
			bool[] body = new bool[live.Count];
			for (int i = 0; i < live.Count; i++) {
				box[i] = live[i].bounds;
				body[i] = live[i].GetComponent<Rigidbody>() != null;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					// isTrigger is never checked here, so two solid colliders also get
					// OnTriggerEnter. In Unity, at least one of the two must be a trigger, and
					// solid pairs get OnCollisionEnter instead.
					if (!(body[i] || body[j]) || live[i].gameObject == live[j].gameObject || !box[i].Intersects(box[j])) continue;
					var pair = (live[i], live[j]);
					now.Add(pair);
					if (contacts.Contains(pair)) continue;
					sendTrigger(live[i], live[j]);
					sendTrigger(live[j], live[i]);
				}
			contacts = now;
		}

		static void sendTrigger(Collider self, Collider other) {
			if (self.destroyed || other.destroyed) return;
			foreach (Component c in self.gameObject.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) call(c, "OnTriggerEnter", other);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo find(Type t, string name) {
			MethodInfo m;
			if (methods.TryGetValue((t, name), out m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			return methods[(t, name)] = m;
		}

		// Calls a script's method by name; an exception is logged and the frame goes on, as in Unity.
		internal static object call(Component target, string name, params object[] args) {
			MethodInfo m = find(target.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Events.Add("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + name);
				return null;
			}
		}

		internal static void invoke(MonoBehaviour b, string name, float time, float rate) {
			invokes.Add(new Timed { b = b, name = name, due = Time.now + time, rate = rate });
		}
		internal static void cancelInvoke(MonoBehaviour b, string name) {
			invokes.RemoveAll(t => t.b == (object)b && (name == null || t.name == name));
		}
		static void runInvokes() {
			foreach (Timed t in invokes.ToArray()) {
				if (t.b.destroyed) { invokes.Remove(t); continue; }
				if (t.due > Time.now + 1e-6 || !invokes.Contains(t)) continue;
				if (t.rate >= 0) t.due += t.rate; else invokes.Remove(t);
				call(t.b, t.name);
			}
		}

		// Runs the coroutine at once up to its first yield.
		internal static void startCoroutine(MonoBehaviour b, string name, IEnumerator e) {
			if (e == null) return;
			Routine r = new Routine { b = b, name = name, e = e };
			routines.Add(r);
			advance(r);
		}
		internal static void stopCoroutines(MonoBehaviour b, string name) {
			foreach (Routine r in routines)
				if (r.b == (object)b && (name == null || r.name == name)) r.done = true;
		}
		static void runRoutines() {
			foreach (Routine r in routines.ToArray()) {
				if (!r.done && (r.b.destroyed || !r.b.gameObject.activeInHierarchy)) r.done = true;
				if (r.done || r.frame >= frame || r.due > Time.now + 1e-6) continue;
				advance(r);
			}
			routines.RemoveAll(r => r.done);
		}
		static void advance(Routine r) {
			try {
				if (!r.e.MoveNext()) { r.done = true; return; }
			} catch (Exception e) {
				Events.Add("error: " + e.GetType().Name + ": " + e.Message + " in " + r.b.GetType().Name + "." + r.name);
				r.done = true;
				return;
			}
			WaitForSeconds w = r.e.Current as WaitForSeconds;
			r.frame = frame;
			// Any yield but WaitForSeconds resumes on the next frame here, including a nested
			// coroutine or WaitForEndOfFrame. Unity waits for a nested coroutine to finish and
			// resumes after WaitForEndOfFrame at the end of the same frame.
			r.due = w == null ? 0 : Time.now + w.seconds;
		}

		internal static void destroyLater(Object obj, float t) {
			if (obj) doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		// Destroys an object or component at once; a game object takes its children along.
		static void kill(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				for (int i = g.transform.childCount - 1; i >= 0; i--) kill(g.transform.GetChild(i).gameObject);
				g.transform.setParent(null);
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
				return;
			}
			Component comp = o as Component;
			// Destroying a Transform removes its whole object here; Unity refuses to destroy a
			// Transform and logs an error.
			if (comp is Transform) { kill(comp.gameObject); return; }
			comp.destroyed = true;
			comp.gameObject.components.Remove(comp);
		}
	}

	// Copies a prefab or scene hierarchy as Instantiate does.
	static class Cloner {
		internal static GameObject instantiate(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = copyTree(original, null, map, sources);
			copy.name = original.name + "(Clone)";
			foreach (Component c in sources) copyFields(c, (Component)map[c], map);
			return copy;
		}

		static GameObject copyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.isActive = src.isActive;
			g.transform.setParent(parent);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				map[c] = g.AddComponent(c.GetType());
				sources.Add(c);
			}
			for (int i = 0; i < src.transform.childCount; i++)
				copyTree(src.transform.GetChild(i).gameObject, g.transform, map, sources);
			return g;
		}

		// Engine components keep their whole state; scripts copy their serialized fields: public
		// ones and [SerializeField] ones of a type Unity serializes.
		static void copyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			Assembly engine = typeof(Object).Assembly;
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour)) foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool copy = t.Assembly == engine ||
						(f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && serialized(f.FieldType);
					if (copy) f.SetValue(dst, remap(f.GetValue(src), map));
				}
		}

		static bool serialized(Type t) {
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && serialized(t.GetElementType());
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// References into the copied hierarchy point at the copies; arrays are copied.
		static object remap(object v, Dictionary<Object, Object> map) {
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array a = v as Array;
			if (a != null) {
				Array c = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < c.Length; i++) c.SetValue(remap(c.GetValue(i), map), i);
				return c;
			}
			return v;
		}
	}
}
