/*
 * Drives BoolSetter from a UIToggle's onChange list instead of a ToggleSelector, inverting stored
 * and restored values the same way when reverseOutput is set.
 */
using UnityEngine;

public class BoolSetterToggle : BoolSetter
{
    public UIToggle toggle;

    public override void AddCallbacks()
	{
		EventDelegate.Add(toggle.onChange, ValueChanged);
	}

	public override void RemoveCallbacks()
	{
		EventDelegate.Remove(toggle.onChange, ValueChanged);
	}

	public override void SetState(object o)
	{
		toggle.value = reverseOutput ? !(bool)o : (bool)o;
	}

	void ValueChanged()
	{
		bool b = UIToggle.current.value;

		SetValue(reverseOutput?!b:b);

		if (onToggle != null)
		{
			onToggle(b);
		}
	}
}
