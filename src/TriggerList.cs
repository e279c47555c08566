/*
 * One row of a trigger editor: a label, a dropdown and a delete button bound to a
 * ParameterCondition. The owner fills the row with SetData, stores its handlers with SetDelegates
 * and attaches the UI events with AddDelegates. Selecting forwards the chosen value with the
 * condition, and delete passes the row itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TriggerList : RecycleHelper{

	[SerializeField] protected UILabel labelTranslate;
	[SerializeField] protected UIButton deleteButton;
	[SerializeField] protected UIDropdownPopupList list;

	ParameterCondition condition;
	Action<string, ParameterCondition> onSelect;
	Action<TriggerList> onDelete;

	public ParameterCondition TriggerCondition{
		get{return condition;}
	}
	public void SetData(string text, ParameterCondition cond, List<string> names, List<string> values=null){
		labelTranslate.text = text;
		condition = cond;
		list.AddListElements(string.Empty, names, values);
	}
	public void SetTitle(string text, string number){
		// The number replaces "%s" in the localised title.
		labelTranslate.text = CLocalisationManager.GetText(text).Replace("%s", number);
	}
	public void SetListValue(string val){
		list.SetByValue(val);
	}
	public void DisableListElements(HashSet<string> ids){
		list.DisableElements(ids);
	}
	/// <summary>
	/// Either handler may be null; the matching select or click method then does nothing.
	/// </summary>
	public void SetDelegates(Action<string, ParameterCondition> onSelectDelegate, Action<TriggerList> onDeleteDelegate){
		onSelect = onSelectDelegate;
		onDelete = onDeleteDelegate;
	}
	public void AddDelegates(){
		EventDelegate.Add(list.onSelect, OnSelect);
		EventDelegate.Add(deleteButton.onClick, OnClickDelete);
	}
	public void RemoveDelegates(){
		EventDelegate.Remove(list.onSelect, OnSelect);
		EventDelegate.Remove(deleteButton.onClick, OnClickDelete);
	}
	void OnSelect(){
		// The value is read from UIDropdownPopupList.current, not from this row's list field.
		if(onSelect != null) onSelect(UIDropdownPopupList.current.Value, condition);
	}
	void OnClickDelete(){
		if(onDelete != null) onDelete(this);
	}
}
