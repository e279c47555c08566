using System.Collections.Generic;

/// <summary>
/// The disease types an event applies to.
/// </summary>
public class TypeCondition
{
	public HashSet<Disease.EDiseaseType> types;

	public TypeCondition()
	{
		types = new HashSet<Disease.EDiseaseType>();
	}
}
