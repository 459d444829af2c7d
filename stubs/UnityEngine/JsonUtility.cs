// Stand-in for the engine's JsonUtility: public fields to and from JSON.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions s_options = Options(false);
		private static readonly JsonSerializerOptions s_pretty = Options(true);

		private static JsonSerializerOptions Options(bool pretty)
		{
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(info =>
			{
				if (info.Kind != JsonTypeInfoKind.Object)
					return;
				for (int i = info.Properties.Count - 1; i >= 0; i--)
				{
					if (info.Properties[i].AttributeProvider is PropertyInfo)
						info.Properties.RemoveAt(i);
				}
			});
			// Only public fields are written and read here. Unity's JsonUtility also serializes
			// private fields marked SerializeField, but this stub skips them.
			return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty, TypeInfoResolver = resolver,
				NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString | System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
		}

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			if (obj == null)
				return string.Empty;
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_options);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			return JsonSerializer.Deserialize(json, type, s_options);
		}
	}
}
