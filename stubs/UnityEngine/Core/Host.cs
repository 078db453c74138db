// Stand-in for the Unity player loop (engine stand-in): the frame loop, lifecycle messages, coroutines, Invoke, 2D triggers, destroy queue, and the device input that the Player and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		// Settings. Resources/ and Scenes/ are read below ResourcesRoot. ServerUrl, when set, receives every WWW request
		// (ServerUrl + the original path and query).
		public static string ResourcesRoot = AppContext.BaseDirectory;
		public static string ServerUrl;
		public static string LastOpenedUrl;

		// Exceptions thrown by the game's messages, coroutines, Invokes and handlers: logged and kept, and the frame goes on, as in Unity.
		public static readonly List<Exception> Errors = new List<Exception>();

		public static event Action Resetting;
		public static event Action FrameUpdate;

		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();
		private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		internal static readonly List<string> guiLabels = new List<string>();
		internal static string guiClick, pendingScene;
		internal static bool guiHit, inFrame;
		private static bool endOfFrame, pointerHeld, pointerDown, pointerUp;
		private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		private static float fixedTime;

		private sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public int frame;
		}

		// Destroys everything without messages, resets time, input and settings, then raises Resetting.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			GameObject.all.Clear();
			Resources.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			touching.Clear();
			guiLabels.Clear();
			Errors.Clear();
			pendingKeys.Clear();
			Input.keysDown.Clear();
			pendingScene = guiClick = ServerUrl = LastOpenedUrl = null;
			inFrame = endOfFrame = guiHit = pointerHeld = pointerDown = pointerUp = Input.held = Input.down = Input.up = false;
			Input.mousePosition = Vector3.zero;
			Input.multiTouchEnabled = true;
			ResourcesRoot = AppContext.BaseDirectory;
			SceneManagement.SceneManager.active = "";
			Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = fixedTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Application.persistentDataPath = Application.defaultDataPath;
			Application.systemLanguage = SystemLanguage.English;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.targetFrameRate = -1;
			Debug.isDebugBuild = false;
			Screen.orientation = ScreenOrientation.Portrait;
			Resetting?.Invoke();
		}

		public static void LoadScene(string name) { SceneManagement.SceneManager.LoadScene(name); }

		// One frame of 1/frameRate seconds (Application.targetFrameRate, else 60): input edges, Start, FixedUpdate, 2D triggers,
		// Update, coroutines, Invokes, FrameUpdate, OnGUI, end-of-frame coroutines, destroys, a requested scene load.
		public static void Step()
		{
			inFrame = true;
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.held = pointerHeld;
			Input.down = pointerDown;
			Input.up = pointerUp;
			pointerDown = pointerUp = false;
			Input.keysDown.Clear();
			Input.keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();

			foreach (Behaviour b in Running(false))
			{
				if (!b.started && b.running)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				SendAll("FixedUpdate");
			}
			Triggers();
			SendAll("Update");
			RunCoroutines();
			RunInvokes();
			Guard(() => FrameUpdate?.Invoke());
			RunOnGUI();
			endOfFrame = true;
			RunCoroutines();
			endOfFrame = false;
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].Value < 0f || Time.time >= destroyQueue[i].Value)
				{
					Object o = destroyQueue[i].Key;
					destroyQueue.RemoveAt(i--);
					DestroyNow(o);
				}
			}
			inFrame = false;
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				SceneManagement.SceneManager.LoadScene(scene);
			}
			GameObject.all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Runs whole frames until `seconds` of unscaled time have passed.
		public static void Run(float seconds)
		{
			for (float end = Time.unscaledTime + seconds - 1e-4f; Time.unscaledTime < end;)
			{
				Step();
			}
		}

		// Device input: button 0 and keys (Escape is the back key); the presses and releases show in Input on the next Step, for
		// one frame.
		public static void PointerDown() { pointerHeld = pointerDown = true; }
		public static void PointerUp() { pointerHeld = false; pointerUp = true; }
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		// Puts the pointer (in screen pixels, origin bottom left) over the newest active object of that name (one with a
		// Collider2D first), or over the n-th one for "name#n" (see Look). False if none.
		public static bool PointAt(string name)
		{
			List<GameObject> found = GameObject.Live().FindAll(g => g.name == name);
			GameObject go = Numbered(name) ?? found.LastOrDefault(g => g.GetComponent<Collider2D>() != null) ?? found.LastOrDefault();
			if (go == null || Camera.main == null)
			{
				return false;
			}
			Collider2D col = go.GetComponent<Collider2D>();
			Input.mousePosition = (Vector2)Camera.main.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
			return true;
		}

		// Clicks the newest active, interactable Button or Toggle whose object name or child Text matches, or the one on the n-th
		// object of that name for "name#n" (see Look) (a Toggle flips, as a tap does), else a GUI.Button of that label drawn by
		// an OnGUI. Line breaks in labels match spaces. False if nothing matched.
		public static bool Click(string nameOrLabel)
		{
			Selectable hit = null;
			GameObject numbered = Numbered(nameOrLabel);
			foreach (GameObject go in GameObject.Live())
			{
				foreach (Selectable s in go.components.OfType<Selectable>())
				{
					if ((s is Button || s is Toggle) && s.running && s.interactable
						&& (numbered != null ? go == numbered : go.name == nameOrLabel || SameLabel(Label(s), nameOrLabel)))
					{
						hit = s;
					}
				}
			}
			// Handlers run as inside a frame (as Unity's event system does): their Destroy and LoadScene wait for the end of the next Step.
			bool wasInFrame = inFrame;
			inFrame = true;
			if (hit is Button button)
			{
				Guard(() => button.onClick.Invoke());
			}
			else if (hit is Toggle toggle)
			{
				Guard(() => toggle.isOn = !toggle.isOn);
			}
			else
			{
				guiClick = nameOrLabel;
				guiHit = false;
				RunOnGUI();
				guiClick = null;
			}
			inFrame = wasInFrame;
			return hit != null || guiHit;
		}

		// A finger dragging a slider's handle to value (0..1): the newest active, interactable Slider of that name (or "name#n").
		public static bool Drag(string name, float value)
		{
			GameObject numbered = Numbered(name);
			Slider hit = GameObject.Live().Where(go => numbered != null ? go == numbered : go.name == name)
				.SelectMany(go => go.components.OfType<Slider>()).LastOrDefault(s => s.running && s.interactable);
			if (hit != null)
			{
				bool wasInFrame = inFrame;
				inFrame = true;
				Guard(() => hit.value = value);
				inFrame = wasInFrame;
			}
			return hit != null;
		}

		// The screen as text (and the speaker): active texts, buttons, toggles, sliders, audio sources with their last clip, objects
		// with a Collider2D, and the GUI buttons of the last frame.
		// Where several active objects share a name, a button, toggle or object shows as "name#n" (the n-th active object of that
		// name, from 1, oldest first), which Click and PointAt take.
		public static List<string> Look()
		{
			var lines = new List<string>();
			List<GameObject> live = GameObject.Live();
			foreach (GameObject go in live)
			{
				List<GameObject> same = live.FindAll(o => o.name == go.name);
				string name = same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
				foreach (Component c in go.components)
				{
					if (c is Text t && !string.IsNullOrEmpty(t.text))
					{
						lines.Add("text   " + go.name + ": " + OneLine(t.text));
					}
					else if (c is Button b)
					{
						lines.Add("button " + name + " \"" + OneLine(Label(b)) + "\"" + (b.interactable ? "" : " (not interactable)"));
					}
					else if (c is Toggle g)
					{
						lines.Add("toggle " + name + " \"" + OneLine(Label(g)) + "\" " + (g.isOn ? "on" : "off"));
					}
					else if (c is AudioSource a && a.clip != null)
					{
						lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "sound  {0}: {1} volume {2:0.00}{3}", name, a.clip.name, a.volume, a.isPlaying ? " playing" : ""));
					}
					else if (c is Slider sl)
					{
						lines.Add("slider " + name + " " + sl.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
					}
					else if (c is Collider2D col && col.running)
					{
						lines.Add(string.Format("object {0} at {1}", name, go.transform.position));
					}
				}
			}
			lines.AddRange(guiLabels.Select(l => "gui    \"" + OneLine(l) + "\""));
			return lines;
		}

		// The n-th active object (from 1, oldest first) named by "name#n", or null when the text is no such name.
		private static GameObject Numbered(string text)
		{
			int hash = text.LastIndexOf('#'), n;
			if (hash <= 0 || !int.TryParse(text.Substring(hash + 1), out n) || n < 1)
			{
				return null;
			}
			string name = text.Substring(0, hash);
			return GameObject.Live().Where(g => g.name == name).ElementAtOrDefault(n - 1);
		}

		private static string Label(Selectable s)
		{
			Text text = s.GetComponentsInChildren<Text>().FirstOrDefault();
			return text == null ? "" : text.text;
		}

		private static string OneLine(string s) { return s.Replace("\r", "").Replace('\n', ' '); }
		internal static bool SameLabel(string a, string b) { return OneLine(a).Trim() == OneLine(b).Trim(); }

		private static void RunOnGUI()
		{
			guiLabels.Clear();
			SendAll("OnGUI", false);
		}

		// ---- messages ----

		private static List<Behaviour> Running(bool started)
		{
			return behaviours.FindAll(b => b.running && (b.started || !started));
		}

		private static void SendAll(string message, bool started = true)
		{
			foreach (Behaviour b in Running(started))
			{
				if (b.running)
				{
					Send(b, message);
				}
			}
		}

		// Calls a message method of any visibility, found by name on the type or its bases (cached per type).
		internal static void Send(Behaviour b, string message, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), message, arg == null ? 0 : 1);
			if (m != null)
			{
				Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null));
			}
		}

		private static MethodInfo Method(Type type, string name, int parameters)
		{
			var key = Tuple.Create(type, name, parameters);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				}
				methods[key] = found;
			}
			return found;
		}

		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		private static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Out.WriteLine("[Exception] " + e);
		}

		// ---- 2D triggers: pairs of active, enabled colliders, one a trigger, whose boxes overlap ----

		private static void Triggers()
		{
			List<Collider2D> colliders = behaviours.OfType<Collider2D>().Where(c => c.running).ToList();
			var now = new HashSet<long>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
					{
						long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
						now.Add(key);
						bool stay = touching.ContainsKey(key);
						touching[key] = new[] { a, b };
						Notify(a, b, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
					}
				}
			}
			foreach (KeyValuePair<long, Collider2D[]> pair in touching.Where(p => !now.Contains(p.Key)).ToList())
			{
				touching.Remove(pair.Key);
				Notify(pair.Value[0], pair.Value[1], "OnTriggerExit2D");
			}
		}

		private static void Notify(Collider2D a, Collider2D b, string message)
		{
			foreach (Collider2D[] p in new[] { new[] { a, b }, new[] { b, a } })
			{
				if (!p[0].gameObject.destroyed)
				{
					foreach (Behaviour target in p[0].gameObject.components.OfType<Behaviour>().ToList())
					{
						Send(target, message, p[1]);
					}
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.gameObject == null || !owner.gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object is inactive");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			coroutines.ForEach(c => c.done |= c.owner == owner);
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.
		private static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Report(ex);
					c.done = true;
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.done = c.stack.Count == 0)
					{
						return;
					}
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = y;
				c.frame = Time.frameCount + (y is WaitForEndOfFrame && (!inFrame || endOfFrame) ? 1 : 0);
				c.until = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		private static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForEndOfFrame)
			{
				return endOfFrame && Time.frameCount >= c.frame;
			}
			if (endOfFrame || Time.frameCount <= c.frame)
			{
				return false;
			}
			if (c.wait is WaitForSeconds)
			{
				return Time.time >= c.until;
			}
			// Frames are simulated, so the frame waits for the answer: it always arrives on the frame after the yield.
			(c.wait as WWW)?.Wait();
			return true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.gameObject.live)
				{
					c.done = true;
				}
				if (!c.done && Ready(c))
				{
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Invoke ----

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, frame = Time.frameCount });
		}

		internal static void CancelInvoke(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == owner); }

		private static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
				}
				else if (Time.time >= i.due && Time.frameCount > i.frame && invokes.Remove(i))
				{
					MethodInfo m = Method(i.owner.GetType(), i.method, 0);
					Guard(() => m.Invoke(i.owner, BindingFlags.DoNotWrapExceptions, null, null, null));
				}
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null)
			{
				return;
			}
			if (delay > 0f || inFrame)
			{
				destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : -1f));
			}
			else
			{
				DestroyNow(obj);
			}
		}

		// OnDisable and OnDestroy, then the object (and its hierarchy) equals null and leaves its parent.
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed || obj is Transform)
			{
				return;
			}
			if (obj is GameObject go)
			{
				go.transform.SetParentQuiet(null);
				Kill(go);
			}
			else if (obj is Component c)
			{
				Kill(c);
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		private static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Kill(c);
			}
			go.destroyed = true;
			go.live = false;
			foreach (Transform child in go.transform.children.ToArray())
			{
				Kill(child.gameObject);
			}
		}

		private static void Kill(Component c)
		{
			if (c is Behaviour b && !b.destroyed)
			{
				if (b.running)
				{
					b.running = false;
					Send(b, "OnDisable");
				}
				if (b.awoken)
				{
					Send(b, "OnDestroy");
				}
				if (b is MonoBehaviour m)
				{
					StopCoroutines(m);
					CancelInvoke(m);
				}
			}
			c.destroyed = true;
		}
	}
}
