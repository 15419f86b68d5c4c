// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
// The frame loop that drives them is in Driver.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object reads as null, as in Unity.
		static bool alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool la = alive(a), lb = alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Unity can clone any Object, and cloning a component copies its whole game object; here
		/// anything but a GameObject fails the cast and throws InvalidCastException.
		/// </summary>
		public static Object Instantiate(Object original) { return Cloner.instantiate((GameObject)original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject g = Cloner.instantiate((GameObject)original);
			g.transform.position = position;
			g.transform.rotation = rotation;
			return g;
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Driver.destroyLater(obj, t); }

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// Only components are matched, so asking for typeof(GameObject) gives an empty array here,
		/// while Unity returns the game objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in Driver.sceneObjects())
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true;
		internal bool asset;
		Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			t = new Transform();
			attach(t);
			Driver.objects.Add(this);
		}

		public string tag = "Untagged";
		public Transform transform { get { return t; } }
		public bool activeSelf { get { return isActive; } }
		public bool activeInHierarchy { get { return isActive && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's behaviours
		/// when its active state changes.
		/// </summary>
		public void SetActive(bool value) { isActive = value; }

		internal void attach(Component c) {
			c.owner = this;
			components.Add(c);
			Driver.added(c);
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		// Like Unity, only active objects are searched, this one first.
		public T GetComponentInChildren<T>() where T : Component {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			collect(this, found);
			return found.ToArray();
		}
		static void collect<T>(GameObject g, List<T> found) where T : Component {
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is T && !c.destroyed) found.Add((T)c);
			for (int i = 0; i < g.t.childCount; i++) collect(g.t.GetChild(i).gameObject, found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Finds active scene objects only, as in Unity.
		public static GameObject Find(string name) {
			// Names are compared whole; Unity also accepts a path such as "Parent/Child" here,
			// which this stub never matches.
			foreach (GameObject g in Driver.sceneObjects())
				if (g.name == name) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, while Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Driver.sceneObjects())
				if (g.tag == tag) found.Add(g);
			return found.ToArray();
		}

		// Calls the method on each of this object's behaviours that has it.
		public void SendMessage(string methodName) {
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Driver.call(c, methodName);
		}
	}

	public class Component : Object {
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field, so toggling it calls nothing; in Unity, setting enabled calls OnEnable or
		/// OnDisable on the behaviour.
		/// </summary>
		public bool enabled = true;
	}

	public sealed class Coroutine { }
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) { Driver.invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Driver.invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Driver.cancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Driver.cancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(string methodName) {
			Driver.startCoroutine(this, methodName, (IEnumerator)Driver.call(this, methodName));
			return new Coroutine();
		}
		public void StopCoroutine(string methodName) { Driver.stopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Driver.stopCoroutines(this, null); }
	}

	public sealed class Transform : Component {
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform par;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(div(q.x, s.x), div(q.y, s.y), div(q.z, s.z));
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return par; }
			set {
				if (ReferenceEquals(value, par)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				setParent(value);
				position = p;
				rotation = r;
				Vector3 ps = par == null ? Vector3.one : par.lossyScale;
				ls = new Vector3(div(s.x, ps.x), div(s.y, ps.y), div(s.z, ps.z));
				if (par != null && par.gameObject.asset) Driver.markAsset(gameObject);
			}
		}
		internal void setParent(Transform p) {
			if (par != null) par.children.Remove(this);
			par = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string path) {
			Transform cur = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform c in cur.children)
					if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		/// <summary>
		/// The menu name is dropped, while Unity keeps it in the attribute's componentMenu
		/// property.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}
}
