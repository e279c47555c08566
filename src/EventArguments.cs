using System.Xml.Serialization;

/// <summary>
/// An operand of a leaf ParameterCondition. The subclasses are listed for XmlSerializer, which
/// writes each one with its xsi:type.
/// </summary>
[XmlInclude(typeof(LiteralVal))]
[XmlInclude(typeof(RandomVal))]
[XmlInclude(typeof(FieldVal))]
public class BaseArgument
{
	public BaseArgument()
	{
	}
}

/// <summary>
/// A value as typed, kept as text.
/// </summary>
public class LiteralVal : BaseArgument
{
	public string val;

	public LiteralVal()
	{
	}
}

/// <summary>
/// A random number between min and max; whole numbers unless isFloat.
/// </summary>
public class RandomVal : BaseArgument
{
	public float min;

	public float max;

	public bool isFloat;

	public RandomVal()
	{
	}
}

/// <summary>
/// The value of a named field on the condition's target.
/// </summary>
public class FieldVal : BaseArgument
{
	public string fieldName;

	public FieldVal()
	{
	}
}
