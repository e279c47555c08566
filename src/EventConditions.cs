/// <summary>
/// Global condition of an event or outcome, tested against the disease; the entries are AND-joined.
/// </summary>
public class DiseaseCondition
{
	public ParameterCondition[] parameterConditions;

	public DiseaseCondition()
	{
	}
}

/// <summary>
/// Local condition of an event or outcome, tested per country; the entries are AND-joined.
/// </summary>
public class LocalCondition
{
	public ParameterCondition[] parameterConditions;

	public LocalCondition()
	{
	}
}

/// <summary>
/// Country condition of an event; the editor folds it into nothing and saves local rules only in
/// LocalCondition.
/// </summary>
public class CountryCondition
{
	public ParameterCondition[] parameterConditions;

	public CountryCondition()
	{
	}
}
