using System.IO;
using System.Xml.Serialization;

/// <summary>
/// One scenario event: the disease types it applies to, its global (disease) and local (country)
/// conditions, and the outcomes it runs. Serialised with XmlSerializer as part of AllEvents.
/// </summary>
public class GameEvent
{
	/// <summary>
	/// Which event set an event was loaded as: the game's standard events or a scenario's own.
	/// </summary>
	public enum EEventDiseaseType
	{
		STANDARD,
		CUSTOM
	}

	/// <summary>
	/// Chance that the event is rolled at all; 0 is the default and is stripped from exported XML.
	/// </summary>
	[XmlAttribute("RandomChance")]
	public float randomChance;

	[XmlAttribute("RandomRoll")]
	public int randomRoll;

	public string name;

	public bool advancedEvent;

	public int recentEventCounter;

	public int limit;

	[XmlElement("AnyTechResearched")]
	public bool anyTechResearched;

	[XmlElement("AnyEventFired")]
	public bool anyEventFired;

	public TypeCondition typeCondition;

	/// <summary>
	/// Older local conditions; the editor reads it but always writes null (CEventScreen.XMLFromTree).
	/// </summary>
	public CountryCondition countryCondition;

	public LocalCondition localCondition;

	public DiseaseCondition diseaseCondition;

	public EventOutcome[] eventOutcomes;

	public GameEvent()
	{
	}

	/// <summary>
	/// Deep copy, made by writing the event out with XmlSerializer and reading it back, so the copy
	/// shares no conditions, outcomes or type set with this event.
	/// </summary>
	public GameEvent Clone()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(GameEvent));
		using (StringWriter writer = new StringWriter())
		{
			serializer.Serialize(writer, this);
			using (StringReader reader = new StringReader(writer.ToString()))
			{
				return (GameEvent)serializer.Deserialize(reader);
			}
		}
	}
}
