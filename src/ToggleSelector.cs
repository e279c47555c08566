/*
 * Pairs an on and an off UIToggle into one boolean choice, reported through selectionCallback
 * together with the variable name, and sets the label text on both sides.
 */
using System.Collections.Generic;

public class ToggleSelector : UnityEngine.MonoBehaviour
{
    public delegate void SelectionCallback(bool b, string v);
    
    public SelectionCallback selectionCallback;
    public string variable;
    public UIToggle on, off;

    public List<UILabelAutotranslate> onLabels;
    public List<UILabelAutotranslate> offLabels;

    private void Awake()
    {
        EventDelegate.Add(on.onChange, SetToggleOn);
        EventDelegate.Add(off.onChange, SetToggleOff);
    }

	/// <summary>
	/// Reports only when this toggle becomes checked, so switching the pair fires once and not
	/// again for the toggle being cleared.
	/// </summary>
	private void SetToggleOn()
	{
		if(UIToggle.current.value && selectionCallback != null)
			selectionCallback(true, variable);
	}

	private void SetToggleOff()
	{
		if (UIToggle.current.value && selectionCallback != null)
			selectionCallback(false, variable);
	}

	/// <summary>
	/// Checks the chosen toggle before clearing the other one.
	/// </summary>
	public void SetState (bool b)
	{
		if (b) {
			on.Set (true);
			off.Set (false);
		} else {
			off.Set (true);
			on.Set (false);

		}
	}

	/// <summary>
	/// The state is read from the on toggle alone.
	/// </summary>
	public bool GetState ()
	{
		return on.value;
	}

    public void SetToggleText(string on, string off)
	{
		if (onLabels != null && onLabels.Count > 0) {
			foreach (var lab in onLabels) {
				lab.SetInitialText(on);
			}
		}

		if (offLabels != null && offLabels.Count > 0) {
			foreach (var lab in offLabels) {
				lab.SetInitialText(off);
			}
		}
    }
}
