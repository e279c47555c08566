/*
 * Represents one selectable variable in the overlay's table. A row shows only when it is in scope,
 * its disease type is used and its category is expanded. When its toggle turns on, it puts itself
 * in the static current field while onSelect runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableSelectRow : MonoBehaviour
{
    /// <summary>
    /// Non-null only during an onSelect callback.
    /// </summary>
    public static VariableSelectRow current;

	[SerializeField]
	protected UILabelAutotranslate label;
	[SerializeField]
	protected UIToggle toggle;
	[SerializeField]
	protected TooltipObject tooltip;

	public List<EventDelegate> onSelect;
	public EventVariable variable;

	private bool _isScope;
	private bool _isType;
	private bool _isActive;

	public bool IsScope {
		get { return _isScope; }
		set
		{
			_isScope = value;
		}
	}
	public bool IsType
	{
		get { return _isType; }
		set
		{
			_isType = value;
		}
	}
	public bool IsActive
	{
		get { return _isActive; }
		set
		{
			_isActive = value;
		}
	}
	
	public bool GetVisibility()
	{
		return _isScope && _isType && _isActive;
	}
	public void SetVisibility()
	{
		gameObject.SetActive(_isScope && _isType && _isActive);
	}

	public bool Match(string str)
	{
		// Case-insensitive substring test on the label's displayed text, so an empty search
		// matches every row.
		return label.CurrentText.ToLower().Contains(str.ToLower());
	}

	public void Configure(EventVariable @var)
	{
		variable = @var;
		this.name = "Row: " + @var.CamelCaseID;
		tooltip.localisationTag = @var.tooltip;
		label.SetInitialText(variable.variableString);

		EventDelegate.Add(toggle.onChange, OnToggleChange);
	}

	public void OnToggleChange()
	{
		// Only turning the toggle on selects the row; turning it off does nothing.
		if (UIToggle.current.value)
		{
			current = this;
			EventDelegate.Execute(onSelect);
			// Cleared straight after the callbacks so that a stale row is never read later.
			current = null;
		}
	}

	public void SetSelected(bool b)
	{
		toggle.Set(b);
	}
}
