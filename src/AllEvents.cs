/// <summary>
/// XmlSerializer root of an events file (events.txt): the scenario's events in list order.
/// </summary>
public class AllEvents
{
	public GameEvent[] gameEvents;

	public AllEvents()
	{
	}
}
