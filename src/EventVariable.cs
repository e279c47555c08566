/*
 * Describes one event variable read from data and uses reflection to find the field or property it
 * names on World or Country, falling back to Disease or LocalDisease. The member name comes from
 * pcID, which applies pcVariableConversion, and is then converted by
 * DataImporter.ConvertParameterName. PropertyInfo and FieldInfo cache their lookups, and Type,
 * NumberType and ReflectionTarget build on them. Every lookup indexes classes by file, so file
 * must be one of its keys or a KeyNotFoundException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class EventVariable
{
	/// <summary>
	/// Per file, maps a variable name to the member name used for lookup; for example, variable
	/// "name" in file "Country" resolves as "id", and any other pair passes through unchanged.
	/// </summary>
	static private Dictionary<string, Dictionary<string, string>> pcVariableConversion = new Dictionary<string, Dictionary<string, string>>()
	{
		{ "Country", new Dictionary<string,string>() { {"name","id"} } },
	};

	static private Dictionary<string, Disease.EDiseaseType> diseaseFallback = new Dictionary<string, Disease.EDiseaseType>()
	{
		{ "zombie", Disease.EDiseaseType.NECROA },
		{ "necroa", Disease.EDiseaseType.NECROA },
		{ "simian", Disease.EDiseaseType.SIMIAN_FLU },
		{ "ape", Disease.EDiseaseType.SIMIAN_FLU },
		{ "vampire", Disease.EDiseaseType.VAMPIRE },
	};

	static private Dictionary<string, Type> classes = new Dictionary<string, Type>()
	{
		{ "world", typeof(World) },
		{ "World", typeof(World) },
		{ "country", typeof(Country) },
		{ "Country", typeof(Country) }
	};

	/// <summary>
	/// Second class searched when the primary class from classes has no member of that name.
	/// </summary>
	static private Dictionary<Type, Type> classBackups = new Dictionary<Type, Type>()
	{
		{ typeof(World), typeof(Disease) },
		{ typeof(Country), typeof(LocalDisease) }
	};

	public string id;
	public string variable;
	public string iosMap;
	public int include;
	public string appearance;
	public string file;
	public string diseaseType;
	public int condition;
	public int outcome;
	public int expression;
	public string conditionOperations;
	public string outcomeNoExpression;
	public string outcomeOperations;
	public string outcomeToggleDescription;
	public string outcomeListData;
	public string category;
	public string complexity;
	public string variableString;
	public string tooltip;

	/// <summary>
	/// Both start true; a failed lookup sets one false, so later calls return null at once without
	/// another warning.
	/// </summary>
	public bool isProperty = true;
	public bool isField = true;

	internal string lastTranslation;

	private PropertyInfo prop;
	private FieldInfo field;
	private Type declaringClass;

	public bool Include { get { return include != 0; } }

	private string pcID {
		get {
			if (pcVariableConversion.ContainsKey(file) && pcVariableConversion[file].ContainsKey(variable))
			{
				return pcVariableConversion[file][variable];
			}
			return variable;
		}
	}

	public string CamelCaseID {
		get {
			return DataImporter.ConvertParameterName(pcID);
		}
	}

	/// <summary>
	/// Splits diseaseType on commas and parses each upper-cased name as the enum. On
	/// ArgumentException the lower-cased name is tried in diseaseFallback, and if that also misses,
	/// the entry stays BACTERIA. An empty string therefore yields one entry, BACTERIA.
	/// </summary>
	public IEnumerable<Disease.EDiseaseType> DiseaseTypes {
		get {
			List<Disease.EDiseaseType> res = new List<Disease.EDiseaseType>();
			foreach (string type in diseaseType.Split(','))
			{
				Disease.EDiseaseType res2 = Disease.EDiseaseType.BACTERIA;
				try
				{
					res2 = (Disease.EDiseaseType)Enum.Parse(typeof(Disease.EDiseaseType), type.ToUpper());
				}
				catch (ArgumentException)
				{
					if (diseaseFallback.ContainsKey(type.ToLower()))
					{
						res2 = diseaseFallback[type.ToLower()];
					}
				}
				res.Add(res2);
			}
			return res;
		}
	}

	/// <summary>
	/// Tries the primary class, then its backup, and caches the result in prop. A miss logs a
	/// warning once and clears isProperty. FieldInfo works the same way with field and isField.
	/// </summary>
	public PropertyInfo PropertyInfo {
		get {
			if (prop != null || !isProperty)
			{
				return prop;
			}
			string id = CamelCaseID;
			prop = classes[file].GetProperty(id);
			if (prop == null)
			{
				prop = classBackups[classes[file]].GetProperty(id);
			}
			if (prop == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("NO PROPERTY FOUND FOR: {0} / {1} ({2})", file, this.id, id));
				isProperty = false;
			}
			return prop;
		}
	}

	public FieldInfo FieldInfo {
		get {
			if (field != null || !isField)
			{
				return field;
			}
			string id = CamelCaseID;
			field = classes[file].GetField(id);
			if (field == null)
			{
				field = classBackups[classes[file]].GetField(id);
			}
			if (field == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("NO FIELD FOUND FOR: {0} / {1} ({2})", file, this.id, id));
				isField = false;
			}
			return field;
		}
	}

	/// <summary>
	/// Searches fields before properties, and the primary class before its backup for each, so a
	/// field on the backup wins over a property on the primary class. A null result is not cached,
	/// so the search runs again on each call.
	/// </summary>
	public Type DeclaringClass {
		get {
			if (declaringClass != null)
			{
				return declaringClass;
			}

			string id = CamelCaseID;
			FieldInfo f = classes[file].GetField(id);
			if (f != null)
			{
				return declaringClass = classes[file];
			}
			f = classBackups[classes[file]].GetField(id);
			if (f != null)
			{
				return declaringClass = classBackups[classes[file]];
			}

			PropertyInfo p = classes[file].GetProperty(id);
			if (p != null)
			{
				return declaringClass = classes[file];
			}
			p = classBackups[classes[file]].GetProperty(id);
			if (p != null)
			{
				return declaringClass = classBackups[classes[file]];
			}

			return null;
		}
	}

	/// <summary>
	/// World maps to DISEASE, as Disease does; a null declaring class falls through to LOCALDISEASE
	/// along with LocalDisease.
	/// </summary>
	public EReflectionTarget ReflectionTarget {
		get {
			Type declaringClass = DeclaringClass;
			if (declaringClass == typeof(Disease))
			{
				return EReflectionTarget.DISEASE;
			}
			else if (declaringClass == typeof(Country))
			{
				return EReflectionTarget.COUNTRY;
			}
			else if (declaringClass == typeof(World))
			{
				return EReflectionTarget.DISEASE;
			}
			else
			{
				return EReflectionTarget.LOCALDISEASE;
			}
		}
	}

	public Type Type {
		get {
			if (PropertyInfo != null)
			{
				return PropertyInfo.PropertyType;
			}
			else if (FieldInfo != null)
			{
				return FieldInfo.FieldType;
			}
			UnityEngine.Debug.LogError(string.Format("Couldn't get type for EventVariable '{0}'.", id));
			return null;
		}
	}

	/// <summary>
	/// Appearance "bool" returns false before any reflection is done; a null Type also gives false.
	/// </summary>
	public bool NumberType {
		get {
			if (appearance == "bool")
			{
				return false;
			}
			Type propType = Type;
			return propType == typeof(int) || propType == typeof(uint) || propType == typeof(long) || propType == typeof(ulong)
				|| propType == typeof(float) || propType == typeof(double);
		}
	}

	public string[] ToggleLabels {
		get {
			return outcomeToggleDescription.Split(',');
		}
	}
}
