/*
 * Edits an event's technology conditions in the same way the event-trigger overlay edits game
 * events. Each ParameterCondition carries a techTrigger whose flag puts its row in either the
 * triggered or the untriggered list, and each row edits its condition in place. The choices come
 * from the current disease's technologies, or from every known technology when no disease is set,
 * with names shown and IDs passed alongside. DisableListElements greys out technologies that other
 * rows already use. XMLFromTree and TreeFromXML convert between the condition array and an
 * EventNode tree with two groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class CTechTriggerOverlay : CBaseTriggerOverlay
{
	protected override void NewTrigger(bool isTriggered, UITable table, ParameterCondition root, List<TriggerList> list)
	{
		TriggerList component = RecycleHelper.InstanciatePrefab<TriggerList>(listPrefab.gameObject, table.transform).GetComponent<TriggerList>();
		List<string> list2 = new List<string>();
		List<string> list3 = new List<string>();
		List<Technology> list4;
		// With no current disease, the dropdown falls back to every entry of allTechs, copied into
		// a new list.
		if (ScenarioCreatorAPI.Instance.CurrentDisease != null)
		{
			list4 = ScenarioCreatorAPI.Instance.CurrentDisease.technologies;
		}
		else
		{
			list4 = new List<Technology>(ScenarioCreatorAPI.Instance.allTechs.Values);
		}
		// Names and IDs are filled in the same order, so index i of both lists refers to one
		// technology.
		foreach (Technology technology in list4)
		{
			list2.Add(technology.name);
			list3.Add(technology.id);
		}
		ParameterCondition parameterCondition = new ParameterCondition();
		TechVal techTrigger = new TechVal();
		techTrigger.techID = string.Empty;
		techTrigger.triggered = isTriggered;
		parameterCondition.techTrigger = techTrigger;
		List<ParameterCondition> list5 = new List<ParameterCondition>(root.parameterConditions);
		list5.Add(parameterCondition);
		// The new condition, with an empty techID, is appended by copying the array into a list
		// and replacing the array; the row edits this same object.
		root.parameterConditions = list5.ToArray();
		list.Add(component);
		// Numbering starts at 1 because the row is added first: the second row is named
		// "02_Element" and its label gets "2" in place of "%s".
		component.name = list.Count.ToString("00") + "_Element";
		component.SetData(CLocalisationManager.GetText("UI_Trait_Number", false, string.Empty).Replace("%s", list.Count.ToString()), parameterCondition, list2, list3);
		component.SetDelegates(new Action<string, ParameterCondition>(SelectionCallback), new Action<TriggerList>(DeleteCallback));
		component.AddDelegates();
		DisableListElements();
	}

	protected override void ExistingTrigger(bool isTriggered, UITable table, ParameterCondition cond, List<TriggerList> list)
	{
		TriggerList component = RecycleHelper.InstanciatePrefab<TriggerList>(listPrefab.gameObject, table.transform).GetComponent<TriggerList>();
		List<string> list2 = new List<string>();
		List<string> list3 = new List<string>();
		List<Technology> list4;
		if (ScenarioCreatorAPI.Instance.CurrentDisease != null)
		{
			list4 = ScenarioCreatorAPI.Instance.CurrentDisease.technologies;
		}
		else
		{
			list4 = new List<Technology>(ScenarioCreatorAPI.Instance.allTechs.Values);
		}
		foreach (Technology technology in list4)
		{
			list2.Add(technology.name);
			list3.Add(technology.id);
		}
		list.Add(component);
		component.name = list.Count.ToString("00") + "_Element";
		component.SetData(CLocalisationManager.GetText("UI_Trait_Number", false, string.Empty).Replace("%s", list.Count.ToString()), cond, list2, list3);
		// The stored techID is shown as the row's current value; the condition array is not
		// changed here.
		component.SetListValue(cond.techTrigger.techID);
		component.SetDelegates(new Action<string, ParameterCondition>(SelectionCallback), new Action<TriggerList>(DeleteCallback));
		component.AddDelegates();
		DisableListElements();
	}

	protected override IEnumerator CoRepositionAll()
	{
		int num = this.triggered.Count + this.nonTriggered.Count;
		List<Technology> techs;
		if (ScenarioCreatorAPI.Instance.CurrentDisease != null)
		{
			techs = ScenarioCreatorAPI.Instance.CurrentDisease.technologies;
		}
		else
		{
			techs = new List<Technology>(ScenarioCreatorAPI.Instance.allTechs.Values);
		}
		// Unlike the event overlay, the limit is the full technology count: with 10 technologies,
		// the add buttons turn off once 10 rows exist.
		bool flag = num < techs.Count;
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
		// Child 0 of the tree lists triggered technologies and child 1 lists untriggered ones,
		// with each node's Data being a tech ID. The output puts triggered conditions first and
		// combines all of them with AND.
		EventNode eventNode = tree.Children[0];
		EventNode eventNode2 = tree.Children[1];
		foreach (EventNode eventNode3 in eventNode.Children)
		{
			ParameterCondition parameterCondition2 = new ParameterCondition();
			parameterCondition2.techTrigger = new TechVal();
			parameterCondition2.techTrigger.triggered = true;
			parameterCondition2.techTrigger.techID = eventNode3.Data;
			list.Add(parameterCondition2);
		}
		foreach (EventNode eventNode4 in eventNode2.Children)
		{
			ParameterCondition parameterCondition3 = new ParameterCondition();
			parameterCondition3.techTrigger = new TechVal();
			parameterCondition3.techTrigger.triggered = false;
			parameterCondition3.techTrigger.techID = eventNode4.Data;
			list.Add(parameterCondition3);
		}
		parameterCondition.parameterConditions = list.ToArray();
		return parameterCondition;
	}
	public static EventNode TreeFromXML(ParameterCondition cond)
	{
		// A new blank tree is built on each call, and conditions without a techTrigger are left
		// out.
		EventNode blankTree = CTechTriggerOverlay.BlankTree;
		EventNode eventNode = blankTree.Children[0];
		EventNode eventNode2 = blankTree.Children[1];
		foreach (ParameterCondition parameterCondition in cond.parameterConditions)
		{
			TechVal techTrigger = parameterCondition.techTrigger;
			if (techTrigger != null)
			{
				EventNode eventNode3 = new EventNode("tech", techTrigger.techID, null, null);
				if (techTrigger.triggered)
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
			return new EventNode("function", "triggers.tech", new List<EventNode>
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
			return CTechTriggerOverlay.TreeFromXML(this.paramRoot);
		}
		set
		{
			this.SetData(CTechTriggerOverlay.XMLFromTree(value));
		}
	}

	public override void SetData(ParameterCondition param)
	{
		base.SetData(param);
		this.ClearList(this.triggered);
		this.ClearList(this.nonTriggered);
		// Every condition must have a techTrigger. The lists are cleared first so that repeated
		// calls rebuild the rows, and each row keeps its condition's triggered flag.
		for (int i = 0; i < this.paramRoot.parameterConditions.Length; i++)
		{
			if (this.paramRoot.parameterConditions[i].techTrigger.triggered)
			{
				this.ExistingTrigger(true, this.triggeredTable, this.paramRoot.parameterConditions[i], this.triggered);
			}
			else
			{
				this.ExistingTrigger(false, this.nonTriggeredTable, this.paramRoot.parameterConditions[i], this.nonTriggered);
			}
		}
	}

	protected override void SelectionCallback(string name, ParameterCondition cond)
	{
		TechVal techTrigger = cond.techTrigger;
		// Whatever string the row reports is stored as techID on the condition that paramRoot
		// shares.
		techTrigger.techID = name;
		this.DisableListElements();
	}

	protected override void DeleteCallback(TriggerList trigger)
	{
		if (trigger.TriggerCondition.techTrigger.triggered)
		{
			this.DeleteFromList("UI_Trait_Number", this.triggered, trigger);
		}
		else
		{
			this.DeleteFromList("UI_Trait_Number", this.nonTriggered, trigger);
		}
		// The condition is removed from paramRoot by reference. The row is hidden at once because
		// Destroy only completes after the current frame's update, and the coroutine then checks
		// the add buttons again.
		List<ParameterCondition> list = new List<ParameterCondition>(this.paramRoot.parameterConditions);
		list.Remove(trigger.TriggerCondition);
		this.paramRoot.parameterConditions = list.ToArray();
		trigger.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(trigger.gameObject);
		base.StartCoroutine(this.CoRepositionAll());
	}

	protected override void DisableListElements()
	{
		// The set is rebuilt from every condition's techID each time. Unlike the event overlay, no
		// extra entry is added, and the same set is passed to every row in both lists.
		this.disallowedElements.Clear();
		foreach (ParameterCondition parameterCondition in this.paramRoot.parameterConditions)
		{
			this.disallowedElements.Add(parameterCondition.techTrigger.techID);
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
