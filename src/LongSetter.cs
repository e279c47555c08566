/*
 * Edits a long value through a text field, with an optional sign toggle that shows whether the
 * value is negative.
 */
using UnityEngine;



public class LongSetter : VariableSetter
{
	public ToggleSelector signToggle;
	public UIInput input;
	
	public override void AddCallbacks()
    {
		EventDelegate.Add(input.onChange, TextInput);
    }

	public override void RemoveCallbacks()
    {
		EventDelegate.Remove(input.onChange, TextInput);
    }
	
	public override void SetState(object o)
	{
		if (signToggle != null)
		{
            signToggle.SetState((long)o >= 0);
		}

		if (input != null)
		{
			input.value = o.ToString();
		}


	}

	/// <summary>
	/// Keeps the magnitude and applies the sign, where true means positive: -5 with false stays -5,
	/// and with true becomes 5.
	/// </summary>
	void SignInput(bool b, string v)
	{
		long val = (long)GetValue ();
		if (val < 0) {
			val = -val;
		}

		val = val * (b?1:-1);
		SetValue (val);
	}

	void TextInput()
	{
		long number;
		// Text that is not a valid long is ignored, which leaves the last stored value.
		if (long.TryParse (input.value, out number)) {
			SetValue (number);
		}
	}

}
