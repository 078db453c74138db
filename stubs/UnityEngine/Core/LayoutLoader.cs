// Stand-in for Unity's scene and prefab files (engine stand-in): builds GameObjects from small JSON layouts.
//
// Layout format
// -------------
// A scene file (Scenes/<name>.json) is a JSON array of root objects; a prefab file (Resources/<path>.prefab.json) is one object.
// An object:
//   "name": "Ok"                      default: the file name (prefab root), the field name (inline object), else "GameObject"
//   "active": false                   default true
//   "tag": "Dish"                     default "Untagged"
//   "localPosition": [x, y, z]        or "position" (world, after the parent's); [x, y] means z = 0
//   "scale": [x, y, z]                local scale
//   "size": [w, h]                    makes the transform a RectTransform with this sizeDelta (UI components and Canvas
//                                     make one anyway, 100 x 100)
//   "components": ["Canvas", "CommonPopup"]   type names (simple or full) found in the game, the stand-ins and any loaded
//                                     assembly that references them
//   "collider": [w, h] or [w, h, offsetX, offsetY]   adds a Collider2D box of that size that is a trigger
//   "fields": { "<member>": value }   a field (any visibility) or settable property of the first component that has it
//   "children": [objects]
//   "onClick": "<handler>"            on a Button; "onValueChanged" on a Toggle or Slider; a string or an array of them
// Values: strings and other JSON values of the member's type; arrays and List<T> as arrays; art (Sprite, Texture, Font,
// AudioClip ...) as a path, giving a blank placeholder named after it. A GameObject, Transform or
// component reference is a path "a/b/c" of names from the layout's root ("." is a prefab's root; in a scene the first name
// is a root object's) and gives the component of the field's type on that object; or an inline object, built as a child of
// the current object (named after the field, in an array "<field><index>") with that component added if missing.
// A handler is "[path:]Method[(arg)]": the method (any visibility) on the object at path, else on the nearest object from
// the control upward that has such a method; without an argument it takes no parameter, with one it takes one parameter
// and gets the argument converted to its type (a number).
// Left out of a layout, fields that the game's component classes serialize (public or [SerializeField]) are filled as
// Unity would never leave them null: strings "", arrays empty; a GameObject or component reference gets a blank: a new
// child object named after the field (a GameObject, or an object with the field's component on it: active, except for a
// game component, which is inactive until the game shows it and has its own fields filled the same way). Field values are
// set before Awake; a scene's objects wake after the whole scene is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class LayoutLoader
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly HashSet<string> keys = new HashSet<string> { "name", "active", "tag", "localPosition", "position",
			"scale", "size", "components", "collider", "fields", "children", "onClick", "onValueChanged" };
		private static Dictionary<string, Type> types;

		internal static GameObject LoadPrefab(string file)
		{
			var build = new Build(file);
			build.root = build.Object(JObject.Parse(File.ReadAllText(file)), null, Path.GetFileName(file).Replace(".prefab.json", ""));
			build.Finish();
			return build.root;
		}

		internal static void LoadScene(string file)
		{
			if (!File.Exists(file))
			{
				Debug.LogError("Scene couldn't be loaded: " + file);
				return;
			}
			var build = new Build(file);
			foreach (JObject spec in JArray.Parse(File.ReadAllText(file)))
			{
				build.roots.Add(build.Object(spec, null, "GameObject"));
			}
			build.Finish();
			build.roots.ForEach(GameObject.Register);
			build.roots.ForEach(r => r.Refresh());
		}

		// Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized].
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// Fills the game-declared serialized fields left null (see the top comment); blanks for references only while building.
		internal static void InitSerialized(Component target, Build build)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Members).Where(IsSerialized))
				{
					Type ft = f.FieldType;
					object value = null;
					if (f.GetValue(target) != null)
					{
						continue;
					}
					if (ft == typeof(string))
					{
						value = "";
					}
					else if (ft.IsArray)
					{
						value = Array.CreateInstance(ft.GetElementType(), 0);
					}
					else if (build != null && IsReference(ft))
					{
						value = build.Blank(target.gameObject, f.Name, ft);
					}
					if (value != null)
					{
						f.SetValue(target, value);
					}
				}
			}
		}

		private static Type FindType(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				Assembly stubs = typeof(Object).Assembly;
				try
				{
					Assembly.Load("Game");
				}
				catch (FileNotFoundException)
				{
				}
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : a == stubs ? 1 : 2))
				{
					if (a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
					{
						foreach (Type t in a.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
						{
							types.TryAdd(t.Name, t);
							types.TryAdd(t.FullName, t);
						}
					}
				}
			}
			Type found;
			return types.TryGetValue(name, out found) ? found : null;
		}

		private static MemberInfo FindMember(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetField(name, Members) ?? t.GetProperties(Members).FirstOrDefault(p => p.Name == name && p.CanWrite);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		private static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }

		private static void SetMember(object target, MemberInfo m, object value)
		{
			if (m is FieldInfo f)
			{
				f.SetValue(target, value);
			}
			else
			{
				((PropertyInfo)m).SetValue(target, value);
			}
		}

		internal static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		private static bool IsReference(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		private static Vector3 V3(JToken v) { return new Vector3((float)v[0], (float)v[1], v.Count() > 2 ? (float)v[2] : 0f); }

		// ---- building one file ----

		internal sealed class Build
		{
			private readonly string file;
			internal GameObject root;
			internal readonly List<GameObject> roots = new List<GameObject>();
			private readonly List<KeyValuePair<GameObject, JObject>> built = new List<KeyValuePair<GameObject, JObject>>();
			private readonly Dictionary<JObject, GameObject> inline = new Dictionary<JObject, GameObject>(ReferenceEqualityComparer.Instance);

			internal Build(string file) { this.file = file; }

			private Exception Error(string message) { return new InvalidDataException(file + ": " + message); }

			// Pass 1: the objects, their components and transforms, children and inline objects.
			internal GameObject Object(JObject spec, Transform parent, string defaultName)
			{
				foreach (JProperty p in spec.Properties().Where(p => !keys.Contains(p.Name)))
				{
					throw Error("unknown key '" + p.Name + "'");
				}
				var go = new GameObject((string)spec["name"] ?? defaultName, true) { tag = (string)spec["tag"] ?? "Untagged" };
				go.SetActiveQuiet((bool?)spec["active"] ?? true);
				foreach (string name in spec["components"] ?? new JArray())
				{
					go.AddComponentQuiet(FindType(name) ?? throw Error("unknown component type '" + name + "'"));
				}
				if (spec["size"] != null)
				{
					go.AddComponentQuiet(typeof(RectTransform));
					((RectTransform)go.transform).sizeDelta = V3(spec["size"]);
				}
				if (spec["collider"] is JArray box)
				{
					var c = (Collider2D)go.AddComponentQuiet(typeof(Collider2D));
					c.size = V3(box);
					c.offset = box.Count > 3 ? new Vector2((float)box[2], (float)box[3]) : Vector2.zero;
					c.isTrigger = true;
				}
				Transform t = go.transform;
				t.SetParentQuiet(parent);
				if (spec["localPosition"] != null)
				{
					t.localPosition = V3(spec["localPosition"]);
				}
				if (spec["position"] != null)
				{
					t.position = V3(spec["position"]);
				}
				if (spec["scale"] != null)
				{
					t.localScale = V3(spec["scale"]);
				}
				built.Add(new KeyValuePair<GameObject, JObject>(go, spec));
				foreach (JObject child in spec["children"] ?? new JArray())
				{
					Object(child, t, "GameObject");
				}
				foreach (JProperty p in (spec["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
				{
					Type ft = MemberType(Member(go, p.Name).Value);
					Type type = ElementType(ft) ?? ft;
					if (!IsReference(type))
					{
						continue;
					}
					JToken[] items = p.Value is JArray a ? a.ToArray() : new[] { p.Value };
					for (int i = 0; i < items.Length; i++)
					{
						if (items[i] is JObject o)
						{
							GameObject child = Object(o, t, p.Value is JArray ? p.Name + i : p.Name);
							if (type != typeof(GameObject) && child.GetComponent(type) == null)
							{
								child.AddComponentQuiet(type);
							}
							inline[o] = child;
						}
					}
				}
				return go;
			}

			// Pass 2: field values and handlers (every object exists now); pass 3: blanks for what was left out.
			internal void Finish()
			{
				foreach (KeyValuePair<GameObject, JObject> b in built)
				{
					foreach (JProperty p in (b.Value["fields"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
					{
						KeyValuePair<Component, MemberInfo> m = Member(b.Key, p.Name);
						SetMember(m.Key, m.Value, Value(p.Value, MemberType(m.Value)));
					}
					Handlers(b.Key, b.Value, "onClick");
					Handlers(b.Key, b.Value, "onValueChanged");
				}
				foreach (KeyValuePair<GameObject, JObject> b in built)
				{
					foreach (Component c in b.Key.components.ToArray())
					{
						InitSerialized(c, this);
					}
				}
			}

			private KeyValuePair<Component, MemberInfo> Member(GameObject go, string name)
			{
				foreach (Component c in go.components)
				{
					MemberInfo m = FindMember(c.GetType(), name);
					if (m != null)
					{
						return new KeyValuePair<Component, MemberInfo>(c, m);
					}
				}
				throw Error("no field '" + name + "' on object '" + go.name + "'");
			}

			private object Value(JToken v, Type t)
			{
				Type element = ElementType(t);
				if (IsReference(t))
				{
					GameObject go = v is JObject o ? inline[o] : Resolve((string)v);
					return t == typeof(GameObject) ? go : go.GetComponent(t) ?? throw Error("'" + v + "' has no " + t.Name);
				}
				if (typeof(Object).IsAssignableFrom(t))
				{
					return Resources.Load((string)v, t);
				}
				if (element != null)
				{
					object[] items = v.Select(x => Value(x, element)).ToArray();
					if (t.IsArray)
					{
						Array array = Array.CreateInstance(element, items.Length);
						Array.Copy(items, array, items.Length);
						return array;
					}
					var list = (IList)Activator.CreateInstance(t);
					Array.ForEach(items, x => list.Add(x));
					return list;
				}
				return v.ToObject(t);
			}

			internal GameObject Resolve(string path)
			{
				GameObject go;
				if (root != null)
				{
					go = path == "." ? root : root.transform.Find(path)?.gameObject;
				}
				else
				{
					string[] parts = path.Split(new[] { '/' }, 2);
					go = roots.Find(r => r.name == parts[0]);
					go = parts.Length == 1 ? go : go?.transform.Find(parts[1])?.gameObject;
				}
				return go ?? throw Error("no object at path '" + path + "'");
			}

			private void Handlers(GameObject go, JObject spec, string evt)
			{
				JToken token = spec[evt];
				if (token == null)
				{
					return;
				}
				Component source = go.components.FirstOrDefault(c => Event(c, evt) != null) ?? throw Error("'" + go.name + "' has no " + evt);
				foreach (string handler in token is JArray a ? a.Values<string>() : new[] { (string)token })
				{
					var wire = new Wire { source = source, evt = evt };
					string call = handler;
					int colon = call.IndexOf(':');
					if (colon >= 0)
					{
						wire.target = Resolve(call.Substring(0, colon));
						call = call.Substring(colon + 1);
					}
					int paren = call.IndexOf('(');
					if (paren >= 0)
					{
						wire.arg = call.Substring(paren + 1, call.LastIndexOf(')') - paren - 1).Trim();
						call = call.Substring(0, paren);
					}
					wire.method = call.Trim();
					Attach(wire);
				}
			}

			internal Object Blank(GameObject owner, string name, Type t)
			{
				var child = new GameObject(name, true);
				child.SetActiveQuiet(t.Assembly == typeof(Object).Assembly);
				child.transform.SetParentQuiet(owner.transform);
				if (t == typeof(GameObject))
				{
					return child;
				}
				Component c = child.AddComponentQuiet(t);
				InitSerialized(c, this);
				return c;
			}
		}

		// ---- handlers wired to Button.onClick, Toggle.onValueChanged, Slider.onValueChanged ----

		internal sealed class Wire
		{
			public Component source;
			public string evt, method, arg;
			public GameObject target;

			internal void Call()
			{
				for (Transform t = (target ?? source.gameObject).transform; t != null; t = target != null ? null : t.parent)
				{
					foreach (Component c in t.gameObject.components.ToArray())
					{
						MethodInfo m = FindMethod(c.GetType());
						if (m != null)
						{
							object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
							m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
							return;
						}
					}
				}
				throw new InvalidOperationException("no handler '" + method + "' for '" + source.name + "'");
			}

			private MethodInfo FindMethod(Type type)
			{
				for (Type t = type; t != null; t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(Members).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg != null ? 1 : 0));
					if (m != null)
					{
						return m;
					}
				}
				return null;
			}
		}

		private static object Event(Component c, string evt)
		{
			MemberInfo m = c.GetType().GetProperty(evt) ?? (MemberInfo)c.GetType().GetField(evt);
			return m is PropertyInfo p ? p.GetValue(c) : (m as FieldInfo)?.GetValue(c);
		}

		private static void Attach(Wire wire)
		{
			GameObject go = wire.source.gameObject;
			(go.wires ?? (go.wires = new List<Wire>())).Add(wire);
			object e = Event(wire.source, wire.evt);
			MethodInfo add = e.GetType().GetMethod("AddListener");
			Type p = add.GetParameters()[0].ParameterType;
			Delegate listener = p == typeof(UnityAction) ? new UnityAction(wire.Call)
				: (Delegate)typeof(LayoutLoader).GetMethod(nameof(Listener), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(p.GetGenericArguments()).Invoke(null, new object[] { wire });
			add.Invoke(e, new object[] { listener });
		}

		private static UnityAction<T> Listener<T>(Wire wire) { return v => wire.Call(); }

		// Instantiate: the copy's controls call the same handlers, with targets inside the copied hierarchy mapped to the copies.
		internal static void CopyWires(GameObject from, GameObject to, Dictionary<Object, Object> map)
		{
			foreach (Wire w in from.wires ?? new List<Wire>())
			{
				Object target;
				Attach(new Wire
				{
					source = (Component)map[w.source], evt = w.evt, method = w.method, arg = w.arg,
					target = w.target != null && map.TryGetValue(w.target, out target) ? (GameObject)target : w.target,
				});
			}
		}
	}
}
