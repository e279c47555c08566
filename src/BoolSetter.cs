/*
 * Binds a ToggleSelector to a stored boolean, optionally inverted. BoolInput, hooked up by
 * AddCallbacks, stores the possibly inverted value and then raises onToggle; SetState applies the
 * same inversion back onto the toggle, so it shows what was stored.
 */
using UnityEngine;

//Links a toggle to a variable.
public class BoolSetter : VariableSetter
{
	public delegate void OnToggle(bool b);

    public ToggleSelector boolToggle;
    
    [Tooltip("Invert truth value i.e true => false, false => true")]
    public bool reverseOutput = false;
    
    public OnToggle onToggle;

    //ToggleCallback - Attach to relevant input
    virtual protected void BoolInput(bool b, string value)
    {
        SetValue(reverseOutput ? !b : b);
        if (onToggle != null)
        {
            // Listeners get the raw toggle state, not the inverted value that was stored.
            onToggle(b);
        }
    }

    public override void SetState(object o)
    {
        if (boolToggle != null)
        {
            try
            {
                // If o is not a bool the cast throws, and this is logged rather than passed on.
                boolToggle.SetState(reverseOutput ? !(bool)o : (bool)o);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Unable to set state on " + name + " - " + e + " value: '" + o + "'");
            }
        }
    }

    public override void AddCallbacks()
    {
        if (boolToggle != null)
        {
            boolToggle.selectionCallback += BoolInput;
        }
    }

    public override void RemoveCallbacks()
    {
        if (boolToggle != null)
        {
            boolToggle.selectionCallback -= BoolInput;
        }
    }

}
