/*
 * Edits the game-event conditions attached to the event being edited, and keeps a
 * ParameterCondition array and two lists of UI rows in step. Each condition's eventTrigger flag
 * decides whether its row sits in the triggered list or the untriggered list. Every row holds a
 * reference to its own condition, so a dropdown choice writes straight into paramRoot. After a row
 * is added, chosen or deleted, DisableListElements works out again which event names may still be
 * picked. XMLFromTree and TreeFromXML convert between the condition array and an EventNode tree
 * whose first child groups triggered events and whose second child groups untriggered ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class CEventTriggerOverlay : CBaseTriggerOverlay
{
	protected override void NewTrigger(bool isTriggered, UITable table, ParameterCondition root, List<TriggerList> list)
	{
		TriggerList component = RecycleHelper.InstanciatePrefab<TriggerList>(listPrefab.gameObject, table.transform).GetComponent<TriggerList>();
		// The new condition starts with an empty eventID and is appended to root by copying the
		// array into a list and replacing the array, so paramRoot holds the same object the row
		// edits.
		ParameterCondition parameterCondition = new ParameterCondition();
		parameterCondition.eventTrigger = new EventVal
		{
			eventID = string.Empty,
			triggered = isTriggered
		};
		List<ParameterCondition> list2 = new List<ParameterCondition>(root.parameterConditions);
		list2.Add(parameterCondition);
		root.parameterConditions = list2.ToArray();
		List<string> list3 = new List<string>();
		foreach (GameEvent gameEvent in ScenarioCreatorAPI.Instance.GameEvents)
		{
			list3.Add(gameEvent.name);
		}
		// The row is added before it is numbered, so numbering starts at 1: the third row is named
		// "03_Element" and its label gets "3" in place of "%s".
		list.Add(component);
		component.name = list.Count.ToString("00") + "_Element";
		component.SetData(CLocalisationManager.GetText("UI_Event_Number", false, string.Empty).Replace("%s", list.Count.ToString()), parameterCondition, list3, null);
		component.SetDelegates(new Action<string, ParameterCondition>(SelectionCallback), new Action<TriggerList>(DeleteCallback));
		component.AddDelegates();
		// This runs last so that the new row's dropdown already greys out every event another row
		// has taken.
		DisableListElements();
	}

	protected override void ExistingTrigger(bool isTriggered, UITable table, ParameterCondition cond, List<TriggerList> list)
	{
		TriggerList component = RecycleHelper.InstanciatePrefab<TriggerList>(listPrefab.gameObject, table.transform).GetComponent<TriggerList>();
		List<string> list2 = new List<string>();
		foreach (GameEvent gameEvent in ScenarioCreatorAPI.Instance.GameEvents)
		{
			list2.Add(gameEvent.name);
		}
		list.Add(component);
		component.name = list.Count.ToString("00") + "_Element";
		component.SetData(CLocalisationManager.GetText("UI_Event_Number", false, string.Empty).Replace("%s", list.Count.ToString()), cond, list2, null);
		// Unlike NewTrigger, this leaves the condition array untouched and only shows the stored
		// eventID as the row's value.
		component.SetListValue(cond.eventTrigger.eventID);
		component.SetDelegates(new Action<string, ParameterCondition>(SelectionCallback), new Action<TriggerList>(DeleteCallback));
		component.AddDelegates();
		DisableListElements();
	}

	protected override IEnumerator CoRepositionAll()
	{
		int num = this.triggered.Count + this.nonTriggered.Count;
		List<string> events = new List<string>();
		foreach (GameEvent gameEvent in ScenarioCreatorAPI.Instance.GameEvents)
		{
			events.Add(gameEvent.name);
		}
		// The add buttons stay enabled while there are fewer rows than one less than the number of
		// game events: with 5 events, 3 rows leaves them enabled and 4 rows disables both.
		bool flag = num < events.Count - 1;
		this.addTriggered.isEnabled = flag;
		this.addNonTriggered.isEnabled = flag;
		yield return base.StartCoroutine(base.CoRepositionAll());
		yield break;
	}

	public static ParameterCondition XMLFromTree(EventNode tree)
	{
		ParameterCondition parameterCondition = new ParameterCondition();
		parameterCondition.combinationOperation = ParameterCondition.ECombinationOp.AND;
		List<ParameterCondition> list = new List<ParameterCondition>();
		// Expects the layout that BlankTree builds: child 0 holds the triggered events and child 1
		// the untriggered ones, with each node's Data being an event ID. The result lists every
		// triggered condition before the untriggered ones and joins them with AND.
		EventNode eventNode = tree.Children[0];
		EventNode eventNode2 = tree.Children[1];
		foreach (EventNode eventNode3 in eventNode.Children)
		{
			ParameterCondition parameterCondition2 = new ParameterCondition();
			parameterCondition2.eventTrigger = new EventVal
			{
				triggered = true,
				eventID = eventNode3.Data
			};
			list.Add(parameterCondition2);
		}
		foreach (EventNode eventNode4 in eventNode2.Children)
		{
			ParameterCondition parameterCondition3 = new ParameterCondition();
			parameterCondition3.eventTrigger = new EventVal
			{
				triggered = false,
				eventID = eventNode4.Data
			};
			list.Add(parameterCondition3);
		}
		parameterCondition.parameterConditions = list.ToArray();
		return parameterCondition;
	}
	public static EventNode TreeFromXML(ParameterCondition cond)
	{
		// BlankTree returns a new tree on each call, so filling its two groups here touches no
		// shared state; conditions without an eventTrigger are skipped.
		EventNode blankTree = CEventTriggerOverlay.BlankTree;
		EventNode eventNode = blankTree.Children[0];
		EventNode eventNode2 = blankTree.Children[1];
		foreach (ParameterCondition parameterCondition in cond.parameterConditions)
		{
			EventVal eventTrigger = parameterCondition.eventTrigger;
			if (eventTrigger != null)
			{
				EventNode eventNode3 = new EventNode("event", eventTrigger.eventID, null, null);
				if (eventTrigger.triggered)
				{
					eventNode.Children.Add(eventNode3);
				}
				else
				{
					eventNode2.Children.Add(eventNode3);
				}
			}
		}
		return blankTree;
	}
	public static EventNode BlankTree
	{
		get
		{
			EventNode item = new EventNode("function", "triggered", null, "triggered");
			EventNode item2 = new EventNode("function", "untriggered", null, "untriggered");
			return new EventNode("function", "triggers.event", new List<EventNode>
			{
				item,
				item2
			}, null);
		}
	}

	public override EventNode SyntaxTree
	{
		get
		{
			return CEventTriggerOverlay.TreeFromXML(this.paramRoot);
		}
		set
		{
			this.SetData(CEventTriggerOverlay.XMLFromTree(value));
		}
	}

	public override void SetData(ParameterCondition param)
	{
		base.SetData(param);
		this.ClearList(this.triggered);
		this.ClearList(this.nonTriggered);
		// Every condition must have a non-null eventTrigger, because it is read directly. Both
		// lists are cleared first, so calling SetData again rebuilds the rows instead of appending
		// to them.
		for (int i = 0; i < this.paramRoot.parameterConditions.Length; i++)
		{
			if (this.paramRoot.parameterConditions[i].eventTrigger.triggered)
			{
				this.ExistingTrigger(true, this.triggeredTable, this.paramRoot.parameterConditions[i], this.triggered);
			}
			else
			{
				this.ExistingTrigger(true, this.nonTriggeredTable, this.paramRoot.parameterConditions[i], this.nonTriggered);
			}
		}
	}

	protected override void SelectionCallback(string name, ParameterCondition cond)
	{
		EventVal eventTrigger = cond.eventTrigger;
		// cond is the same object that paramRoot stores, so this assignment updates the data in
		// place.
		eventTrigger.eventID = name;
		this.DisableListElements();
	}

	protected override void DeleteCallback(TriggerList trigger)
	{
		if (trigger.TriggerCondition.eventTrigger.triggered)
		{
			this.DeleteFromList("UI_Event_Number", this.triggered, trigger);
		}
		else
		{
			this.DeleteFromList("UI_Event_Number", this.nonTriggered, trigger);
		}
		// The condition is removed by reference. The GameObject is deactivated at once because
		// Destroy only completes after the current frame's update. The coroutine then checks the
		// add buttons again.
		List<ParameterCondition> list = new List<ParameterCondition>(this.paramRoot.parameterConditions);
		list.Remove(trigger.TriggerCondition);
		this.paramRoot.parameterConditions = list.ToArray();
		trigger.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(trigger.gameObject);
		base.StartCoroutine(this.CoRepositionAll());
	}

	protected override void DisableListElements()
	{
		// The disallowed set is rebuilt from every condition's eventID. The current event's own
		// name is also added, so it can never be chosen as its own trigger, and the Contains check
		// keeps it from being added twice.
		this.disallowedElements.Clear();
		foreach (ParameterCondition parameterCondition in this.paramRoot.parameterConditions)
		{
			this.disallowedElements.Add(parameterCondition.eventTrigger.eventID);
		}
		string name = CEventScreen.instance.CurrentEvent.name;
		if (!this.disallowedElements.Contains(name))
		{
			this.disallowedElements.Add(name);
		}
		foreach (TriggerList triggerList in this.triggered)
		{
			triggerList.DisableListElements(this.disallowedElements);
		}
		foreach (TriggerList triggerList2 in this.nonTriggered)
		{
			triggerList2.DisableListElements(this.disallowedElements);
		}
	}
}
