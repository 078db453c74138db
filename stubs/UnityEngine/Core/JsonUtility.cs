// Stand-in for Unity's JsonUtility (engine stand-in): Unity's serialization rules handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	// Public and [SerializeField] fields (base class first), no properties; nested classes only when [Serializable]; enums as
	// numbers; keys absent from the JSON leave the field as it is, lists in the JSON replace the field's list; on writing, a null
	// string is "", a null array or list [], a null [Serializable] class its default, as Unity writes them.
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFields(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

		private static bool Serializable(Type t)
		{
			Type element = LayoutLoader.ElementType(t);
			if (element != null)
			{
				return LayoutLoader.ElementType(element) == null && Serializable(element);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.Namespace == "UnityEngine")
				|| (!typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
		}

		private sealed class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var members = new List<MemberInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => LayoutLoader.IsSerialized(f) && Serializable(f.FieldType)));
				}
				return members;
			}

			// Like Unity, a class without a parameterless constructor is made without running one.
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				contract.DefaultCreator = () => LayoutLoader.New(objectType);
				contract.DefaultCreatorNonPublic = false;
				return contract;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new UnityValue(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}
		}

		private sealed class UnityValue : IValueProvider
		{
			private readonly IValueProvider inner;
			private readonly Type type;

			public UnityValue(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

			public void SetValue(object target, object value) { inner.SetValue(target, value); }

			public object GetValue(object target)
			{
				object v = inner.GetValue(target);
				if (v != null || type.IsValueType)
				{
					return v;
				}
				if (type == typeof(string))
				{
					return "";
				}
				return type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : LayoutLoader.New(type);
			}
		}
	}
}
