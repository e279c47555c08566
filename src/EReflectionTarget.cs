/// <summary>
/// The object a condition or effect reads or writes its field on. SELF is the default and is
/// stripped from exported XML.
/// </summary>
public enum EReflectionTarget
{
	SELF,
	DISEASE,
	COUNTRY,
	LOCALDISEASE
}
