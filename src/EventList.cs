/*
 * Manages the list of scenario events. Each entry wraps a GameEvent kept in the scenario API's
 * GameEvents list. Create, duplicate and delete keep that list in step with the visible elements.
 * New events are built with empty conditions, no outcomes and disease-type defaults taken from the
 * scenario.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventList : GameItemList {

	[SerializeField] protected CEventScreen eventsScreen;

	public override void Initialise() {
		base.Initialise();
		createNewOverlay = CUIManager.instance.GetOverlay("Create_New_Event_Modal") as GameItemCreateNewOverlay;
	}
		
	private GameEvent BlankEvent(string eventName) {
		GameEvent ev = new GameEvent();
		ScenarioCreatorAPI api = ScenarioCreatorAPI.Instance;
		// The event joins the API's list before it is filled in, so it is registered even though
		// its fields are still being set.
		api.GameEvents.Add(ev);
		ev.name = eventName;
		ev.recentEventCounter = 7;
		ev.diseaseCondition = new DiseaseCondition();
		// Both condition sets start with empty arrays rather than null.
		ev.diseaseCondition.parameterConditions = new ParameterCondition[0];
		ev.localCondition = new LocalCondition();
		ev.localCondition.parameterConditions = new ParameterCondition[0];
		ev.typeCondition = new TypeCondition();
		ev.eventOutcomes = new EventOutcome[0];

		ScenarioInformation sInfo = api.ScenarioData;
		if (sInfo != null) {
			HashSet<Disease.EDiseaseType> includedTypes = sInfo.GetDiseaseTypes();
			// The type condition takes the scenario's disease types. If the scenario has none,
			// every value of EDiseaseType is used. If there is no scenario data, no types are
			// added here.
			if (includedTypes.Count > 0) {
				ev.typeCondition.types.UnionWith(includedTypes);
			}
			else {
				IEnumerable<Disease.EDiseaseType> validtypes = System.Enum.GetValues(typeof(Disease.EDiseaseType)).Cast<Disease.EDiseaseType>();
				ev.typeCondition.types.UnionWith(validtypes);
			}
		}

		ev.limit = 1;
		Debug.Log(CEventScreen.TreeFromXML(ev).ToString());
		return ev;
	}

	public void CreateNew(GameEvent event_) {
		// This overload wraps an existing event without adding it to GameEvents and without
		// selecting it, unlike the name-based overload below.
		EventListElement element = NewElement(event_.name) as EventListElement;
		element.Event = event_;
		element.ParentList = this;
		AddElement(element);
	}

	public override void DeleteElements() {
		foreach (GameItemElement element in elements) {
			// Every event is removed from the API list before the base class clears the elements.
			ScenarioCreatorAPI.Instance.GameEvents.Remove((element as EventListElement).Event);
		}
		base.DeleteElements();
	}

	public override void ClickedCreate() {
		createNewOverlay.Show(this, RenameBlank());
	}
		
	public override void CreateNew(string itemName) {
		GameEvent evt = BlankEvent(itemName);
		EventListElement element = NewElement(evt.name) as EventListElement;
		element.Event = evt;
		element.ParentList = this;
		AddElement(element);
		Select(element);
	}
		
	public override void ClickedDuplicate() {
		if (Selected == null) { return; }
		EventListElement sourceElement = Selected as EventListElement;
		// The clone gets a new name from RenameDuplicate and is added to GameEvents before its
		// element is created and selected.
		GameEvent duplicateEvent = sourceElement.Event.Clone();
		duplicateEvent.name = RenameDuplicate(duplicateEvent.name);
		ScenarioCreatorAPI.Instance.GameEvents.Add(duplicateEvent);

		EventListElement element = NewElement(duplicateEvent.name) as EventListElement;
		element.Event = duplicateEvent;
		element.ParentList = this;
		AddElement(element);
		Select(element);
	}

	public override void ClickedDelete() {
		EventListElement element = Selected as EventListElement;
		// The event is only unregistered if the selection is an event element. The base delete
		// runs either way.
		if (element) {
			ScenarioCreatorAPI.Instance.GameEvents.Remove(element.Event);
		}
		else {
			Debug.LogError("Could not remove EventListElement " + name);
		}
		base.ClickedDelete();
	}
	
}
