using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script, when added to an object with "Toggle" script, will activate or deactivate
/// the specified game objects when the toggle state changes.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Toggled Objects")]
public class UIToggledObjects : MonoBehaviour
{
	/// <summary>
	/// Optional; flagged for repositioning after every Force, because shown or hidden children
	/// change its layout.
	/// </summary>
	public UITable table;
	/// <summary> Game objects that will be activated (set to visible) when the toggle becomes checked.</summary>

	public List<GameObject> activate;

	/// <summary> Game objects that will be activated (set to visible) when the toggle becomes unchecked.</summary>
	
	public List<GameObject> deactivate;
	
	/// <summary>
	/// Assigned only in Initialise, so AddDelegate and RemoveDelegate do nothing before Awake has
	/// run.
	/// </summary>
	protected UIToggle toggle;

	[HideInInspector][SerializeField] protected GameObject target;
	[HideInInspector][SerializeField] protected bool inverse = false;

	/// <summary> Whether the toggle callback will be added to the UIToggle.</summary>
	public bool autoCallback = true;
	
	protected void Awake ()
	{
		// Setup runs through a virtual method so subclasses can extend it after the base lists are
		// filled.
		Initialise();
	}
	
	protected virtual void Initialise()
	{
		if (target != null)
		{
			if (activate.Count == 0 && deactivate.Count == 0)
			{
				if (inverse) deactivate.Add(target);
				else activate.Add(target);
			}
			else target = null;
		}
		
		toggle = GetComponent<UIToggle>();
		// With autoCallback off, nothing reacts to the toggle until AddDelegate or Force is
		// called.
		if(autoCallback)
		{
			EventDelegate.Add(toggle.onChange, Toggle);
		}
	}

	/// <summary>
	/// Enable or disable the objects.
	/// </summary>
	/// <remarks>
	/// This overrideable method is called through the UIToggle's onChange delegate
	/// when the toggle value changes.
	/// </remarks>

	public virtual void Toggle ()
	{
		if (enabled)
		{
			// UIToggle.current is read here, so this method must run from within a UIToggle
			// onChange callback.
			Force(UIToggle.current.value);
		}
	}

	protected void Set (GameObject go, bool state)
	{
		// Null list entries are skipped.
		if (go != null) NGUITools.SetActive(go, state);
	}

	public virtual void Force (bool val)
	{
		for (int i = 0; i < activate.Count; ++i) Set(activate[i], val);
		for (int i = 0; i < deactivate.Count; ++i) Set(deactivate[i], !val);

		if (table != null) table.repositionNow = true;
	}
	
	/// <summary>
	/// Adds the Toggle delegate at runtime. May be used by external scripts.
	/// </summary>
	
	public void AddDelegate()
	{
		if(toggle != null)
		{
			EventDelegate.Add(toggle.onChange, Toggle);
		}
	}
	
	/// <summary>
	/// Removes the Toggle delegate at runtime. May be used by external scripts.
	/// </summary>
	
	public void RemoveDelegate()
	{
		if(toggle != null)
		{
			EventDelegate.Remove(toggle.onChange, Toggle);
		}
	}
}
