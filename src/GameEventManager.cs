using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Holds the events loaded from events XML (an AllEvents document, as ScenarioCreatorAPI exports
/// it). The editor only loads; evaluating events each turn is the game's simulation.
/// </summary>
public class GameEventManager
{
	public List<GameEvent> events;

	public GameEventManager()
	{
		events = new List<GameEvent>();
	}

	/// <summary>
	/// Reads an AllEvents document and adds its events, in file order, to events. Null or empty text
	/// adds nothing (a scenario that keeps the default events has no events text). Attributes the
	/// exporter strips read back as their defaults. Malformed XML throws InvalidOperationException.
	/// </summary>
	/// <param name="eventType">The set the events belong to; the editor loads CUSTOM.</param>
	/// <param name="allowAchievements">Only the game's achievements use this.</param>
	/// <param name="categories">Categories of the game's default events to keep; the editor passes
	/// null. Filtering by category belongs to the game.</param>
	public void LoadEvents(string eventData, GameEvent.EEventDiseaseType eventType, bool allowAchievements, string categories = null)
	{
		if (categories != null)
		{
			throw new NotImplementedException();
		}
		if (string.IsNullOrEmpty(eventData))
		{
			return;
		}
		XmlSerializer serializer = new XmlSerializer(typeof(AllEvents));
		AllEvents allEvents;
		using (StringReader reader = new StringReader(eventData))
		{
			allEvents = (AllEvents)serializer.Deserialize(reader);
		}
		if (allEvents == null || allEvents.gameEvents == null)
		{
			return;
		}
		foreach (GameEvent gameEvent in allEvents.gameEvents)
		{
			if (gameEvent != null)
			{
				events.Add(gameEvent);
			}
		}
	}

	/// <summary>
	/// The game's packed event data; only the game loads it.
	/// </summary>
	public void LoadEvents(byte[] eventData, GameEvent.EEventDiseaseType eventType, bool allowAchievements, string categories = null)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Runs the events for one disease in one turn of the game's simulation.
	/// </summary>
	public void Evaluate(World world, Disease disease)
	{
		throw new NotImplementedException();
	}
}
