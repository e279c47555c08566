using System.Xml.Serialization;

/// <summary>
/// One assignment of an outcome: the named field on the target is set, increased, decreased,
/// multiplied or divided by a literal val or by the expression in parameters[0].
/// </summary>
public class ParameterEffect
{
	/// <summary>
	/// NONE is the default of an empty effect and is stripped from exported XML.
	/// </summary>
	public enum EOperator
	{
		NONE,
		SET,
		PLUS,
		MINUS,
		TIMES,
		DIVIDED_BY
	}

	[XmlAttribute("Target")]
	public EReflectionTarget target;

	[XmlAttribute("Op")]
	public EOperator op;

	public string fieldName;

	public string val;

	public ParameterCondition[] parameters;

	public ParameterEffect()
	{
	}
}
