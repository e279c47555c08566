using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters
{
	/// <summary>
	/// Write-only converter. It outputs a Vector2's x and y with a leading "Keys" array naming them.
	/// </summary>
	public class Vector2Converter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Only x and y are taken: the plain conversion would also walk normalized, which gives a
			// Vector2 again, and stop on a self-referencing loop.
			Vector2 vector = (Vector2)value;
			JToken jToken = new JObject(new JProperty("x", vector.x), new JProperty("y", vector.y));
			if (jToken.Type != JTokenType.Object)
			{
				jToken.WriteTo(writer);
				return;
			}
			JObject jObject = (JObject)jToken;
			IList<string> content = jObject.Properties().Where((JProperty p) => p.Name == "x" || p.Name == "y").Select((JProperty p) => p.Name)
				.ToList();
			// Example: {"x":1.0,"y":2.0} becomes {"Keys":["x","y"],"x":1.0,"y":2.0}.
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
