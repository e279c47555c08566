using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
	/// <summary>
	/// Write-only converter. It outputs the normal object for a Vector2 with a leading "Keys" array
	/// naming the x and y properties present.
	/// </summary>
	public class Vector2Converter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			JToken jToken = JToken.FromObject(value);
			if (jToken.Type != JTokenType.Object)
			{
				jToken.WriteTo(writer);
				return;
			}
			JObject jObject = (JObject)jToken;
			IList<string> content = jObject.Properties().Where((JProperty p) => p.Name == "x" || p.Name == "y").Select((JProperty p) => p.Name)
				.ToList();
			// Example: {"x":1.0,"y":2.0,...} becomes {"Keys":["x","y"],"x":1.0,"y":2.0,...}.
			jObject.AddFirst(new JProperty("Keys", new JArray(content)));
			jObject.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
		}

		/// <summary>
		/// Because this is false, the serializer never calls ReadJson and reads Vector2 without
		/// this converter.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				return false;
			}
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector2);
		}
	}
}
