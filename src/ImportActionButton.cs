/*
 * A toggle row for one government action. SetAction labels it, clears the toggle and subscribes;
 * after that, each change reports the action and its new state to the callback until the object is
 * destroyed.
 */
using UnityEngine;

public class ImportActionButton : MonoBehaviour 
{
    public delegate void OnActionToggled(GovernmentAction action, bool isSelected);
	public UILabelAutotranslate label;
	public UIToggle toggle;

	public GovernmentAction action;

    public OnActionToggled onActionToggled;

	public void SetAction(GovernmentAction a, OnActionToggled actionCallback)
	{
		action = a;
		onActionToggled = actionCallback;
		label.SetInitialText(action.actionName);

		toggle.value = false;
		EventDelegate.Add(toggle.onChange, OnToggle);
    }

    public void OnDestroy()
    {
        EventDelegate.Remove(toggle.onChange, OnToggle);
    }

	void OnToggle()
    {
		if (onActionToggled != null)
		{
			onActionToggled(action, UIToggle.current.value);
		}
    }

} 
