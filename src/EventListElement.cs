/// <summary>
/// Provides a list element backed by a GameEvent, whose Name reads the event's name and writes to
/// both the event and the base element.
/// </summary>
public class EventListElement : GameItemElement {

	public GameEvent Event { get; set; }
	public override string Type { get { return "Event"; } }
	public override string Name { get { return Event.name; } set { Event.name = value; base.Name = value; } }
}
