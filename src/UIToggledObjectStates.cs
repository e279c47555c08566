using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Modified version of UIToggleObjects that records and restores object states
/// </summary>
public class UIToggledObjectStates : UIToggledObjects
{
	public bool debugOutput;
	/// <summary>
	/// Last logical toggle value, kept up to date even while this component is disabled.
	/// </summary>
	bool toggleState;
	protected Dictionary<GameObject, bool> onStates = new Dictionary<GameObject, bool>();
	protected Dictionary<GameObject, bool> offStates = new Dictionary<GameObject, bool>();
	
	protected override void Initialise()
	{
		base.Initialise();
		foreach(GameObject go in activate)
		{
			if(go != null) 
			{
				onStates.Add(go, go.activeSelf);
			}
		}
		foreach(GameObject go in deactivate)
		{
			if(go != null)
			{
				offStates.Add(go, go.activeSelf);
			}
		}
		// Without a UIToggle on this object, the logical state starts as unchecked.
		if(toggle != null)
		{
			toggleState = toggle.value;
		}
		else
		{
			toggleState = false;
		}
	}
	
	public override void Toggle()
	{
		// When unchecking, the states of the activate objects are recorded before Force hides
		// them; when checking, the same is done for the deactivate objects. Showing them again
		// restores these recorded states.
		bool logicEnabled = UIToggle.current.value;
		if(!logicEnabled)
		{
			// Cleared first because Dictionary.Add throws on a key that is already present.
			onStates.Clear();
			if(debugOutput) Debug.Log("On");
			foreach(GameObject go in activate)
			{
				// Empty slots are skipped, as in Initialise.
				if(go == null) continue;
				if(debugOutput)
				Debug.Log(go.name + " " + go.activeSelf);
				onStates.Add(go, go.activeSelf);
			}
		}
		else
		{
			offStates.Clear();
			if(debugOutput)Debug.Log("Off");
			foreach(GameObject go in deactivate)
			{
				if(go == null) continue;
				if(debugOutput)
				Debug.Log(go.name + " " + go.activeSelf);
				offStates.Add(go, go.activeSelf);
			}
		}
		if(enabled)
		{
			Force(logicEnabled);
		}
		else
		{
			// Disabled: only the logical value changes and no object is touched.
			toggleState = logicEnabled;
		}
	}
	
	public override void Force(bool val)
	{
		toggleState = val;
		for(int i = 0; i < activate.Count; i ++)
		{
			// An object is shown only when its side is active and its recorded state is true. For
			// example, with val true, an activate object recorded as inactive stays hidden.
			Set(activate[i], val && activate[i] != null && onStates[activate[i]]);
		}
		for(int i = 0; i < deactivate.Count; i ++)
		{
			Set(deactivate[i], (!val) && deactivate[i] != null && offStates[deactivate[i]]);
		}
		if(table != null) 
		{
			table.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Sets the logical state without changing the current activity of the object.
	/// </summary>
	/// <remarks>
	/// The logical state is the state the object will assume if the toggle state is activated.
	/// SetObjectState(someObject, false) is the same as setting hideOnInactive = true in UIButtonActivate.
	/// </remarks>
	/// <param name="go">The gameobject to adjust.</param>
	/// <param name="state">The new logical state.</param>
	public void SetObjectState(GameObject go, bool state)
	{
		if(onStates.ContainsKey(go))
		{
			onStates[go] = state;
			// Hiding takes effect at once; showing takes effect at once only while the toggle is
			// checked (unchecked for a deactivate object).
			if(toggleState || !state)
			go.SetActive(state);
		}
		else if(offStates.ContainsKey(go))
		{
			offStates[go] = state;
			if(!toggleState || !state)
			go.SetActive(state);
		}
		else go.SetActive(state);
	}
}
