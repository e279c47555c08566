/*
 * Keeps two lists of trigger list widgets for a handle-editor overlay, one for triggered entries
 * and one for non-triggered entries. Each list is laid out in its own table inside an outer table
 * and scroll view. Each add button calls the overridable NewTrigger with the matching flag, table,
 * root condition and list, then reruns the layout coroutine. Subclasses fill in NewTrigger,
 * ExistingTrigger and the callbacks. SetData only stores the root condition they receive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CBaseTriggerOverlay : HandleEditorOverlay
{
	[Header("Lists")]
	[SerializeField]
	protected TriggerList listPrefab;

	[SerializeField]
	protected UIScrollView listScroll;

	[SerializeField]
	protected UITable triggeredTable;

	[SerializeField]
	protected UITable nonTriggeredTable;

	[SerializeField]
	protected UITable table;

	[SerializeField]
	protected UIButton addTriggered;

	[SerializeField]
	protected UIButton addNonTriggered;

	/// <summary>
	/// Set by SetData and passed to NewTrigger on every add click; it stays null until SetData has
	/// been called.
	/// </summary>
	protected ParameterCondition paramRoot;

	protected List<TriggerList> triggered = new List<TriggerList>();

	protected List<TriggerList> nonTriggered = new List<TriggerList>();

	protected HashSet<string> disallowedElements = new HashSet<string>();

	public override void Enter()
	{
		base.Enter();
		// The delayed coroutine waits one frame before laying out, so the first reposition happens
		// after the frame in which the overlay entered.
		StartCoroutine(CoRepositionAllDelayed());
	}

	private IEnumerator CoRepositionAllDelayed()
	{
		yield return null;
		yield return StartCoroutine(CoRepositionAll());
	}

	protected override void AddEventDelegates()
	{
		base.AddEventDelegates();
		EventDelegate.Add(addTriggered.onClick, OnClickAddTriggered);
		EventDelegate.Add(addNonTriggered.onClick, OnClickAddNonTriggered);
	}

	protected override void RemoveEventDelegates()
	{
		base.RemoveEventDelegates();
		EventDelegate.Remove(addTriggered.onClick, OnClickAddTriggered);
		EventDelegate.Remove(addNonTriggered.onClick, OnClickAddNonTriggered);
	}

	public virtual void SetData(ParameterCondition param)
	{
		paramRoot = param;
	}

	protected virtual void NewTrigger(bool isTriggered, UITable table, ParameterCondition root, List<TriggerList> list)
	{
	}

	protected virtual void ExistingTrigger(bool isTriggered, UITable table, ParameterCondition root, List<TriggerList> list)
	{
	}

	protected virtual void SelectionCallback(string name, ParameterCondition cond)
	{
	}

	protected virtual void DeleteCallback(TriggerList trigger)
	{
	}

	protected virtual void DisableListElements()
	{
	}

	protected virtual IEnumerator CoRepositionAll()
	{
		// Renaming each element with a two-digit index keeps the names in list order when compared
		// as strings, e.g. index 3 becomes "03_Element" and sorts before "10_Element"; past 99 the
		// width grows and the order no longer holds.
		for (int i = 0; i < triggered.Count; i++)
		{
			triggered[i].name = i.ToString("00") + "_Element";
		}
		for (int j = 0; j < nonTriggered.Count; j++)
		{
			nonTriggered[j].name = j.ToString("00") + "_Element";
		}
		triggeredTable.Reposition();
		nonTriggeredTable.Reposition();
		// The outer table and the scrollbars are updated only at the end of the frame, after both
		// inner tables have been repositioned.
		yield return new WaitForEndOfFrame();
		table.Reposition();
		listScroll.UpdateScrollbars();
	}

	protected void OnClickAddTriggered()
	{
		NewTrigger(true, triggeredTable, paramRoot, triggered);
		StartCoroutine(CoRepositionAll());
	}

	protected void OnClickAddNonTriggered()
	{
		NewTrigger(false, nonTriggeredTable, paramRoot, nonTriggered);
		StartCoroutine(CoRepositionAll());
	}

	protected void ClearList(List<TriggerList> list)
	{
		foreach (TriggerList item in list)
		{
			// Unity defers Destroy to the end of the frame, so the object is deactivated first to
			// hide it at once.
			item.gameObject.SetActive(false);
			Object.Destroy(item.gameObject);
		}
		list.Clear();
	}

	protected void DeleteFromList(string translationTag, List<TriggerList> list, TriggerList item)
	{
		// The item is only removed from the list, not destroyed. The rest are retitled with
		// one-based numbers, e.g. removing the second of three leaves titles "1" and "2".
		list.Remove(item);
		for (int i = 0; i < list.Count; i++)
		{
			list[i].SetTitle(translationTag, (i + 1).ToString());
		}
	}
}
