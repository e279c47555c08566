/// <summary>
/// Event trigger: holds when the named event has fired (triggered) or has not.
/// </summary>
public class EventVal
{
	public string eventID;

	public bool triggered;

	public EventVal()
	{
	}
}

/// <summary>
/// Tech trigger: holds when the named technology is researched (triggered) or is not.
/// </summary>
public class TechVal
{
	public string techID;

	public bool triggered;

	public TechVal()
	{
	}
}
