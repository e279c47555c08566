using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the text data files that the exporters write (DiseaseExporter, CountryExporter,
/// RouteExporter, GovActionsExporter, ActiveAbilityExporter, ScenarioDataExporter,
/// PublishDataExporter, DataExporter.SerializeDataHash).
///
/// The files are lines of "key:value", indented with spaces. A line at indent 0 that ends in ':'
/// heads a section ("global:", "Scenario Information:"), or in the country file a country.
/// Inside a section, a line that ends in ':' (or, for government actions, has no ':') heads an
/// entry whose fields are indented one step further. Blank lines separate blocks.
///
/// Field names are snake_case forms of the members' names (ConvertParameterName); values are
/// read with the invariant culture, bools as True/False or 1/0, enums by name, and strings
/// through CUtils.DesanitiseString. An empty value leaves the member as it was, keys with no
/// matching member are skipped, and members marked [DataImporterIgnore] are never set.
/// </summary>
public static class DataImporter
{
	private class DataLine
	{
		public int indent;
		public string key;
		// Text after the first ':', as written; null when the line has no ':'.
		public string value;
		public int number;

		public bool IsHeader { get { return value != null && value.Trim().Length == 0; } }
	}

	private static Dictionary<Type, Dictionary<string, MemberInfo>> memberCache = new Dictionary<Type, Dictionary<string, MemberInfo>>();

	#region Names

	/// <summary>
	/// The data file that holds a disease type's default data under Resources/Disease: the type's
	/// name in lower case, e.g. "bacteria", "nano_virus".
	/// </summary>
	public static string GetDiseaseFile(Disease.EDiseaseType diseaseType)
	{
		return diseaseType.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// A data name in snake_case to the member name in camelCase: "global_air_rate" gives
	/// "globalAirRate". The inverse of the exporters' camelCase to snake_case; a name without
	/// underscores is returned as it is.
	/// </summary>
	public static string ConvertParameterName(string dataName)
	{
		if (string.IsNullOrEmpty(dataName) || dataName.IndexOf('_') < 0)
		{
			return dataName;
		}

		StringBuilder sb = new StringBuilder(dataName.Length);
		bool upperNext = false;
		foreach (char ch in dataName)
		{
			if (ch == '_')
			{
				upperNext = sb.Length > 0;
				continue;
			}
			sb.Append(upperNext ? char.ToUpperInvariant(ch) : ch);
			upperNext = false;
		}
		return sb.ToString();
	}

	#endregion Names

	#region Disease

	/// <summary>
	/// Reads the "global:" block into the disease and each entry of "disease_tech:" into a
	/// Technology, in file order. The game type and isCustom do not change how the editor reads
	/// the data. diseaseType is not in the data; the caller sets it.
	/// </summary>
	public static Disease ImportDisease(IGame.GameType gameType, string text, bool isCustom)
	{
		Disease disease = new Disease();
		List<DataLine> lines = ReadLines(text);

		List<DataLine> globals = GetSection(lines, "global");
		if (globals != null)
		{
			ReadFields(disease, globals, 1);
		}

		List<Technology> technologies = new List<Technology>();
		List<DataLine> techLines = GetSection(lines, "disease_tech");
		if (techLines != null)
		{
			foreach (KeyValuePair<DataLine, List<DataLine>> entry in GetEntries(techLines, 1))
			{
				Technology tech = new Technology();
				tech.id = entry.Key.key;
				ReadFields(tech, entry.Value, 2);
				tech.requiredTechAND = SplitList(tech.techRequirementAnd);
				tech.requiredTechOR = SplitList(tech.techRequirementOr);
				technologies.Add(tech);
			}
		}
		disease.technologies = technologies;

		return disease;
	}

	#endregion Disease

	#region World

	/// <summary>
	/// Replaces world.countries with the countries of countryText, in the order of
	/// countryOrderText when given (ids one a line or comma-separated; countries it leaves out
	/// follow in file order), then adds each route of routeText to its source country's airRoutes
	/// or seaRoutes. An air route to "-" has no destination (random).
	/// </summary>
	public static void ImportWorld(World world, string countryText, string routeText, string countryOrderText)
	{
		List<Country> countries = new List<Country>();
		Dictionary<string, Country> byId = new Dictionary<string, Country>();

		List<DataLine> lines = ReadLines(countryText);
		foreach (KeyValuePair<DataLine, List<DataLine>> entry in GetEntries(lines, 0))
		{
			Country country = world.CreateCountry();
			country.id = entry.Key.key;
			ReadFields(country, entry.Value, 1);
			if (byId.ContainsKey(country.id))
			{
				Debug.LogWarning("DataImporter: country '" + country.id + "' appears twice; the first is kept");
				continue;
			}
			byId[country.id] = country;
			countries.Add(country);
		}

		if (!string.IsNullOrEmpty(countryOrderText))
		{
			List<Country> ordered = new List<Country>();
			foreach (string id in countryOrderText.Split(new char[] { '\n', '\r', ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Country country;
				string trimmed = id.Trim();
				if (byId.TryGetValue(trimmed, out country) && !ordered.Contains(country))
				{
					ordered.Add(country);
				}
			}
			foreach (Country country in countries)
			{
				if (!ordered.Contains(country))
				{
					ordered.Add(country);
				}
			}
			countries = ordered;
		}

		world.countries.Clear();
		foreach (Country country in countries)
		{
			world.AddCountry(country);
		}

		List<DataLine> routeLines = ReadLines(routeText);
		ReadRoutes(GetSection(routeLines, "air_routes"), byId, true);
		ReadRoutes(GetSection(routeLines, "ocean_routes"), byId, false);
	}

	private static void ReadRoutes(List<DataLine> lines, Dictionary<string, Country> countries, bool air)
	{
		if (lines == null)
		{
			return;
		}

		foreach (DataLine line in lines)
		{
			string[] ends = line.key.Split(',');
			float frequency;
			if (ends.Length != 2 || line.value == null || !TryParseFloat(line.value, out frequency))
			{
				Debug.LogWarning("DataImporter: line " + line.number + " is not a route: '" + line.key + ":" + line.value + "'");
				continue;
			}

			Country source;
			if (!countries.TryGetValue(ends[0].Trim(), out source))
			{
				Debug.LogWarning("DataImporter: route from unknown country '" + ends[0] + "'");
				continue;
			}

			string destinationId = ends[1].Trim();
			Country destination = null;
			if (destinationId != "-" && !countries.TryGetValue(destinationId, out destination))
			{
				Debug.LogWarning("DataImporter: route to unknown country '" + destinationId + "'");
				continue;
			}
			if (destination == null && !air)
			{
				Debug.LogWarning("DataImporter: sea route from '" + source.id + "' has no destination");
				continue;
			}

			TravelRoute route = new TravelRoute(frequency);
			route.source = source;
			route.destination = destination;
			if (air)
			{
				source.airRoutes.Add(route);
			}
			else
			{
				source.seaRoutes.Add(route);
			}
		}
	}

	#endregion World

	#region Scenario, actions, abilities

	public static ScenarioInformation ImportScenarioInformation(string text)
	{
		ScenarioInformation info = new ScenarioInformation();
		List<DataLine> lines = ReadLines(text);
		List<DataLine> section = GetSection(lines, "Scenario Information");
		ReadFields(info, section ?? lines, 1);
		return info;
	}

	/// <summary>
	/// Every action of the "government_actions:" block, in file order. The actions carry no
	/// disease type, so actionType does not select among them.
	/// </summary>
	public static List<GovernmentAction> ImportGovernmentActions(string text, GovernmentAction.EActionDiseaseType actionType)
	{
		List<GovernmentAction> actions = new List<GovernmentAction>();
		List<DataLine> section = GetSection(ReadLines(text), "government_actions");
		if (section == null)
		{
			return actions;
		}

		foreach (KeyValuePair<DataLine, List<DataLine>> entry in GetEntries(section, 1))
		{
			GovernmentAction action = new GovernmentAction();
			action.id = entry.Key.key;
			ReadFields(action, entry.Value, 2);
			actions.Add(action);
		}
		return actions;
	}

	public static IDictionary<EAbilityType, ActiveAbility> ImportAbilities(string text)
	{
		Dictionary<EAbilityType, ActiveAbility> abilities = new Dictionary<EAbilityType, ActiveAbility>();
		List<DataLine> section = GetSection(ReadLines(text), "AA");
		if (section == null)
		{
			return abilities;
		}

		foreach (KeyValuePair<DataLine, List<DataLine>> entry in GetEntries(section, 1))
		{
			object type;
			if (!TryParseEnum(typeof(EAbilityType), entry.Key.key, out type))
			{
				Debug.LogWarning("DataImporter: unknown ability '" + entry.Key.key + "'");
				continue;
			}
			ActiveAbility ability = new ActiveAbility();
			ReadFields(ability, entry.Value, 2);
			abilities[(EAbilityType)type] = ability;
		}
		return abilities;
	}

	/// <summary>
	/// The game's news stories; the editor neither writes nor reads them.
	/// </summary>
	public static List<DynamicNewsItem> ImportDynamicNews(string text)
	{
		throw new NotImplementedException();
	}

	#endregion Scenario, actions, abilities

	#region Generic

	/// <summary>
	/// Reads the "key:value" lines of one section into the target's members. Throws a
	/// FormatException when the text has no such section.
	/// </summary>
	public static void UnserializeData(object target, string text, string section)
	{
		List<DataLine> lines = GetSection(ReadLines(text), section);
		if (lines == null)
		{
			throw new FormatException("DataImporter: no '" + section + ":' section");
		}
		ReadFields(target, lines, 1);
	}

	/// <summary>
	/// Reads each entry of a section, as SerializeDataHash writes them, into hash under the
	/// entry's name. An entry already in hash is read into the object there, unless
	/// replaceExisting is set, which puts a new object in its place.
	/// </summary>
	public static void UnserializeDataHash<T>(Dictionary<string, T> hash, string text, string section, bool replaceExisting) where T : class, new()
	{
		List<DataLine> lines = GetSection(ReadLines(text), section);
		if (lines == null)
		{
			Debug.LogWarning("DataImporter: no '" + section + ":' section");
			return;
		}

		foreach (KeyValuePair<DataLine, List<DataLine>> entry in GetEntries(lines, 1))
		{
			T item;
			if (replaceExisting || !hash.TryGetValue(entry.Key.key, out item) || item == null)
			{
				item = new T();
			}
			ReadFields(item, entry.Value, 2);
			hash[entry.Key.key] = item;
		}
	}

	#endregion Generic

	#region Parsing

	private static List<DataLine> ReadLines(string text)
	{
		List<DataLine> lines = new List<DataLine>();
		if (string.IsNullOrEmpty(text))
		{
			return lines;
		}

		string[] rawLines = text.Split('\n');
		for (int i = 0; i < rawLines.Length; i++)
		{
			string raw = rawLines[i].TrimEnd('\r');
			if (raw.Trim().Length == 0)
			{
				continue;
			}

			int indent = 0;
			while (indent < raw.Length && (raw[indent] == ' ' || raw[indent] == '\t'))
			{
				indent++;
			}
			string content = raw.Substring(indent);

			DataLine line = new DataLine();
			line.indent = indent;
			line.number = i + 1;
			int colon = content.IndexOf(':');
			if (colon < 0)
			{
				line.key = content.Trim();
			}
			else
			{
				line.key = content.Substring(0, colon).Trim();
				line.value = content.Substring(colon + 1);
			}
			lines.Add(line);
		}
		return lines;
	}

	/// <summary>
	/// The lines under the indent-0 header "name:" up to the next indent-0 line, or null when
	/// there is no such header.
	/// </summary>
	private static List<DataLine> GetSection(List<DataLine> lines, string name)
	{
		for (int i = 0; i < lines.Count; i++)
		{
			if (lines[i].indent == 0 && lines[i].IsHeader && string.Equals(lines[i].key, name, StringComparison.OrdinalIgnoreCase))
			{
				List<DataLine> section = new List<DataLine>();
				for (int j = i + 1; j < lines.Count && lines[j].indent > 0; j++)
				{
					section.Add(lines[j]);
				}
				return section;
			}
		}
		return null;
	}

	/// <summary>
	/// Groups lines into entries: each line at the given indent heads an entry (its key is the
	/// entry's name), and the deeper lines after it are its fields.
	/// </summary>
	private static List<KeyValuePair<DataLine, List<DataLine>>> GetEntries(List<DataLine> lines, int indent)
	{
		List<KeyValuePair<DataLine, List<DataLine>>> entries = new List<KeyValuePair<DataLine, List<DataLine>>>();
		List<DataLine> current = null;
		foreach (DataLine line in lines)
		{
			if (line.indent <= indent)
			{
				if (line.value != null && !line.IsHeader)
				{
					Debug.LogWarning("DataImporter: line " + line.number + " is a field outside an entry: '" + line.key + "'");
					current = null;
					continue;
				}
				current = new List<DataLine>();
				entries.Add(new KeyValuePair<DataLine, List<DataLine>>(line, current));
			}
			else if (current != null)
			{
				current.Add(line);
			}
		}
		return entries;
	}

	/// <summary>
	/// Sets the target's members from the "key:value" lines at or deeper than minIndent.
	/// </summary>
	private static void ReadFields(object target, List<DataLine> lines, int minIndent)
	{
		foreach (DataLine line in lines)
		{
			if (line.indent < minIndent || line.value == null)
			{
				continue;
			}
			SetMember(target, line.key, line.value, line.number);
		}
	}

	private static void SetMember(object target, string dataName, string text, int lineNumber)
	{
		MemberInfo member = FindMember(target.GetType(), dataName);
		if (member == null)
		{
			return;
		}

		Type memberType = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		if (text.Trim().Length == 0)
		{
			return;
		}

		object value;
		if (!TryConvert(text, memberType, out value))
		{
			Debug.LogWarning("DataImporter: line " + lineNumber + ": '" + text + "' is not a " + memberType.Name + " for " + dataName);
			return;
		}

		if (member is FieldInfo)
		{
			((FieldInfo)member).SetValue(target, value);
		}
		else
		{
			((PropertyInfo)member).SetValue(target, value, null);
		}
	}

	/// <summary>
	/// The public field, or else the public settable property, named by the data name; names are
	/// matched exactly first, then ignoring case and underscores.
	/// </summary>
	private static MemberInfo FindMember(Type type, string dataName)
	{
		Dictionary<string, MemberInfo> members;
		if (!memberCache.TryGetValue(type, out members))
		{
			members = new Dictionary<string, MemberInfo>();
			memberCache[type] = members;
		}

		MemberInfo member;
		if (members.TryGetValue(dataName, out member))
		{
			return member;
		}

		string name = ConvertParameterName(dataName);
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
		member = type.GetField(name, flags);
		if (member == null)
		{
			PropertyInfo property = type.GetProperty(name, flags);
			if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
			{
				member = property;
			}
		}
		if (member == null)
		{
			string loose = name.Replace("_", string.Empty);
			foreach (FieldInfo field in type.GetFields(flags))
			{
				if (string.Equals(field.Name.Replace("_", string.Empty), loose, StringComparison.OrdinalIgnoreCase))
				{
					member = field;
					break;
				}
			}
		}
		if (member != null && member.IsDefined(typeof(DataImporterIgnoreAttribute), true))
		{
			member = null;
		}

		members[dataName] = member;
		return member;
	}

	private static bool TryConvert(string text, Type type, out object value)
	{
		value = null;
		Type underlying = Nullable.GetUnderlyingType(type);
		if (underlying != null)
		{
			type = underlying;
		}

		if (type == typeof(string))
		{
			value = CUtils.DesanitiseString(text);
			return true;
		}

		string trimmed = text.Trim();
		if (type == typeof(bool))
		{
			if (trimmed == "1")
			{
				value = true;
				return true;
			}
			if (trimmed == "0")
			{
				value = false;
				return true;
			}
			bool b;
			if (bool.TryParse(trimmed, out b))
			{
				value = b;
				return true;
			}
			return false;
		}

		if (type.IsEnum)
		{
			return TryParseEnum(type, trimmed, out value);
		}

		if (type.IsPrimitive || type == typeof(decimal))
		{
			try
			{
				value = Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}

		return false;
	}

	private static bool TryParseEnum(Type type, string text, out object value)
	{
		value = null;
		try
		{
			value = Enum.Parse(type, text.Trim(), true);
			return true;
		}
		catch (ArgumentException)
		{
			return false;
		}
		catch (OverflowException)
		{
			return false;
		}
	}

	private static bool TryParseFloat(string text, out float value)
	{
		return float.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// The non-empty items of a comma-separated list.
	/// </summary>
	private static List<string> SplitList(string text)
	{
		List<string> items = new List<string>();
		if (string.IsNullOrEmpty(text))
		{
			return items;
		}
		foreach (string item in text.Split(','))
		{
			string trimmed = item.Trim();
			if (trimmed.Length > 0)
			{
				items.Add(trimmed);
			}
		}
		return items;
	}

	#endregion Parsing
}
