// Stand-in for Unity's Object (engine stand-in): names, Instantiate (a deep copy with references remapped), Destroy, DontDestroyOnLoad, FindObjectOfType, null for destroyed objects; also the yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int lastId;
		[NonSerialized] internal readonly int id = ++lastId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
		}

		/// <summary>
		/// Gives the short type name, as in "Cube (GameObject)", where Unity gives the full one,
		/// "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// A destroyed object equals null, as in Unity.
		private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = (T)Cloner.Clone(original);
			Transform t = ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// At the end of the current frame (at once when no frame runs), or after t seconds.
		public static void Destroy(Object obj, float t = 0f) { Host.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in GameObject.Live())
			{
				Component c = go.GetComponent(type);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	// Instantiate: copies the hierarchy, then the components' fields, mapping references into the copied hierarchy to the copies.
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			// Only a GameObject or a Component can be copied here. Any other Object, such as a
			// TextAsset, throws InvalidCastException, and a null original throws
			// NullReferenceException. Unity instead copies assets and rejects null with an
			// ArgumentException.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(c, (Component)pair.Value, map);
				}
				if (pair.Key is GameObject g)
				{
					LayoutLoader.CopyWires(g, (GameObject)pair.Value, map);
				}
			}
			copy.Enter();
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
			copy.SetActiveQuiet(source.activeSelf);
			map[source] = copy;
			Transform st = source.transform;
			if (st is RectTransform rt)
			{
				copy.AddComponent(typeof(RectTransform));
				((RectTransform)copy.transform).sizeDelta = rt.sizeDelta;
			}
			map[st] = copy.transform;
			copy.transform.SetParentQuiet(parent);
			copy.transform.localPosition = st.localPosition;
			copy.transform.localRotation = st.localRotation;
			copy.transform.localScale = st.localScale;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					map[c] = copy.AddComponentQuiet(c.GetType());
				}
			}
			foreach (Transform child in st.children)
			{
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Fields declared by the game: Unity's serialized ones. Fields declared by the stand-ins: all but [NonSerialized].
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool game = t.Assembly != typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (game && !LayoutLoader.IsSerialized(f)))
					{
						continue;
					}
					object value;
					if (CopyValue(f.GetValue(from), map, out value))
					{
						f.SetValue(to, value);
					}
				}
			}
		}

		private static bool CopyValue(object v, Dictionary<Object, Object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType)
			{
				return true;
			}
			if (v is Object o)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
				{
					result = mapped;
				}
				return true;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				var src = (Array)v;
				Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e;
					CopyValue(src.GetValue(i), map, out e);
					arr.SetValue(e, i);
				}
				result = arr;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e;
					CopyValue(item, map, out e);
					list.Add(e);
				}
				result = list;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object copy = LayoutLoader.New(t);
				CopyFields(v, copy, map);
				result = copy;
				return true;
			}
			// Anything else (events, delegates, dictionaries): the copy keeps its own fresh value.
			return false;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}

	// Returned by Resources.UnloadUnusedAssets; already done (a yield of it waits one frame).
	public class AsyncOperation
	{
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
