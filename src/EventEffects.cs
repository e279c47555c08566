/// <summary>
/// Effects of an outcome applied per country through its local disease. The editor saves every
/// effect here.
/// </summary>
public class LocalEffect
{
	public ParameterEffect[] parameterEffects;

	public LocalEffect()
	{
	}
}

/// <summary>
/// Effects of an outcome applied to the disease; read by the editor and merged into one list.
/// </summary>
public class DiseaseEffect
{
	public ParameterEffect[] parameterEffects;

	public DiseaseEffect()
	{
	}
}

/// <summary>
/// Effects of an outcome applied to the country; read by the editor and merged into one list.
/// </summary>
public class CountryEffect
{
	public ParameterEffect[] parameterEffects;

	public CountryEffect()
	{
	}
}
