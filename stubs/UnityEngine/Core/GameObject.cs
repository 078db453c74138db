// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (engine stand-in): components, activation and the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every object in the scene (not prefab templates), in creation order; destroyed ones are dropped at the end of a frame.
		internal static readonly List<GameObject> all = new List<GameObject>();

		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool asset;      // a prefab template, or an object still being built
		[NonSerialized] internal bool live;       // activeInHierarchy as the lifecycle last saw it
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] internal List<LayoutLoader.Wire> wires;
		[NonSerialized] private bool active = true;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			AddComponentQuiet(typeof(Transform));
			if (!asset)
			{
				all.Add(this);
				live = true;
			}
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !asset && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Refresh();
			}
		}

		internal void SetActiveQuiet(bool value) { active = value; }

		// Runs Awake / OnEnable / OnDisable where the object's activeInHierarchy changed, down the hierarchy.
		internal void Refresh()
		{
			bool now = activeInHierarchy;
			if (now != live)
			{
				live = now;
				foreach (Component c in components.ToArray())
				{
					(c as Behaviour)?.Refresh();
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Refresh();
			}
		}

		// Puts a built or copied hierarchy into the scene and wakes it.
		internal void Enter()
		{
			Register(this);
			Refresh();
		}

		internal static void Register(GameObject go)
		{
			go.asset = false;
			all.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Register(child.gameObject);
			}
		}

		internal static List<GameObject> Live() { return all.FindAll(g => g.activeInHierarchy); }

		public static GameObject Find(string name) { return all.Find(g => g.name == name && g.activeInHierarchy); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T x && !c.destroyed)
				{
					found.Add(x);
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Collect(found, includeInactive);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = AddComponentQuiet(type);
			LayoutLoader.InitSerialized(c, null);
			(c as Behaviour)?.Refresh();
			return c;
		}

		// Adds without lifecycle messages. A UI component or Canvas turns the transform into a RectTransform, as in Unity.
		internal Component AddComponentQuiet(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (transform == null || (type == typeof(RectTransform) && !(transform is RectTransform)))
				{
					var t = (Transform)Activator.CreateInstance(type, true);
					t.go = this;
					if (transform == null)
					{
						components.Insert(0, t);
					}
					else
					{
						t.TakeOver(transform);
						components[0] = t;
					}
					transform = t;
				}
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if ((typeof(UI.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas)) && !(transform is RectTransform))
			{
				AddComponentQuiet(typeof(RectTransform));
			}
			return c;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool running;    // enabled on an active object: OnEnable has run

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					if (go != null)
					{
						Refresh();
					}
				}
			}
		}

		// Awake when the object is first active; OnEnable / OnDisable when "enabled and active" changes.
		internal void Refresh()
		{
			if (destroyed)
			{
				return;
			}
			if (go.live && !awoken)
			{
				awoken = true;
				Host.behaviours.Add(this);
				Host.Send(this, "Awake");
			}
			bool run = go.live && isEnabled;
			if (run != running)
			{
				running = run;
				Host.Send(this, run ? "OnEnable" : "OnDisable");
			}
			if (!go.live && this is MonoBehaviour m)
			{
				Host.StopCoroutines(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
		public void CancelInvoke() { Host.CancelInvoke(this); }
	}
}
