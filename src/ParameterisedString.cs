/// <summary>
/// Text of a news item or popup (usually a localisation tag) with the parameters the game fills in
/// for its %s markers, in order.
/// </summary>
public class ParameterisedString
{
	public string text;

	public StringParameter[] parameters;

	public ParameterisedString()
	{
	}

	public ParameterisedString(string text)
	{
		this.text = text;
	}

	public ParameterisedString(string text, params StringParameter[] parameters)
	{
		this.text = text;
		this.parameters = parameters;
	}
}

/// <summary>
/// One parameter of a ParameterisedString: a key the game resolves (such as "disease.name"), or a
/// fixed value.
/// </summary>
public class StringParameter
{
	public string key;

	public string value;

	public StringParameter()
	{
	}

	public StringParameter(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}
