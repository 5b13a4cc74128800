// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		private string objName = string.Empty;

		public virtual string name { get { return objName; } set { objName = value; } }

		internal virtual bool Alive { get { return !destroyed; } }

		// False for null and for a destroyed object, as in Unity.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && o.Alive;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)(Object)EngineHost.Instantiate((GameObject)(Object)original);
		}

		// The scripts destroy and keep whole objects only.
		public static void Destroy(Object obj) {
			EngineHost.Destroy((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			((GameObject)obj).keep = true;
		}

		// Active objects only.
		public static T FindObjectOfType<T>() where T : Object {
			return EngineHost.ActiveComponents().OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keep;
		internal bool pendingDestroy;
		internal ViewNode view;
		private Transform trans;

		public string tag = "Untagged";

		// A new object is in the scene.
		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool inScene) {
			if (inScene) {
				EngineHost.roots.Add(this);
			}
			this.name = name;
			trans = new Transform();
			trans.gameObject = this;
		}

		public Transform transform { get { return trans; } }

		public bool activeInHierarchy {
			get { return activeSelf && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			if (activeInHierarchy) {
				EngineHost.Awaken(this);
			}
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			EngineHost.Awaken(this);
			return c;
		}

		// Calls the method on every component of this object that has it.
		public void SendMessage(string methodName) {
			foreach (Component c in components.ToList()) {
				EngineHost.Send(c, methodName);
			}
		}

		// A name, or a path from a root such as "Battle/BattleBox/Parts"; active objects only.
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in EngineHost.roots.Where(r => r.name == parts[0] && r.activeSelf)) {
					Transform t = root.transform;
					for (int i = 1; t != null && i < parts.Length; i++) {
						t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i] && c.gameObject.activeSelf);
					}
					if (t != null) {
						return t.gameObject;
					}
				}
				return null;
			}
			return EngineHost.ActiveObjects().FirstOrDefault(o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return EngineHost.ActiveObjects().Where(o => o.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal override bool Alive { get { return gameObject.Alive; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool awoken;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour {
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		// Runs to the first yield at once, then on in each frame's coroutine step.
		public void StartCoroutine(string methodName) {
			Coroutine routine = new Coroutine((IEnumerator)EngineHost.Method(GetType(), methodName).Invoke(this, null));
			coroutines.Add(routine);
			routine.Step();
		}
	}

	public class Coroutine {
		private readonly IEnumerator routine;
		private int wait;
		internal bool done;

		internal Coroutine(IEnumerator routine) {
			this.routine = routine;
		}

		internal void Step() {
			if (--wait > 0) {
				return;
			}
			done = !routine.MoveNext();
			WaitForSeconds w = routine.Current as WaitForSeconds;
			wait = w == null ? 0 : (int)Math.Ceiling(w.seconds / EngineHost.frameTime - 0.001f);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	// Enumerates its children, as Unity's does.
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 local;

		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;

		// World position; a child follows its parent's moves.
		public Vector3 position {
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			Vector3 world = position;
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			} else {
				EngineHost.roots.Remove(gameObject);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			} else {
				EngineHost.roots.Add(gameObject);
			}
			if (worldPositionStays) {
				position = world;
			}
		}

		// A view's object under its parent, at its local position.
		internal void Attach(Transform newParent, Vector3 localPosition) {
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
			local = localPosition;
		}

		// A direct child by name.
		public Transform Find(string name) {
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}

		public void Rotate(Vector3 eulers) {
			eulerAngles = eulerAngles + eulers;
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}
}
