using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Writes keyed data in the layout that DataImporter.UnserializeDataHash reads.
/// </summary>
public static class DataExporter
{
	/// <summary>
	/// Writes "section:", then for each entry " name:" and its fields as "  snake_name" + sep +
	/// value, one entry after another with a blank line between them. An entry is named by its
	/// idKey member when that is set, else by its key in hash; an object that several keys share
	/// is written once. Only public fields of simple types (strings, numbers, bools, enums) that
	/// differ from a new object's are written; the idKey member itself is left out. Strings go
	/// through CUtils.SanitiseString and numbers use the invariant culture.
	/// </summary>
	public static string SerializeDataHash<T>(Dictionary<string, T> hash, string section, string idKey, string sep) where T : class, new()
	{
		T defaults = new T();
		FieldInfo idField = string.IsNullOrEmpty(idKey) ? null : typeof(T).GetField(DataImporter.ConvertParameterName(idKey), BindingFlags.Public | BindingFlags.Instance);

		List<FieldInfo> fields = new List<FieldInfo>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field != idField && IsSimple(field.FieldType) && !field.IsDefined(typeof(DataImporterIgnoreAttribute), true))
			{
				fields.Add(field);
			}
		}

		HashSet<T> written = new HashSet<T>();
		using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
		{
			sw.WriteLine(section + ":");
			foreach (KeyValuePair<string, T> pair in hash)
			{
				T item = pair.Value;
				if (item == null || !written.Add(item))
				{
					continue;
				}

				string name = pair.Key;
				if (idField != null)
				{
					object id = idField.GetValue(item);
					if (id != null && Convert.ToString(id, CultureInfo.InvariantCulture).Length > 0)
					{
						name = Convert.ToString(id, CultureInfo.InvariantCulture);
					}
				}

				sw.WriteLine(" " + name + ":");
				foreach (FieldInfo field in fields)
				{
					object value = field.GetValue(item);
					if (object.Equals(value, field.GetValue(defaults)) || value == null)
					{
						continue;
					}
					sw.WriteLine("  " + SnakeCase(field.Name) + sep + FormatValue(value));
				}
				sw.WriteLine(" ");
			}
			return sw.ToString();
		}
	}

	private static bool IsSimple(Type type)
	{
		Type underlying = Nullable.GetUnderlyingType(type);
		if (underlying != null)
		{
			type = underlying;
		}
		return type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(decimal);
	}

	private static string FormatValue(object value)
	{
		string text = value as string;
		if (text != null)
		{
			return CUtils.SanitiseString(text);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "outcomeListData" gives "outcome_list_data", as the other exporters write names.
	/// </summary>
	private static string SnakeCase(string name)
	{
		StringBuilder sb = new StringBuilder(name.Length + 8);
		foreach (char ch in name)
		{
			if (char.IsUpper(ch))
			{
				sb.Append('_');
				sb.Append(char.ToLowerInvariant(ch));
			}
			else
			{
				sb.Append(ch);
			}
		}
		return sb.ToString();
	}
}
