using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// A node of a condition or expression. A combination node joins its parameterConditions with
/// combinationOperation; a leaf (NONE) holds one argument (literal, random range or field), a
/// field comparison (fieldName, comparison, val), or an event or tech trigger.
/// </summary>
public class ParameterCondition
{
	public enum ECombinationOp
	{
		NONE,
		AND,
		OR,
		MULTIPLY,
		DIVIDE,
		PLUS,
		MINUS,
		EQUALS,
		NOT_EQUAL,
		LESS_THAN,
		GREATER_THAN,
		LESS_THAN_OR_EQUAL,
		GREATER_THAN_OR_EQUAL
	}

	public enum EComparison
	{
		NONE,
		EQUALS,
		NOT_EQUAL
	}

	[XmlAttribute("CombineOp")]
	public ECombinationOp combinationOperation;

	[XmlAttribute("Comp")]
	public EComparison comparison;

	[XmlAttribute("Target")]
	public EReflectionTarget target;

	public string fieldName;

	public string val;

	public ParameterCondition[] parameterConditions;

	public BaseArgument[] arguments;

	public EventVal eventTrigger;

	public TechVal techTrigger;

	public ParameterCondition()
	{
	}

	/// <summary>
	/// The first literal argument, or null.
	/// </summary>
	[XmlIgnore]
	public LiteralVal literal
	{
		get
		{
			return FindArgument<LiteralVal>();
		}
	}

	/// <summary>
	/// The first random-range argument, or null.
	/// </summary>
	[XmlIgnore]
	public RandomVal random
	{
		get
		{
			return FindArgument<RandomVal>();
		}
	}

	/// <summary>
	/// The first field argument, or null.
	/// </summary>
	[XmlIgnore]
	public FieldVal field
	{
		get
		{
			return FindArgument<FieldVal>();
		}
	}

	private T FindArgument<T>() where T : BaseArgument
	{
		if (arguments == null)
		{
			return null;
		}
		foreach (BaseArgument argument in arguments)
		{
			T found = argument as T;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// This condition as indented XML, the form it takes inside an events file (no declaration or
	/// namespaces), for logs.
	/// </summary>
	public string ToXMLString()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ParameterCondition));
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.OmitXmlDeclaration = true;
		settings.NewLineChars = "\n";
		XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
		namespaces.Add(string.Empty, string.Empty);
		using (StringWriter textWriter = new StringWriter())
		{
			using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
			{
				serializer.Serialize(xmlWriter, this, namespaces);
			}
			return textWriter.ToString();
		}
	}
}
