using UnityEngine;

//Helper for controlling the setting, and clamping of an int against a string
public class IntSetter : StringSetter
{
    public bool flipOutput = false;
    public bool shouldClampMax = false;
    public int maxVal;
    public bool shouldClampMin = false;
    public int minVal;

    protected override void InputText()
    {
        int val;
        if (int.TryParse(input.value, out val))
        {
            if (shouldClampMin)
            {
                val = Mathf.Max(val, minVal);
            }

            if (shouldClampMax)
            {
                val = Mathf.Min(val, maxVal);
            }

            // Clamping happens before the sign flip, so with min 0 and flip on, a typed -5 becomes
            // 0 and is stored as 0.
            SetValue(flipOutput ? -val : val);
        }
    }

    public override void SetState(object o)
    {
        // The sign flip of InputText is undone, so the field shows what the user typed.
        int val;
        if (flipOutput && o != null && int.TryParse(o.ToString(), out val))
        {
            o = -val;
        }
        base.SetState(o);
    }
}
